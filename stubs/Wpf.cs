// Stand-in for the WPF types that Mono lacks (PresentationCore): the brushes with the named colours
// that the indicator uses, and the text alignment. Mono's WindowsBase gives the rest of System.Windows.
using System.Globalization;

namespace System.Windows
{
	public enum TextAlignment
	{
		Center
	}
}

namespace System.Windows.Media
{
	/// <summary>
	/// A solid colour, held as ARGB. Two brushes of the same colour are equal.
	/// </summary>
	public class Brush
	{
		public readonly uint Color;

		public Brush(uint nColor)
		{
			Color = nColor;
		}

		public override bool Equals(object oOther)
		{
			Brush pOther = oOther as Brush;
			return pOther != null && pOther.Color == Color;
		}

		public override int GetHashCode()
		{
			return (int)Color;
		}

		public override string ToString()
		{
			return "#" + Color.ToString("X8", CultureInfo.InvariantCulture);
		}
	}

	public static class Brushes
	{
		public static readonly Brush Beige			= new Brush(0xFFF5F5DC);
		public static readonly Brush Green			= new Brush(0xFF008000);
		public static readonly Brush OrangeRed		= new Brush(0xFFFF4500);
		public static readonly Brush Purple			= new Brush(0xFF800080);
		public static readonly Brush Red			= new Brush(0xFFFF0000);
		public static readonly Brush Tan			= new Brush(0xFFD2B48C);
		public static readonly Brush Transparent	= new Brush(0x00FFFFFF);
		public static readonly Brush WhiteSmoke		= new Brush(0xFFF5F5F5);
	}
}

namespace System.Windows.Media.Animation
{
	// Named by a using of the indicator's; nothing in it is called.
	internal static class NamespaceMarker
	{
	}
}
