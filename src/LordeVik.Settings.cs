/*
 * Holds the user-editable settings of the LordeVik indicator and a small store of moon phase data.
 * Each public property with a Display attribute appears in the property grid under its GroupName,
 * sorted by Order, and most setters enforce a lower bound. Brush settings are marked XmlIgnore and
 * saved through a paired hidden string property, which converts the brush to and from text with
 * NinjaTrader's Serialize helpers. Raw moon phase entries, each a phase number and Unix seconds,
 * sit in lMoonPhaseInfoRaw. readTradeFileList converts them into entries with a UTC DateTime in
 * lMoonPhaseInfo. Two enums for drawing tools and one for the count down text position are
 * declared after the class.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media;
using System.Xml.Serialization;

using NinjaTrader.Cbi;
using NinjaTrader.Gui.Chart;


using NinjaTrader.Gui.Tools;
using DashStyleHelper = NinjaTrader.Gui.DashStyleHelper;
using NinjaTrader.Gui;
#endregion

namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
	public partial class LordeVik : Indicator
	{
		/// <summary>
		/// Bold 10-point Arial font; the object initializer sets Size to the same 10 the
		/// constructor already received.
		/// </summary>
		private SimpleFont fPatternFont					= new SimpleFont("Arial", 10) { Size = 10, Bold = true };

		private System.Windows.Forms.Timer myTimer		= new System.Windows.Forms.Timer();
		/// <summary>
		/// Converted moon phase entries; readTradeFileList appends to this list from
		/// lMoonPhaseInfoRaw.
		/// </summary>
		private List<MoonPhaseInformation> lMoonPhaseInfo	= new List<MoonPhaseInformation>();
		/// <summary>
		/// Unconverted input pair: a phase number and its time as whole Unix seconds, before any
		/// DateTime is computed.
		/// </summary>
		public class MoonPhaseRawInformation
		{
			public int MoonPhase;
			public int UTCTime;
			
			public MoonPhaseRawInformation(int nMoonPhase, int nUTCTime)
			{
				MoonPhase = nMoonPhase;
				UTCTime = nUTCTime;
			}
		}
		/// <summary>
		/// Source list read by readTradeFileList; entries are read in index order and never
		/// removed.
		/// </summary>
		private List <MoonPhaseRawInformation> lMoonPhaseInfoRaw		= new List<MoonPhaseRawInformation>();
		
		/// <summary>
		/// Same phase and Unix seconds as the raw entry, plus TimeStamp, the UTC DateTime computed
		/// from UTCTime.
		/// </summary>
		public class MoonPhaseInformation
		{
			public int MoonPhase;
			public int UTCTime;
			public DateTime TimeStamp;
			
			public MoonPhaseInformation(int nMoonPhase, int nUTCTime, DateTime tTimeStamp)
			{
				MoonPhase 			= nMoonPhase;
				UTCTime				= nUTCTime;
				TimeStamp			= tTimeStamp;
			}
		}
		
		/// <summary>
		/// Walks lMoonPhaseInfoRaw in order and appends one MoonPhaseInformation per raw entry to
		/// lMoonPhaseInfo. The target list is not cleared first, so a second call adds a second
		/// copy of every entry. With an empty raw list nothing is added, and the method returns
		/// true in every case.
		/// </summary>
		public bool readTradeFileList()
		{
			
			
			int nMoonPhase;
			int nUTCTime;
			
            for (int i = 0; i < lMoonPhaseInfoRaw.Count; i++)
            {
				nMoonPhase = lMoonPhaseInfoRaw[i].MoonPhase;
				nUTCTime   = lMoonPhaseInfoRaw[i].UTCTime; 
				
				
                // Timestamps are Unix seconds, counted from the epoch in UTC. The DateTime is
                // built with Kind Utc so later conversions treat it as UTC and not local time.
                // Example: UTCTime = 86400 gives 1970-01-02 00:00 UTC.
                DateTime tTimeStamp			= new DateTime(1970, 1, 1, 0, 0,0,DateTimeKind.Utc);
				// AddSeconds returns a new value, so the result is assigned back; a raw UTCTime of
				// 3600 yields 01:00 UTC on the epoch day.
				tTimeStamp = tTimeStamp.AddSeconds(nUTCTime);
				lMoonPhaseInfo.Add(new MoonPhaseInformation(nMoonPhase, nUTCTime, tTimeStamp));
            }
            return true;
		}
		
		[Display(ResourceType = typeof(Custom.Resource), Name="Show Background", GroupName="Buy/Sell Signals", Order = 0)]
		public bool ShowBackground
		{ get { return bShowBackground; } set { bShowBackground = value; } }
		private bool bShowBackground = true;
		
        /// <summary>
        /// A WPF Brush is not stored directly in the XML settings, so it is excluded here and saved
        /// through ppUpColorSerialize.
        /// </summary>
        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Up Color", GroupName="Buy/Sell Signals", Order = 5)]
		public Brush UpColor
		{ get {
			return pUpColor; } 
			set { pUpColor = value; } 
		}
		
        /// <summary>
        /// Hidden from the grid; holds the text form of pUpColor when settings are saved and
        /// rebuilds the brush from that text when they are loaded.
        /// </summary>
        [Browsable(false)]
        public string ppUpColorSerialize
        {
            get {
				return Serialize.BrushToString(pUpColor); 

			}
            set {
				 pUpColor = Serialize.StringToBrush(value); 
			
			}
        }
		private Brush pUpColor				= Brushes.Green;		

        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Down Color", GroupName="Buy/Sell Signals", Order = 5)]
		public Brush DownColor
		{ get {
			return pDownColor; } 
			set { pDownColor = value; } 
		}
		
		/// <summary>
		/// Negative values are raised to 0 (for example -5 becomes 0). There is no upper bound in
		/// this setter.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Background Opacity", GroupName="Buy/Sell Signals", Order = 2)]
		public int Opacity
		{ get { return nOpacity; } set { nOpacity = Math.Max(0, value); } }
		private int nOpacity			= 10;

        /// <summary>
        /// Text form of pDownColor for saving, kept out of the property grid; the same pattern as
        /// ppUpColorSerialize.
        /// </summary>
        [Browsable(false)]
        public string pDownColorSerialize
        {
            get {
				return Serialize.BrushToString(pDownColor); 

			}
            set {
				 pDownColor = Serialize.StringToBrush(value); 
			
			}
        }
		private Brush pDownColor			= Brushes.Red;
		
		
		[Display(ResourceType = typeof(Custom.Resource), Name="DisplayHistoricalLines", GroupName="Buy/Sell Signals", Order = 0)]
		public bool DisplayHistoricalLines
		{ get { return bDisplayHistoricalLines; } set { bDisplayHistoricalLines = value; } }
		
		
		[Display(ResourceType = typeof(Custom.Resource), Name="Show Entry/Exit Line", GroupName="Entry Exit Line", Order = 0)]
		public bool ShowEntryExitLine
		{ get { return bShowEntryExitLine; } set { bShowEntryExitLine = value; } }
		private bool bShowEntryExitLine = true;
		
        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Entry/Exit Line Color", GroupName="Entry Exit Line", Order = 1)]
		public Brush EntryExitLineColor
		{ get {
			return pEntryExitLineColor; } 
			set { pEntryExitLineColor = value; } 
		}
		
        /// <summary>
        /// Saves and restores pEntryExitLineColor as text, since EntryExitLineColor itself is
        /// XmlIgnore.
        /// </summary>
        [Browsable(false)]
        public string pEntryExitLineColorSerialize
        {
            get {
				return Serialize.BrushToString(pEntryExitLineColor); 

			}
            set {
				 pEntryExitLineColor = Serialize.StringToBrush(value); 
			
			}
        }
		private Brush pEntryExitLineColor = Brushes.Beige;
		

        /// <summary>
        /// Shown in the grid as "Entry/Exit Below Swing Color" while the property is named
        /// WrongSideOfTrade; both names refer to pWrongSideOfTrade.
        /// </summary>
        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Entry/Exit Below Swing Color", GroupName="Entry Exit Line", Order = 2)]
		public Brush WrongSideOfTrade
		{ get {
			return pWrongSideOfTrade; } 
			set { pWrongSideOfTrade = value; } 
		}
		
        [Browsable(false)]
        public string pWrongSideOfTradeSerialize
        {
            get {
				return Serialize.BrushToString(pWrongSideOfTrade); 

			}
            set {
				 pWrongSideOfTrade = Serialize.StringToBrush(value); 
			
			}
        }
		private Brush pWrongSideOfTrade = Brushes.OrangeRed;
			
		/// <summary>
		/// Values below 1 are raised to 1, so 0 or -2 both give a width of 1.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Entry/Exit Line Width", GroupName="Entry Exit Line", Order = 3)]
		public int EntryExitLineWidth
		{ get { return nEntryExitLineWidth; } set { nEntryExitLineWidth = Math.Max(1, value); } }
		private int nEntryExitLineWidth	= 3;
		
		
		[Display(ResourceType = typeof(Custom.Resource), Name="Entry/Exit Line Style", GroupName="Entry Exit Line", Order = 4)]
		public DashStyleHelper EntryExitLineStyle
		{ get { return eEntryExitLineStyle; } set { eEntryExitLineStyle = value; } }
		private DashStyleHelper eEntryExitLineStyle = DashStyleHelper.Dot;
		

		/// <summary>
		/// TriangleSize and TriangleOffset both clamp to a minimum of 1; defaults are 16 and 4.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Triangle Size", GroupName="Graphic Parameters", Order = 1)]
		public int TriangleSize
		{ get { return nTriangleSize; } set { nTriangleSize = Math.Max(1, value); } }
		private int nTriangleSize	= 16;
		
		[Display(ResourceType = typeof(Custom.Resource), Name="Triangle Offset", GroupName="Graphic Parameters", Order = 2)]
		public int TriangleOffset
		{ get { return nTriangleOffset; } set { nTriangleOffset = Math.Max(1, value); } }
		private int nTriangleOffset	= 4;
		
		[Display(ResourceType = typeof(Custom.Resource), Name="Display MidLine Line", GroupName="Graphic Parameters", Order = 3)]
		public bool DisplayMidLine
		{ get { return bDisplayMidLine; } set { bDisplayMidLine = value; } }
			
		/// <summary>
		/// Minimum 1, default 20; a value of 0 is stored as 1.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Text Offset", GroupName="Text", Order = 3)]
		public int Offset
		{ get { return nOffset; } set { nOffset = Math.Max(1, value); } }
		private int nOffset			= 20;

		
		/// <summary>
		/// Stored as given with no bounds, so negative hour differences are accepted.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Hours difference from EST", GroupName="Hours", Order = 0)]
		public int HoursDifference
		{ get { return nHoursDifference; } set { nHoursDifference = (value); } }

		[Display(ResourceType = typeof(Custom.Resource), Name="Show Count Down", GroupName="Count Down", Order = 0)]
		public bool DisplayCountDown 
		{ get { return bDisplayCountDown; } set { bDisplayCountDown = value; } }
		private bool bDisplayCountDown = true;

        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Count Down Color", GroupName="Count Down", Order = 1)]
		public Brush CountDownColor
		{ get {
			return pCountDownColor; } 
			set { pCountDownColor = value; } 
		}
		private Brush pCountDownColor			= Brushes.WhiteSmoke;
		
        [Browsable(false)]
        public string pCountDownColorSerialize
        {
            get {
				return Serialize.BrushToString(pCountDownColor); 

			}
            set {
				 pCountDownColor = Serialize.StringToBrush(value); 
			
			}
        }

		/// <summary>
		/// Auto-property with no initializer, so until it is set it holds the enum's zero value,
		/// TopRight.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Text Position", GroupName="Count Down", Order = 2)]
		public eSwingScannerTextPosition1 eTextPostion
		{ get; set; }

		[Display(ResourceType = typeof(Custom.Resource), Name="Display Time lines", GroupName="Time Phase", Order = 0)]
		public bool DisplayTimePhase 
		{ get { return bDisplayTimePhase; } set { bDisplayTimePhase = value; } }
		
		/// <summary>
		/// Shown as "Strength"; clamped to at least 1, default 3.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name="Strength", GroupName="Time Phase", Order = 1)]
		public int PowerNumber
		{ get { return nPowerNumber; } set { nPowerNumber = Math.Max(1, value); } }
		private int nPowerNumber = 3;
				
        [XmlIgnore()]
		[Display(ResourceType = typeof(Custom.Resource), Name="Line Color", GroupName="Time Phase", Order = 2)]
		public Brush LineColor
		{ get {
			return pLineColor; } 
			set { pLineColor = value; } 
		}
		private Brush pLineColor			= Brushes.WhiteSmoke;
		
        /// <summary>
        /// Text form of pLineColor for saving, read back into the brush on load.
        /// </summary>
        [Browsable(false)]
        public string pLineColorSerialize
        {
            get {
				return Serialize.BrushToString(pLineColor); 

			}
            set {
				 pLineColor = Serialize.StringToBrush(value); 
			
			}
        }
		

	}
}
namespace NinjaTrader.NinjaScript.DrawingTools
{
    /// <summary>
    /// Two-valued mode, Time or Price; internal, so it is not visible outside this assembly.
    /// </summary>
    internal enum RegionHighlightMode
    {
        Time,
        Price
    }
    /// <summary>
    /// The converter type is named by string and resolved at runtime, not referenced at compile
    /// time.
    /// </summary>
    [TypeConverter("NinjaTrader.Custom.ResourceEnumConverter")]
    public enum TextPosition
    {
        BottomLeft,
        BottomRight,
        Center,
        TopLeft,
        TopRight
    }
}

namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
    /// <summary>
    /// Used by eTextPostion; TopRight is declared first and is therefore the zero value.
    /// </summary>
    public enum eSwingScannerTextPosition1
    {
        TopRight,
        TopLeft,
        BottomLeft,
        BottomRight
    }
}
