// Stand-in for the platform's chart, which hosts an indicator: it reads the bars from a CSV file
// (time,open,high,low,close), loads the indicator behind its licence check, applies a saved template,
// configures it, runs it over the loaded bars and realtime prices, runs the WinForms message loop so that
// its timer ticks, lists its drawing objects and terminates it.
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators;

namespace NinjaTrader.Gui.Chart
{
	public class ChartHost
	{
		private readonly Bars pBars = new Bars();

		public ChartHost(string sBarsCsv)
		{
			foreach (string sLine in File.ReadAllLines(sBarsCsv))
			{
				string[] sFields = sLine.Split(',');
				DateTime tTime;
				// The header, and any line that does not start with a time, is passed over.
				if (sFields.Length < 5 || !DateTime.TryParse(sFields[0], CultureInfo.InvariantCulture, DateTimeStyles.None, out tTime))
				{
					continue;
				}
				pBars.Times.Add(tTime);
				pBars.Highs.Add(double.Parse(sFields[2], CultureInfo.InvariantCulture));
				pBars.Lows.Add(double.Parse(sFields[3], CultureInfo.InvariantCulture));
				pBars.Closes.Add(double.Parse(sFields[4], CultureInfo.InvariantCulture));
			}
		}

		/// <summary>
		/// The platform's part, start to end. Returns false when the load is refused.
		/// </summary>
		public bool Run(Indicator indicator, string sTemplate, double dSeconds)
		{
			if (!Load(indicator))
			{
				return false;
			}
			if (sTemplate != null)
			{
				ApplyTemplate(indicator, sTemplate);
			}
			Start(indicator);
			RunMessageLoop(dSeconds);
			foreach (DrawingObject pObject in indicator.DrawObjects.Values)
			{
				Console.WriteLine(pObject);
			}
			indicator.SetState(State.Terminated);
			return true;
		}

		/// <summary>
		/// Sets the defaults, which takes the licence check; a refusal is printed and the load stops.
		/// </summary>
		public static bool Load(Indicator indicator)
		{
			try
			{
				indicator.SetState(State.SetDefaults);
				return true;
			}
			catch (LicenseRefusedException e)
			{
				Console.WriteLine(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Saves the indicator's public settings as an XML template.
		/// </summary>
		public static void SaveTemplate(Indicator indicator, string sPath)
		{
			using (Stream pStream = File.Create(sPath))
			{
				new XmlSerializer(indicator.GetType()).Serialize(pStream, indicator);
			}
		}

		/// <summary>
		/// Sets each public setting that a template holds onto the indicator, through its setter.
		/// </summary>
		public static void ApplyTemplate(Indicator indicator, string sPath)
		{
			object oSaved;
			using (Stream pStream = File.OpenRead(sPath))
			{
				oSaved = new XmlSerializer(indicator.GetType()).Deserialize(pStream);
			}
			foreach (PropertyInfo pProperty in indicator.GetType().GetProperties())
			{
				if (pProperty.GetSetMethod() != null && !pProperty.IsDefined(typeof(XmlIgnoreAttribute), true))
				{
					pProperty.SetValue(indicator, pProperty.GetValue(oSaved, null), null);
				}
			}
		}

		/// <summary>
		/// Configures the indicator and runs it once per loaded bar, each on its first tick. An added daily
		/// series runs too, on its own bars, as each day's last bar closes. Then the chart is realtime.
		/// </summary>
		public void Start(Indicator indicator)
		{
			indicator.SetState(State.Configure);
			Bars pDaily = pBars.Daily();
			for (int n = 0, nDay = 0; n < pBars.Count; n++)
			{
				pBars.CurrentBar = n;
				Update(indicator, pBars, 0);
				if (indicator.DataSeries.Count > 0 && (n == pBars.Count - 1 || pBars.Times[n + 1].Date != pBars.Times[n].Date))
				{
					pDaily.CurrentBar = nDay++;
					Update(indicator, pDaily, 1);
				}
			}
			indicator.Bars = pBars;
			indicator.BarsInProgress = 0;
			indicator.SetState(State.Realtime);
		}

		private static void Update(Indicator indicator, Bars pSeries, int nSeries)
		{
			indicator.Bars = pSeries;
			indicator.BarsInProgress = nSeries;
			indicator.IsFirstTickOfBar = true;
			indicator.Update();
		}

		/// <summary>
		/// A realtime price for the last bar: it becomes the close. Calculated on each tick, the indicator runs
		/// on it inside the bar; on bar close, the price closes the bar and the indicator runs on its first tick.
		/// </summary>
		public void Tick(Indicator indicator, double dPrice)
		{
			pBars.Closes[pBars.Count - 1] = dPrice;
			indicator.IsFirstTickOfBar = indicator.Calculate == Calculate.OnBarClose;
			indicator.Update();
		}

		/// <summary>
		/// Runs the WinForms message loop of this thread for the given time.
		/// </summary>
		public static void RunMessageLoop(double dSeconds)
		{
			Timer pStop = new Timer();
			pStop.Interval = (int)(dSeconds * 1000);
			pStop.Tick += (oSender, e) => { pStop.Dispose(); Application.ExitThread(); };
			pStop.Start();
			Application.Run();
		}
	}
}
