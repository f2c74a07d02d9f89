using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;

// The WinForms timer ticks on the thread that runs the message loop: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LordeVikTests
{
	/// <summary>
	/// A chart of bars made for a test, daily unless given the hours of a bar, with a LordeVik on it. Bar n
	/// closes at 1000 + 10n, with its high 5 above and its low 5 below, so a level tells which bar it was read
	/// from.
	/// </summary>
	class Chart
	{
		public readonly List<DateTime> Times = new List<DateTime>();
		public readonly ChartHost Host;
		public readonly LordeVik Indicator = new LordeVik();

		public Chart(DateTime tFirst, DateTime tLast, int nHours = 24)
		{
			List<string> sLines = new List<string> { "time,open,high,low,close" };
			for (DateTime t = tFirst.Date; t <= tLast; t = t.AddHours(nHours))
			{
				double dClose = 1000 + 10 * Times.Count;
				sLines.Add(string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm},{1},{2},{3},{1}", t, dClose, dClose + 5, dClose - 5));
				Times.Add(t);
			}
			string sPath = Path.GetTempFileName();
			File.WriteAllLines(sPath, sLines);
			Host = new ChartHost(sPath);
			File.Delete(sPath);
		}

		/// <summary>
		/// Starts the indicator behind its licence check, from State.Configure, over the bars.
		/// </summary>
		public Chart Start()
		{
			Host.Start(Indicator);
			return this;
		}

		/// <summary>
		/// Time[0] when the markers are drawn: the second-to-last bar.
		/// </summary>
		public DateTime Marking
		{
			get { return Times[Times.Count - 2]; }
		}

		public double CloseAt(DateTime t)
		{
			return 1000 + 10 * Times.FindIndex(x => x >= t);
		}

		public DrawingObject this[string sTag]
		{
			get { DrawingObject d; return Indicator.DrawObjects.TryGetValue(sTag, out d) ? d : null; }
		}

		public List<DrawingObject> Of(string sKind)
		{
			return Indicator.DrawObjects.Values.Where(d => d.Kind == sKind).ToList();
		}

		/// <summary>
		/// The phase table as the indicator reads it.
		/// </summary>
		public static List<LordeVik.MoonPhaseInformation> Table()
		{
			LordeVik indicator = new LordeVik();
			Call(indicator, "CreateList");
			indicator.readTradeFileList();
			return Field<List<LordeVik.MoonPhaseInformation>>(indicator, "lMoonPhaseInfo");
		}

		public static T Field<T>(LordeVik indicator, string sName)
		{
			return (T)typeof(LordeVik).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(indicator);
		}

		public static void Call(LordeVik indicator, string sName, params object[] oArgs)
		{
			typeof(LordeVik).GetMethod(sName, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(indicator, oArgs);
		}

		/// <summary>
		/// What the console shows while the action runs.
		/// </summary>
		public static string Output(Action action)
		{
			TextWriter pOld = Console.Out;
			StringWriter pNew = new StringWriter();
			Console.SetOut(pNew);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(pOld);
			}
			return pNew.ToString();
		}
	}
}
