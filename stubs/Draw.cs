// Stand-in for the platform's drawing tools. Nothing is rendered: each call records one drawing object,
// with its kind and arguments, in the owner's DrawObjects under its tag; a later call with the same tag
// replaces it. Compiled into the indicator's assembly, since TextFixed takes the indicator's TextPosition.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.NinjaScript.DrawingTools
{
	public class DrawingObject
	{
		public readonly string Kind;
		public readonly string Tag;
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public DrawingObject(string sKind, string sTag)
		{
			Kind = sKind;
			Tag = sTag;
		}

		public object this[string sName]
		{
			get { return Values[sName]; }
		}

		public override string ToString()
		{
			return Kind + " " + Tag + ": " + string.Join(", ", Values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Draw
	{
		/// <summary>
		/// Every call here returns the same DrawingObject type, with its arguments stored by name.
		/// The platform's Draw methods instead return a drawing tool of the kind drawn, such as
		/// Line or Text, with its own properties.
		/// </summary>
		private static DrawingObject Add(Indicator owner, string sKind, string sTag, params object[] oNamesAndValues)
		{
			DrawingObject pObject = new DrawingObject(sKind, sTag);
			for (int n = 0; n < oNamesAndValues.Length; n += 2)
			{
				pObject.Values[(string)oNamesAndValues[n]] = oNamesAndValues[n + 1];
			}
			owner.DrawObjects[sTag] = pObject;
			return pObject;
		}

		public static DrawingObject Line(Indicator owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY,
			Brush brush, DashStyleHelper dashStyle, int width)
		{
			return Line(owner, tag, isAutoScale, startTime, startY, endTime, endY, brush, dashStyle, width, true);
		}

		public static DrawingObject Line(Indicator owner, string tag, bool isAutoScale, DateTime startTime, double startY, DateTime endTime, double endY,
			Brush brush, DashStyleHelper dashStyle, int width, bool drawOnPricePanel)
		{
			return Add(owner, "Line", tag, "IsAutoScale", isAutoScale, "StartTime", startTime, "StartY", startY, "EndTime", endTime, "EndY", endY,
				"Brush", brush, "DashStyle", dashStyle, "Width", width, "DrawOnPricePanel", drawOnPricePanel);
		}

		public static DrawingObject RegionHighlightX(Indicator owner, string tag, DateTime startTime, DateTime endTime, Brush brush, Brush areaBrush, int areaOpacity)
		{
			return Add(owner, "RegionHighlightX", tag, "StartTime", startTime, "EndTime", endTime, "Brush", brush, "AreaBrush", areaBrush, "AreaOpacity", areaOpacity);
		}

		public static DrawingObject Text(Indicator owner, string tag, bool isAutoScale, string text, DateTime time, double y, int yPixelOffset,
			Brush textBrush, SimpleFont font, TextAlignment alignment, Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			return Add(owner, "Text", tag, "IsAutoScale", isAutoScale, "Text", text, "Time", time, "Y", y, "YPixelOffset", yPixelOffset,
				"Brush", textBrush, "Font", font, "Alignment", alignment, "OutlineBrush", outlineBrush, "AreaBrush", areaBrush, "AreaOpacity", areaOpacity);
		}

		public static DrawingObject TextFixed(Indicator owner, string tag, string text, TextPosition textPosition, Brush textBrush, SimpleFont font,
			Brush outlineBrush, Brush areaBrush, int areaOpacity)
		{
			return Add(owner, "TextFixed", tag, "Text", text, "Position", textPosition, "Brush", textBrush, "Font", font,
				"OutlineBrush", outlineBrush, "AreaBrush", areaBrush, "AreaOpacity", areaOpacity);
		}

		public static DrawingObject TriangleDown(Indicator owner, string tag, bool isAutoScale, DateTime time, double y, Brush brush)
		{
			return Add(owner, "TriangleDown", tag, "IsAutoScale", isAutoScale, "Time", time, "Y", y, "Brush", brush);
		}

		public static DrawingObject TriangleUp(Indicator owner, string tag, bool isAutoScale, DateTime time, double y, Brush brush)
		{
			return Add(owner, "TriangleUp", tag, "IsAutoScale", isAutoScale, "Time", time, "Y", y, "Brush", brush);
		}

		public static DrawingObject VerticalLine(Indicator owner, string tag, DateTime time, Brush brush)
		{
			return Add(owner, "VerticalLine", tag, "Time", time, "Brush", brush);
		}
	}
}
