using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using Xunit;

namespace LordeVikTests
{
	/// <summary>
	/// The rules that the jobs rest on.
	/// </summary>
	public class RuleTests
	{
		[Fact]
		public void ReadTradeFileList_TurnsUnixSecondsIntoUtcTimesInListOrder()
		{
			LordeVik indicator = new LordeVik();
			List<LordeVik.MoonPhaseRawInformation> lRaw = Chart.Field<List<LordeVik.MoonPhaseRawInformation>>(indicator, "lMoonPhaseInfoRaw");
			lRaw.Add(new LordeVik.MoonPhaseRawInformation(3, 86400));
			lRaw.Add(new LordeVik.MoonPhaseRawInformation(1, -60));
			lRaw.Add(new LordeVik.MoonPhaseRawInformation(2, int.MaxValue));
			Assert.True(indicator.readTradeFileList());

			List<LordeVik.MoonPhaseInformation> lRead = Chart.Field<List<LordeVik.MoonPhaseInformation>>(indicator, "lMoonPhaseInfo");
			Assert.Equal(new[] { new DateTime(1970, 1, 2), new DateTime(1969, 12, 31, 23, 59, 0), new DateTime(2038, 1, 19, 3, 14, 7) }, lRead.Select(p => p.TimeStamp));
			Assert.All(lRead, p => Assert.Equal(DateTimeKind.Utc, p.TimeStamp.Kind));
			Assert.Equal(new[] { 3, 1, 2 }, lRead.Select(p => p.MoonPhase));
			Assert.Equal(new[] { 86400, -60, int.MaxValue }, lRead.Select(p => p.UTCTime));

			// The list is not cleared: a second read appends every entry again.
			indicator.readTradeFileList();
			Assert.Equal(6, lRead.Count);

			List<LordeVik.MoonPhaseInformation> lTable = Chart.Table();
			Assert.Equal(1286, lTable.Count);
			Assert.Equal(new DateTime(2010, 1, 7, 10, 39, 0), lTable[0].TimeStamp);
		}

		[Fact]
		public void DrawLines_StepsAThirdPowerOfTheHalfSpanUntilPastTheLaterDate()
		{
			// Phase dates 18 days apart, strength 2: a step of 9 / 3^2 = 1 day from the earlier date,
			// up to the first line past the later one.
			LordeVik indicator = new LordeVik();
			Chart.Call(indicator, "DrawLines", 45018.0, 45009.0, 45000.0, 2);
			Assert.Equal(Enumerable.Range(1, 19).Select(n => DateTime.FromOADate(45000 + n)), Enumerable.Range(0, 19).Select(n => (DateTime)indicator.DrawObjects["fline4" + n]["Time"]));
			Assert.Equal(19, indicator.DrawObjects.Count);

			// With the dates the other way round the walk starts at the later date and stops at once.
			indicator = new LordeVik();
			Chart.Call(indicator, "DrawLines", 45000.0, 45009.0, 45018.0, 2);
			Assert.Equal(DateTime.FromOADate(45019), Assert.Single(indicator.DrawObjects.Values)["Time"]);
		}

		static readonly DateTime tFirst2025 = new DateTime(2025, 1, 1), tLast2025 = new DateTime(2025, 3, 31);

		[Fact]
		public void CrossingCheck_RecoloursOncePerCrossingOnEachTick()
		{
			Chart chart = new Chart(tFirst2025, tLast2025);
			chart.Indicator.Calculate = Calculate.OnEachTick;
			chart.Start();
			double dLevel = (double)chart["STPLN0"]["StartY"];
			chart.Host.Tick(chart.Indicator, dLevel + 1);
			object oAbove = chart["STPLN0"];
			chart.Host.Tick(chart.Indicator, dLevel + 2);
			Assert.Same(oAbove, chart["STPLN0"]);
			chart.Host.Tick(chart.Indicator, dLevel - 1);
			object oBelow = chart["STPLN0"];
			Assert.Equal(Brushes.Beige, chart["STPLN0"]["Brush"]);
			chart.Host.Tick(chart.Indicator, dLevel - 2);
			Assert.Same(oBelow, chart["STPLN0"]);

			// With the line turned off, ticks draw none.
			chart = new Chart(tFirst2025, tLast2025);
			chart.Indicator.Calculate = Calculate.OnEachTick;
			chart.Indicator.ShowEntryExitLine = false;
			chart.Start();
			chart.Host.Tick(chart.Indicator, 5000);
			Assert.DoesNotContain(chart.Indicator.DrawObjects.Keys, s => s.StartsWith("STPLN"));

			// With no phase 1 or 3 on the bars there is no up trend: a close above the level, still
			// 0, draws the line in the wrong-side colour.
			DateTime tPhase1 = Chart.Table().First(p => p.MoonPhase == 1 && p.TimeStamp > tFirst2025).TimeStamp;
			chart = new Chart(tPhase1.AddDays(1), tPhase1.AddDays(4));
			chart.Indicator.Calculate = Calculate.OnEachTick;
			chart.Start();
			Assert.Null(chart["STPLN0"]);
			chart.Host.Tick(chart.Indicator, 1);
			Assert.Equal(Brushes.OrangeRed, chart["STPLN0"]["Brush"]);
			Assert.Equal(0.0, chart["STPLN0"]["StartY"]);
		}
	}
}
