// Stand-in for the platform's GUI and resource types that the indicator names: its font, line styles,
// property-grid category order, brush serialisation for saved settings, price-scale side, and the
// resource class of its Display attributes. Also the platform namespaces that only its usings name.
using System;
using System.Globalization;
using System.Windows.Media;

namespace NinjaTrader.Gui
{
	public enum DashStyleHelper
	{
		Solid,
		Dash,
		Dot
	}

	/// <summary>
	/// Orders a settings category in the property grid. Each part of a partial class may carry one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class CategoryOrderAttribute : Attribute
	{
		public readonly string Category;
		public readonly int Order;

		public CategoryOrderAttribute(string sCategory, int nOrder)
		{
			Category = sCategory;
			Order = nOrder;
		}
	}

	/// <summary>
	/// Turns a brush into the string that saved settings hold, and back into a brush of the same colour.
	/// </summary>
	public static class Serialize
	{
		public static string BrushToString(Brush pBrush)
		{
			return pBrush.ToString();
		}

		public static Brush StringToBrush(string sBrush)
		{
			return new Brush(uint.Parse(sBrush.TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}
	}
}

namespace NinjaTrader.Gui.Tools
{
	public class SimpleFont
	{
		public SimpleFont(string sFamily, double dSize)
		{
			Family = sFamily;
			Size = dSize;
		}

		public string Family { get; private set; }
		public double Size { get; set; }
		public bool Bold { get; set; }

		public override string ToString()
		{
			return Family + " " + Size + (Bold ? " bold" : "");
		}
	}
}

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification
	{
		Right
	}
}

namespace NinjaTrader.Custom
{
	/// <summary>
	/// The resource type named by the indicator's Display attributes; nothing reads a resource from it.
	/// </summary>
	public static class Resource
	{
	}
}

// Named by the indicator's usings; nothing in them is called.
namespace NinjaTrader.Cbi { internal static class NamespaceMarker { } }
namespace NinjaTrader.Core { internal static class NamespaceMarker { } }
namespace NinjaTrader.Core.FloatingPoint { internal static class NamespaceMarker { } }
namespace NinjaTrader.Gui.SuperDom { internal static class NamespaceMarker { } }
