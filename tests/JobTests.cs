/*
 * Tests the indicator's jobs end to end through the chart host. Each test builds a Chart of
 * generated bars, sets public settings and starts the indicator from State.Configure. It then
 * checks the drawing objects recorded under their tags against places worked out from the phase
 * table that Chart.Table reads. Expected levels follow from the Chart's bar formula, so a marker
 * read from the wrong bar shows up as a wrong price. Countdown output appears only while
 * ChartHost.RunMessageLoop pumps the WinForms loop, so those tests run the loop first and set
 * State.Terminated afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;
using Xunit;

namespace LordeVikTests
{
	/// <summary>
	/// One test a job that the indicator offers, each run from the chart host on bars made here.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// Taken once, when the class is first used. A chart ending on it has its last bar at
		/// midnight today, so the countdown and the time-line tests look at phases around the real
		/// present.
		/// </summary>
		static readonly DateTime tToday = DateTime.Now.Date;

		[Fact]
		public void LoadIsRefusedByTheLicenceAndGoesNoFurther()
		{
			Chart chart = new Chart(tToday.AddDays(-30), tToday);
			bool bLoaded = true;
			// The one-second run never starts, because Run returns as soon as Load is refused.
			string sOutput = Chart.Output(() => bLoaded = chart.Host.Run(chart.Indicator, null, 1));

			Assert.False(bLoaded);
			// The vendor, product, link and address that the indicator passes to VendorLicense
			// must all reach the printed refusal.
			foreach (string s in new[] { "Licence refused", "ABC123Trader", "ABC123SingleIndicator", "https://vendor.example", "register@vendor.example" })
			{
				Assert.Contains(s, sOutput);
			}
			// The state stays at SetDefaults because Configure is never reached.
			Assert.Equal(State.SetDefaults, chart.Indicator.State);
			// Name starts out null, so this value shows that SetDefaults assigned it before the
			// licence check threw.
			Assert.Equal("LordeVik", chart.Indicator.Name);
			Assert.Empty(chart.Indicator.DataSeries);
			Assert.Empty(chart.Indicator.DrawObjects);
		}

		[Theory]
		[InlineData(eSwingScannerTextPosition1.TopRight, TextPosition.TopRight)]
		[InlineData(eSwingScannerTextPosition1.TopLeft, TextPosition.TopLeft)]
		[InlineData(eSwingScannerTextPosition1.BottomRight, TextPosition.BottomRight)]
		[InlineData(eSwingScannerTextPosition1.BottomLeft, TextPosition.BottomLeft)]
		public void ConfigureAddsTheDailySeriesStartsTheTimerAndPlacesTheText(eSwingScannerTextPosition1 eSetting, TextPosition eCorner)
		{
			Chart chart = new Chart(tToday.AddDays(-30), tToday);
			chart.Indicator.eTextPostion = eSetting;
			chart.Start();
			// Start begins at Configure, and the name found there is empty.
			Assert.Equal("", chart.Indicator.Name);
			Assert.Equal(new[] { "Day 1" }, chart.Indicator.DataSeries);
			// No countdown text exists until the message loop lets the indicator's timer tick.
			Assert.Null(chart["Timer"]);

			// The test expects the timer to have ticked and drawn the Timer text within 1.3
			// seconds.
			ChartHost.RunMessageLoop(1.3);
			Assert.Equal(eCorner, chart["Timer"]["Position"]);
			// Terminated is set so the timer does not carry on into the next test.
			chart.Indicator.SetState(State.Terminated);
		}

		/// <summary>
		/// A fixed three-month window that the phase table covers, used by the tests whose results
		/// must not depend on today's date.
		/// </summary>
		static readonly DateTime tFirst2025 = new DateTime(2025, 1, 1), tLast2025 = new DateTime(2025, 3, 31);

		[Fact]
		public void MarksThePhasesOnTheLoadedBars()
		{
			Chart chart = new Chart(tFirst2025, tLast2025);
			LordeVik indicator = chart.Indicator;
			// Every table time is moved by these 5 hours before it is marked, as the loop below
			// does with AddHours(5).
			indicator.HoursDifference = 5;
			indicator.TriangleOffset = 2;
			indicator.Offset = 7;
			indicator.Opacity = 30;
			indicator.DisplayMidLine = true;
			// The console is captured so the Print messages can be checked at the end.
			string sOutput = Chart.Output(() => chart.Start());

			List<LordeVik.MoonPhaseInformation> lTable = Chart.Table();
			List<DateTime> lMidTimes = new List<DateTime>();
			int nLabel = 0;
			for (int n = 0; n < lTable.Count; n++)
			{
				DateTime t = lTable[n].TimeStamp.AddHours(5);
				// Only entries strictly after the first bar and before Marking, the second-to-last
				// bar, are marked on the loaded bars.
				if (t <= chart.Times[0] || t >= chart.Marking)
				{
					continue;
				}
				// Phases 2 and 4 get only a tan mid line, since DisplayMidLine is on. Phases 1 and
				// 3 get a triangle, a label and a shading.
				if (lTable[n].MoonPhase == 2 || lTable[n].MoonPhase == 4)
				{
					lMidTimes.Add(t);
					continue;
				}
				bool bUp = lTable[n].MoonPhase == 3;
				// Phase 3 reads the low and phase 1 the high of the first bar at or after t. For
				// example, an entry shifted to 10 January 05:00 falls on the 11 January bar (index
				// 10, close 1100). Phase 3 then gives level 1095, the triangle at 1093 and the
				// label offset -7.
				double dLevel = chart.CloseAt(t) + (bUp ? -5 : 5);
				// Triangles are tagged with the table index, while labels are numbered 0, 1, 2 in
				// the order they are drawn.
				DrawingObject pTriangle = chart[n.ToString()];
				Assert.Equal(bUp ? "TriangleUp" : "TriangleDown", pTriangle.Kind);
				Assert.Equal(t, pTriangle["Time"]);
				Assert.Equal(dLevel + (bUp ? -2 : 2), pTriangle["Y"]);
				Assert.Equal(bUp ? Brushes.Green : Brushes.Red, pTriangle["Brush"]);

				DrawingObject pLabel = chart["timeis" + nLabel++];
				Assert.Equal(t.ToString(), pLabel["Text"]);
				Assert.Equal(dLevel, pLabel["Y"]);
				Assert.Equal(bUp ? -7 : 7, pLabel["YPixelOffset"]);

				DrawingObject pShade = chart["bk" + n];
				Assert.Equal(t, pShade["StartTime"]);
				// A shading runs from its entry to the shifted time of the entry two places on.
				Assert.Equal(lTable[n + 2].TimeStamp.AddHours(5), pShade["EndTime"]);
				Assert.Equal(30, pShade["AreaOpacity"]);
			}
			// Three months hold at least six phase 1 or phase 3 entries, so a loop that checked
			// nothing would fail here.
			Assert.True(nLabel >= 6);
			// Each mid-line time is compared once and in order, whatever number of tan lines share
			// it.
			Assert.Equal(lMidTimes, chart.Of("VerticalLine").Where(d => Brushes.Tan.Equals(d["Brush"])).Select(d => (DateTime)d["Time"]).Distinct().OrderBy(t => t));
			Assert.Equal(DashStyleHelper.Dot, chart["phase"]["DashStyle"]);
			Assert.Contains("Phase 3", sOutput);
			Assert.Contains("Phase 1 part 1", sOutput);

			// On 6-hour bars the added daily series reaches its second-to-last bar first; the markers
			// still stand on the chart's own bars.
			chart = new Chart(tFirst2025, tLast2025.AddHours(18), 6);
			chart.Start();
			foreach (int n in Enumerable.Range(0, lTable.Count).Where(n => lTable[n].MoonPhase == 3 && lTable[n].TimeStamp > chart.Times[0] && lTable[n].TimeStamp < chart.Marking))
			{
				// HoursDifference and TriangleOffset are left at their defaults, so the
				// expectation uses unshifted table times and puts the triangle 4 below the low.
				Assert.Equal(chart.CloseAt(lTable[n].TimeStamp) - 5 - 4, chart[n.ToString()]["Y"]);
			}
		}

		[Fact]
		public void MarksUpcomingPhasesWithOneLabelAndTheFirstShading()
		{
			List<LordeVik.MoonPhaseInformation> lTable = Chart.Table();
			// The bars end just after a phase 4, so the first upcoming entry is a phase 1.
			int nFirst = lTable.FindIndex(p => p.TimeStamp > tFirst2025 && p.MoonPhase == 4) + 1;
			// The last bar is two days after the phase 4 date, so Marking, one day before it,
			// already lies past that phase 4.
			Chart chart = new Chart(tFirst2025.AddDays(-60), lTable[nFirst - 1].TimeStamp.Date.AddDays(2));
			chart.Start();
			// Upcoming labels are numbered after the historic ones, so this count is the tag
			// number of the first upcoming label.
			int nHistoricLabels = lTable.Count(p => (p.MoonPhase == 1 || p.MoonPhase == 3) && p.TimeStamp > chart.Times[0] && p.TimeStamp < chart.Marking);
			// Upcoming markers all take their level from the Marking bar.
			double dClose = chart.CloseAt(chart.Marking);

			for (int n = nFirst; n < nFirst + 54; n++)
			{
				DrawingObject pTriangle = chart[n.ToString()];
				// Only the first 50 upcoming entries get a triangle, and phases 2 and 4 never do.
				if (n >= nFirst + 50 || lTable[n].MoonPhase % 2 == 0)
				{
					Assert.Null(pTriangle);
					continue;
				}
				Assert.Equal(lTable[n].TimeStamp, pTriangle["Time"]);
				// Phase 3 sits 4 below the low and phase 1 sits 4 above the high.
				Assert.Equal(lTable[n].MoonPhase == 3 ? dClose - 5 - 4 : dClose + 5 + 4, pTriangle["Y"]);
			}
			DrawingObject pLabel = chart["timeis" + nHistoricLabels];
			Assert.Equal(lTable[nFirst].TimeStamp.ToString(), pLabel["Text"]);
			Assert.Equal(dClose + 5, pLabel["Y"]);
			// Only the first upcoming entry gets a label.
			Assert.Null(chart["timeis" + (nHistoricLabels + 1)]);
			Assert.Equal(lTable[nFirst + 2].TimeStamp, chart["bk" + nFirst]["EndTime"]);
			// Only the first upcoming entry is shaded, up to entry nFirst + 2. The entry at nFirst
			// + 2 gets no shading of its own.
			Assert.Null(chart["bk" + (nFirst + 2)]);

			// When the first upcoming entry is a phase 2, no upcoming phase is shaded.
			chart = new Chart(tFirst2025.AddDays(-60), lTable[nFirst].TimeStamp.Date.AddDays(2));
			chart.Start();
			Assert.DoesNotContain(chart.Of("RegionHighlightX"), d => (DateTime)d["StartTime"] > chart.Marking);
		}

		[Fact]
		public void DrawsTheEntryExitLineAndRecoloursItAsPricesCross()
		{
			List<LordeVik.MoonPhaseInformation> lTable = Chart.Table();
			Chart chart = new Chart(tFirst2025, tLast2025);
			// The historic markers, found with the same window as the markers themselves.
			List<LordeVik.MoonPhaseInformation> lMarkers = lTable.Where(p => (p.MoonPhase == 1 || p.MoonPhase == 3) && p.TimeStamp > chart.Times[0] && p.TimeStamp < chart.Marking).ToList();
			LordeVik indicator = chart.Indicator;
			indicator.EntryExitLineColor = Brushes.Purple;
			indicator.EntryExitLineWidth = 4;
			indicator.EntryExitLineStyle = DashStyleHelper.Dash;
			// Calculated on each tick, each realtime Tick below runs the indicator inside the last
			// bar.
			indicator.Calculate = Calculate.OnEachTick;
			chart.Start();

			LordeVik.MoonPhaseInformation pLast = lMarkers.Last();
			// The line starts at the high for a phase 1 marker and at the low for a phase 3
			// marker.
			double dLevel = chart.CloseAt(pLast.TimeStamp) + (pLast.MoonPhase == 1 ? 5 : -5);
			// Without historical lines, exactly one line is kept, tagged STPLN0, for the latest
			// marker.
			DrawingObject pLine = Assert.Single(chart.Of("Line"), d => d.Tag.StartsWith("STPLN"));
			Assert.Equal("STPLN0", pLine.Tag);
			Assert.Equal(pLast.TimeStamp, pLine["StartTime"]);
			// The line runs flat for one year from the marker.
			Assert.Equal(pLast.TimeStamp.AddYears(1), pLine["EndTime"]);
			Assert.Equal(dLevel, pLine["StartY"]);
			Assert.Equal(dLevel, pLine["EndY"]);
			Assert.Equal(Brushes.Purple, pLine["Brush"]);
			Assert.Equal(4, pLine["Width"]);
			Assert.Equal(DashStyleHelper.Dash, pLine["DashStyle"]);

			// A price one above the level turns the line OrangeRed, and a price one below gives it
			// back its chosen colour.
			chart.Host.Tick(indicator, dLevel + 1);
			Assert.Equal(Brushes.OrangeRed, chart["STPLN0"]["Brush"]);
			chart.Host.Tick(indicator, dLevel - 1);
			Assert.Equal(Brushes.Purple, chart["STPLN0"]["Brush"]);

			// With historical lines each marker keeps its own line.
			chart = new Chart(tFirst2025, tLast2025);
			chart.Indicator.DisplayHistoricalLines = true;
			chart.Start();
			// Here each marker has its own line, numbered from 1 in marker order.
			Assert.Equal(lMarkers.Count, chart.Of("Line").Count(d => d.Tag.StartsWith("STPLN")));
			for (int n = 0; n < lMarkers.Count; n++)
			{
				Assert.Equal(lMarkers[n].TimeStamp, chart["STPLN" + (n + 1)]["StartTime"]);
				Assert.Equal(chart.CloseAt(lMarkers[n].TimeStamp) + (lMarkers[n].MoonPhase == 1 ? 5 : -5), chart["STPLN" + (n + 1)]["StartY"]);
			}

			// Calculated on bar close, as by default, a realtime bar that closes above the latest line
			// recolours it.
			chart.Host.Tick(chart.Indicator, (double)chart["STPLN" + lMarkers.Count]["StartY"] + 1);
			Assert.Equal(Brushes.OrangeRed, chart["STPLN" + lMarkers.Count]["Brush"]);
		}

		[Fact]
		public void CountsDownToTheNextPhaseAsTheTimerTicks()
		{
			Chart chart = new Chart(tToday.AddDays(-30), tToday);
			chart.Indicator.CountDownColor = Brushes.Purple;
			chart.Start();
			// The countdown aims at the first phase 1 or phase 3 after Marking, using unshifted
			// table times.
			DateTime tEnd = Chart.Table().First(p => p.TimeStamp > chart.Marking && p.MoonPhase % 2 == 1).TimeStamp;

			ChartHost.RunMessageLoop(1.3);
			string sFirst = (string)chart["Timer"]["Text"];
			// Running the loop a second time, 1.2 seconds later, shows that the text is redrawn as
			// time passes.
			ChartHost.RunMessageLoop(1.2);
			DrawingObject pTimer = chart["Timer"];
			chart.Indicator.SetState(State.Terminated);

			Assert.NotEqual(sFirst, pTimer["Text"]);
			// The text is read as days:hours:minutes:seconds.
			int[] nParts = ((string)pTimer["Text"]).Split(':').Select(int.Parse).ToArray();
			TimeSpan tsShown = new TimeSpan(nParts[0], nParts[1], nParts[2], nParts[3]);
			// A three-second margin allows for the time between the last tick and the check.
			Assert.InRange((tEnd - DateTime.Now - tsShown).TotalSeconds, -3, 3);
			// The text sits top right unless the setting says otherwise.
			Assert.Equal(TextPosition.TopRight, pTimer["Position"]);
			Assert.Equal(Brushes.Purple, pTimer["Brush"]);
		}

		[Fact]
		public void ShowCountDownOffDrawsNoCountdown()
		{
			Chart chart = new Chart(tToday.AddDays(-30), tToday);
			chart.Indicator.DisplayCountDown = false;
			chart.Start();
			ChartHost.RunMessageLoop(1.3);
			chart.Indicator.SetState(State.Terminated);
			Assert.Null(chart["Timer"]);
		}

		[Fact]
		public void DrawsTheTimeLinesOfThePhaseOneSpanInProgress()
		{
			// The latest phase 1 span from the table is moved by whole hours until its middle is now.
			List<LordeVik.MoonPhaseInformation> lTable = Chart.Table();
			int nPhase1 = lTable.FindLastIndex(p => p.MoonPhase == 1 && p.TimeStamp < DateTime.Now);
			DateTime tMiddle = lTable[nPhase1].TimeStamp.AddTicks((lTable[nPhase1 + 2].TimeStamp - lTable[nPhase1].TimeStamp).Ticks / 2);
			// For example, a middle 100.4 hours ago gives a shift of 100, which puts the shifted
			// middle within half an hour of now.
			int nHours = (int)Math.Round((DateTime.Now - tMiddle).TotalHours);
			DateTime tStart = lTable[nPhase1].TimeStamp.AddHours(nHours), tEnd = lTable[nPhase1 + 2].TimeStamp.AddHours(nHours);

			Chart chart = new Chart(tToday.AddDays(-40), tToday);
			chart.Indicator.HoursDifference = nHours;
			chart.Indicator.DisplayTimePhase = true;
			chart.Indicator.PowerNumber = 2;
			chart.Indicator.LineColor = Brushes.Red;
			chart.Start();

			// The span is cut into 18 equal steps, and line n is expected at step n + 1 from the
			// start. A 7.4-day span, for example, gives steps of about 0.411 days.
			double dStep = (tEnd - tStart).TotalDays / 2 / 9;
			List<DrawingObject> lLines = chart.Of("VerticalLine").Where(d => d.Tag.StartsWith("fline4")).OrderBy(d => (DateTime)d["Time"]).ToList();
			// Up to one line more than the 18 steps is accepted.
			Assert.InRange(lLines.Count, 18, 19);
			for (int n = 0; n < lLines.Count; n++)
			{
				Assert.InRange(((DateTime)lLines[n]["Time"] - tStart).TotalDays - (n + 1) * dStep, -1e-5, 1e-5);
				Assert.Equal(Brushes.Red, lLines[n]["Brush"]);
			}
			// The last line reaches the end of the span to within a second.
			Assert.True((DateTime)lLines.Last()["Time"] >= tEnd.AddSeconds(-1));
			Assert.InRange(((DateTime)chart["MiDPhaseline"]["Time"] - tMiddle.AddHours(nHours)).TotalSeconds, -1, 1);
			Assert.Equal(Brushes.Purple, chart["MiDPhaseline"]["Brush"]);

			// With DisplayTimePhase left unset, neither the time lines nor the mid line is drawn.
			chart = new Chart(tToday.AddDays(-40), tToday);
			chart.Indicator.HoursDifference = nHours;
			chart.Start();
			Assert.Null(chart["fline40"]);
			Assert.Null(chart["MiDPhaseline"]);
		}

		[Fact]
		public void ASavedTemplateRestoresTheSettingsWithinTheirFloors()
		{
			LordeVik saved = new LordeVik();
			saved.UpColor = Brushes.Purple;
			saved.DownColor = Brushes.Tan;
			saved.EntryExitLineColor = Brushes.Green;
			saved.WrongSideOfTrade = Brushes.Red;
			saved.CountDownColor = Brushes.Beige;
			saved.LineColor = Brushes.OrangeRed;
			saved.Opacity = 40;
			saved.EntryExitLineWidth = 5;
			saved.EntryExitLineStyle = DashStyleHelper.Solid;
			saved.TriangleOffset = 9;
			saved.HoursDifference = -3;
			saved.DisplayCountDown = false;
			saved.eTextPostion = eSwingScannerTextPosition1.BottomLeft;
			saved.PowerNumber = 4;
			saved.ShowBackground = false;
			saved.DisplayHistoricalLines = true;
			string sPath = Path.GetTempFileName();
			// XmlSerializer writes every public read-write property, including those left at their
			// defaults, such as TriangleSize and Offset.
			ChartHost.SaveTemplate(saved, sPath);

			Chart chart = new Chart(tFirst2025, tLast2025);
			LordeVik indicator = chart.Indicator;
			ChartHost.ApplyTemplate(indicator, sPath);
			// Brushes compare by colour, so a brush read back from the template equals the named
			// brush.
			Assert.Equal(new object[] { Brushes.Purple, Brushes.Tan, Brushes.Green, Brushes.Red, Brushes.Beige, Brushes.OrangeRed, 40, 5, DashStyleHelper.Solid, 9, -3, false, eSwingScannerTextPosition1.BottomLeft, 4, false, true },
				new object[] { indicator.UpColor, indicator.DownColor, indicator.EntryExitLineColor, indicator.WrongSideOfTrade, indicator.CountDownColor, indicator.LineColor,
					indicator.Opacity, indicator.EntryExitLineWidth, indicator.EntryExitLineStyle, indicator.TriangleOffset, indicator.HoursDifference,
					indicator.DisplayCountDown, indicator.eTextPostion, indicator.PowerNumber, indicator.ShowBackground, indicator.DisplayHistoricalLines });
			chart.Start();
			// Up triangles take UpColor.
			Assert.Contains(chart.Of("TriangleUp"), d => Brushes.Purple.Equals(d["Brush"]));

			// A saved value below a setting's floor comes back at the floor.
			string sXml = File.ReadAllText(sPath);
			foreach (string sName in new[] { "Opacity", "EntryExitLineWidth", "TriangleSize", "TriangleOffset", "Offset", "PowerNumber" })
			{
				// Replaces the value of each named element with -7.
				sXml = Regex.Replace(sXml, "<" + sName + ">[^<]*<", "<" + sName + ">-7<");
			}
			File.WriteAllText(sPath, sXml);
			ChartHost.ApplyTemplate(indicator, sPath);
			File.Delete(sPath);
			// The setters clamp the values: Opacity comes back as 0, and the other five as 1.
			Assert.Equal(new[] { 0, 1, 1, 1, 1, 1 }, new[] { indicator.Opacity, indicator.EntryExitLineWidth, indicator.TriangleSize, indicator.TriangleOffset, indicator.Offset, indicator.PowerNumber });
		}

		[Fact]
		public void RemovalStopsTheCountdown()
		{
			Chart chart = new Chart(tToday.AddDays(-30), tToday);
			chart.Start();
			ChartHost.RunMessageLoop(1.3);
			Assert.NotNull(chart["Timer"]);

			chart.Indicator.SetState(State.Terminated);
			// The drawings are cleared, so a Timer found after the next loop can only have been
			// drawn by a timer still running.
			chart.Indicator.DrawObjects.Clear();
			ChartHost.RunMessageLoop(1.3);
			Assert.Null(chart["Timer"]);
		}
	}
}
