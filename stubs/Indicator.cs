// Stand-in for the platform's NinjaScript indicator base: the settings the indicator sets in SetDefaults,
// its state, the bars and their series read in bars ago, the drawing objects it owns, Print, the extra
// data series and the vendor licence check. The chart host (ChartHost.cs) drives it.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;

namespace NinjaTrader.NinjaScript
{
	public enum State
	{
		SetDefaults,
		Configure,
		Realtime,
		Terminated
	}

	public enum Calculate
	{
		OnBarClose,
		OnEachTick
	}

	/// <summary>
	/// A series read in bars ago: [0] is the current bar, [CurrentBar] the first loaded bar.
	/// </summary>
	public class Series<T>
	{
		private readonly Func<int, T> fGet;

		public Series(Func<int, T> fGet)
		{
			this.fGet = fGet;
		}

		public T this[int nBarsAgo]
		{
			get { return fGet(nBarsAgo); }
		}
	}
}

namespace NinjaTrader.NinjaScript.Indicators
{
	public abstract class Indicator
	{
		protected Indicator()
		{
			Time	= new Series<DateTime>(n => Bars.Times[CurrentBar - n]);
			High	= new Series<double>(n => Bars.Highs[CurrentBar - n]);
			Low		= new Series<double>(n => Bars.Lows[CurrentBar - n]);
			Close	= new Series<double>(n => Bars.Closes[CurrentBar - n]);
			DrawObjects = new Dictionary<string, DrawingObject>();
			DataSeries = new List<string>();
		}

		public string Description { get; set; }
		public string Name { get; set; }
		public Calculate Calculate { get; set; }
		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }
		public bool IsAutoScale { get; set; }

		[XmlIgnore] public State State { get; private set; }
		[XmlIgnore] public Bars Bars { get; internal set; }
		[XmlIgnore] public int CurrentBar { get { return Bars.CurrentBar; } }
		/// <summary>
		/// The series that the bar in progress belongs to: 0 the chart's own bars, 1 the added daily series.
		/// </summary>
		[XmlIgnore] public int BarsInProgress { get; internal set; }
		[XmlIgnore] public bool IsFirstTickOfBar { get; internal set; }
		[XmlIgnore] public Series<DateTime> Time { get; private set; }
		[XmlIgnore] public Series<double> High { get; private set; }
		[XmlIgnore] public Series<double> Low { get; private set; }
		[XmlIgnore] public Series<double> Close { get; private set; }

		/// <summary>
		/// The drawing objects on the chart, by tag.
		/// </summary>
		[XmlIgnore] public Dictionary<string, DrawingObject> DrawObjects { get; private set; }

		/// <summary>
		/// The data series added beside the chart's own bars, as "period value", e.g. "Day 1".
		/// </summary>
		[XmlIgnore] public List<string> DataSeries { get; private set; }

		public void SetState(State eState)
		{
			State = eState;
			OnStateChange();
		}

		protected virtual void OnStateChange()
		{
		}

		protected virtual void OnBarUpdate()
		{
		}

		internal void Update()
		{
			OnBarUpdate();
		}

		public void Print(object oValue)
		{
			Console.WriteLine(oValue);
		}

		public void AddDataSeries(BarsPeriodType ePeriodType, int nValue)
		{
			DataSeries.Add(ePeriodType + " " + nValue);
		}

		/// <summary>
		/// Asks the licence server for the vendor's product; a refusal stops the load here.
		/// </summary>
		public void VendorLicense(string sVendor, string sProduct, string sLink, string sEmail, object oCustom)
		{
			if (!LicenseServer.IsLicensed(sVendor, sProduct))
			{
				throw new LicenseRefusedException(string.Format("Licence refused: {0} by {1} is not licensed on this machine. Get a licence at {2} or write to {3}.",
					sProduct, sVendor, sLink, sEmail));
			}
		}
	}
}
