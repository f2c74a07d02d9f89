/*
 * Marks time-stamped phase entries on a price chart and keeps a live countdown to the next one. In
 * Configure it adds a daily series, maps the chosen text corner and starts a one-second timer
 * whose handler redraws the countdown to tEndTime. On the chart's second-to-last bar, OnBarUpdate
 * clears and rebuilds the phase lists through CreateList and readTradeFileList. It then draws
 * triangles, labels, shading, mid-lines and horizontal entry/exit lines for entries inside the
 * chart's time range, marks up to 50 later entries, and sets tEndTime and the last line's
 * coordinates. Later updates compare the close with that line's level and recolour it, and
 * DrawLines splits the current phase window into vertical time lines.
 */
#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Gui;
using NinjaTrader.NinjaScript;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.DrawingTools;
using NinjaTrader.Core;

#endregion

//This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators.OBVIVAN
{
    [CategoryOrder("Template", 1)]
	public partial class LordeVik : Indicator
	{
		#region Variables		
		/// <summary>
		/// tPhase1 and tPhase3 are the two ends of the phase window that contains DateTime.Now, and
		/// the dPhaseOA fields hold those ends and their midpoint as OLE Automation day numbers.
		/// </summary>
		DateTime tPhase1, tPhase3;
		double dPhaseOA1, dPhaseOA3, dPhaseOA2;
		/// <summary>
		/// Midpoint of the current phase 1 window, converted back from dPhaseOA2 and used for the
		/// purple mid-phase line.
		/// </summary>
		DateTime tPhase2;
		DateTime tTempTimeToDraw;
		/// <summary>
		/// nLineCount grows only when historical lines are kept, so otherwise every entry/exit line
		/// shares one "STPLN" tag and replaces the last; nMidLineCount gives each vertical mid-line
		/// its own tag.
		/// </summary>
		int nLineCount, nMidLineCount;
		/// <summary>
		/// bLoaded guards the one-time build in OnBarUpdate and is reset to false in Configure.
		/// </summary>
		bool bUpTrend, bLoaded;
		/// <summary>
		/// End points of the most recent entry/exit line; the crossing check redraws the line with
		/// these, and dY1Coord is the price level the close is compared against.
		/// </summary>
		DateTime tX1Coord, tX2Coord;
		double dY1Coord, dY2Coord;
		/// <summary>
		/// Which side of dY1Coord the close was last seen on, so the line is redrawn only when the
		/// side changes.
		/// </summary>
		bool bCrossedUp, bCrossedDown;
		/// <summary>
		/// True when the latest entry/exit line sits at a phase 3 low, false at a phase 1 high; it
		/// decides which side of the line counts as the wrong side.
		/// </summary>
		bool bIsUpTrend;
		int nLabelCount;
		/// <summary>
		/// Set once the first upcoming phase 1 or 3 label is drawn, so later upcoming entries get
		/// triangles but no time label.
		/// </summary>
		bool bTextPrinted;
		/// <summary>
		/// Countdown target: the first shifted phase 1 or 3 time after the current bar, latched by
		/// bTimeFound.
		/// </summary>
		DateTime tEndTime;
		bool bTimeFound;
		#endregion

        /// <summary>
        /// Drawing corner for the countdown text, mapped in Configure from the eTextPostion
        /// setting.
        /// </summary>
        TextPosition eTextPosition;

        /// <summary>
        /// When true, each entry/exit line gets a new tag, so older lines stay on the chart.
        /// </summary>
        bool bDisplayHistoricalLines;
       	bool bDisplayMidLine;
        /// <summary>
        /// Hours added to every entry TimeStamp before it is compared or drawn; a value of 2 turns
        /// a 10:00 stamp into 12:00.
        /// </summary>
        int nHoursDifference;
        /// <summary>
        /// Gates the DrawLines grid and the purple mid-phase line for the current phase 1 window.
        /// </summary>
        bool bDisplayTimePhase;

        protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"Enter the description for your new custom Indicator here.";
				Name										= "LordeVik";
				// With bar-close calculation IsFirstTickOfBar is true on every call, so the
				// crossing check in OnBarUpdate runs only once the indicator reaches realtime.
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= true;
				DisplayInDataBox							= true;
				DrawOnPricePanel							= true;
				PaintPriceMarkers							= true;
				ScaleJustification							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
                IsSuspendedWhileInactive                    = true;
                IsAutoScale = false;
                string licenseName = "ABC123SingleIndicator";
                string sVendorName = "ABC123Trader";
                string sEmail = "register@vendor.example";
                string sVendorLink = "https://vendor.example";
                VendorLicense(sVendorName, licenseName, sVendorLink, sEmail, null);
                // Default corner for the countdown; Configure translates it into eTextPosition.
                eTextPostion = eSwingScannerTextPosition1.TopRight;
			}
			else if (State == State.Configure)
			{
                Name = "";
                // Adds a one-day series as BarsInProgress 1; OnBarUpdate is also called for its
                // bars, which the one-time build skips through its BarsInProgress 0 test.
                AddDataSeries(BarsPeriodType.Day, 1);
                bLoaded = false;
                nLabelCount = 0;
                bTextPrinted = false;
                // The timer is started here and disposed in Terminated; each tick, about every
                // 1000 milliseconds, redraws the countdown.
                myTimer.Tick += new EventHandler(TimerEventProcessor);
                myTimer.Interval = (1000);
                myTimer.Start();

                // Translates the user enum into the TextPosition that Draw.TextFixed needs; if
                // none of the four values match, eTextPosition keeps its prior value.
                if (eSwingScannerTextPosition1.TopRight == eTextPostion)
                {
                    eTextPosition = TextPosition.TopRight;
                }
                else if (eSwingScannerTextPosition1.TopLeft == eTextPostion)
                {
                    eTextPosition = TextPosition.TopLeft;
                }
                else if (eSwingScannerTextPosition1.BottomRight == eTextPostion)
                {
                    eTextPosition = TextPosition.BottomRight;
                }
                else if (eSwingScannerTextPosition1.BottomLeft == eTextPostion)
                {
                    eTextPosition = TextPosition.BottomLeft;
                }
            }
            else if (State == State.Terminated)
            {
                // Releases the timer so its handler stops drawing once the indicator is removed.
                myTimer.Dispose();
            }
		}

        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // Remaining time until tEndTime, recomputed on each tick from the local clock; once
            // tEndTime has passed, the parts turn negative.
            TimeSpan timeSpanDifference = (tEndTime.Subtract(DateTime.Now));
            int hours = timeSpanDifference.Hours;
            int minutes = timeSpanDifference.Minutes;
            int seconds = timeSpanDifference.Seconds;
            // The text has no zero padding, so 1 day, 2 hours, 3 minutes and 4 seconds show as
            // 1:2:3:4; the fixed "Timer" tag makes each tick replace the previous text.
            if (bDisplayCountDown)
                NinjaTrader.NinjaScript.DrawingTools.Draw.TextFixed(this, "Timer", timeSpanDifference.Days.ToString()+":"+hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString(), eTextPosition, pCountDownColor, fPatternFont, Brushes.Transparent, Brushes.Transparent, 0);
        }

        protected override void OnBarUpdate()
        {
            // Runs once, on the second-to-last historical bar of the chart's own series (not the
            // added daily series), when the full chart range is known.
            // bLoaded stops later bars from rebuilding the lists and redrawing every marker.
            if (BarsInProgress == 0 && CurrentBar == Bars.Count - 2 && !bLoaded)
            {
                // Both lists are emptied before CreateList and readTradeFileList refill them, in
                // that order, so the loop below sees only the fresh entries.
                lMoonPhaseInfoRaw.Clear();
                CreateList();
                lMoonPhaseInfo.Clear();
                readTradeFileList();
                // Caps future markers at 50 entries; every upcoming entry counts toward it,
                // whatever its phase.
                int nMaxUpcoming = 50;
                int nUpcomingCount = 0;
                // Set before the loop, so this block does not run again on later bars until
                // Configure resets the flag.
                bLoaded = true;
                for (int n = 0; n < lMoonPhaseInfo.Count; n++)
                {
                    // The first entry in list order whose shifted time is after the current bar
                    // and whose phase is 1 or 3 becomes the countdown target.
                    if (!bTimeFound)
                    {
                        if (lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference) > Time[0])
                        {
                            if (lMoonPhaseInfo[n].MoonPhase == 1 || lMoonPhaseInfo[n].MoonPhase == 3)
                            {
                                tEndTime = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference);
                                bTimeFound = true;
                            }
                        }
                    }
                    // Entries inside the chart's range: Time[CurrentBar] is the oldest loaded bar
                    // and Time[0] the current one, so entries before the first bar match neither
                    // branch and are not drawn.
                    if (Time[CurrentBar] < lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference) && Time[0] > lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))
                    {
                        if (lMoonPhaseInfo[n].MoonPhase == 2 || lMoonPhaseInfo[n].MoonPhase == 4)
                        {
                            if (bDisplayMidLine)
                            {
                                Draw.VerticalLine(this, "Vert" + CurrentBar.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), Brushes.Tan);
                                if (n > 1)
                                {
                                    Draw.Line(this, "phase", false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), Bars.GetClose(CurrentBar - Bars.GetBar(lMoonPhaseInfo[n - 1].TimeStamp.AddHours(nHoursDifference))),
                                                                               lMoonPhaseInfo[n + 1].TimeStamp.AddHours(nHoursDifference), Bars.GetClose(CurrentBar - Bars.GetBar(lMoonPhaseInfo[n - 1].TimeStamp.AddHours(nHoursDifference))), Brushes.Tan, DashStyleHelper.Dot, 2);
                                }
                                nMidLineCount++;
                            }
                        }
                        // Phase 3 entry gets an up triangle below that bar's low; the barsAgo
                        // index is CurrentBar minus the looked-up bar, so with CurrentBar 500 and
                        // GetBar returning 480, Low[20] is used.
                        if (lMoonPhaseInfo[n].MoonPhase == 3)
                        {
                            Draw.TriangleUp(this, n.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                       Low[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))] - nTriangleOffset, pUpColor);

                            // nLabelCount gives each time label its own tag, so earlier labels are not
                            // overwritten.
                            Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                       Low[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))], -nOffset, pUpColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                            nLabelCount++;
                            // Shades from this entry to the entry two places later in the list.
                            if (bShowBackground)
                            {
                                Draw.RegionHighlightX(this, "bk" + n.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference), pUpColor, pUpColor, nOpacity);
                            }
                            // These Print calls write tracing values to the NinjaScript output
                            // window and do not affect the drawing.
                            Print("#$$$$$$$$$$$$$$$$");
                            Print(DateTime.Now);
                            Print(lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference));
                            Print(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference));
                            Print("Phase 3");
                            // Tests whether the wall clock lies between this entry and entry n+2,
                            // comparing OLE Automation day numbers; a window from 10.0 to 24.0
                            // gives a midpoint of 17.0. This branch only stores the next window's
                            // bounds and draws nothing.
                            if (DateTime.Now.ToOADate() > lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToOADate() && DateTime.Now.ToOADate() < lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference).ToOADate())
                            {
                                Print("in phase 3");
                                tPhase1 = lMoonPhaseInfo[n + 4].TimeStamp.AddHours(nHoursDifference);
                                tPhase3 = lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference);
                                dPhaseOA1 = tPhase1.ToOADate();
                                dPhaseOA3 = tPhase3.ToOADate();
                                dPhaseOA2 = (dPhaseOA1 + dPhaseOA3) / 2.0;
                            }
                           // The level sits at the phase 3 bar's low and extends one year to the
                           // right; its coordinates stay in the fields for the crossing check.
                           if (bShowEntryExitLine)
                            {
                                tX1Coord = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference);
                                dY1Coord = Low[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))];
                                tX2Coord = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).AddYears(1);
                                dY2Coord = Low[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))];
                                if (bDisplayHistoricalLines)
                                {
                                   nLineCount++;
                                }
                                Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pEntryExitLineColor, eEntryExitLineStyle, nEntryExitLineWidth, false);
                                // bIsUpTrend is set here only when the line is drawn.
                                bIsUpTrend = true;
                            }
                        }
                        // Phase 2 and 4 entries get a tan vertical line and, from the third list
                        // entry on, a dotted horizontal line from this entry to the next, drawn at
                        // the close of the previous entry's bar; the single "phase" tag keeps only
                        // the last one.
                        if (lMoonPhaseInfo[n].MoonPhase == 2 || lMoonPhaseInfo[n].MoonPhase == 4)
                        {
                            if (bDisplayMidLine)
                            {
                                // Vertical mid-lines are tagged by nMidLineCount, so each drawn mid-line
                                // keeps its own tag.
                                Draw.VerticalLine(this, "Vert" + nMidLineCount.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), Brushes.Tan);
                                if (n > 1)
                                {
                                    Draw.Line(this, "phase", false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), Bars.GetClose(CurrentBar - Bars.GetBar(lMoonPhaseInfo[n - 1].TimeStamp.AddHours(nHoursDifference))),
                                                                               lMoonPhaseInfo[n + 1].TimeStamp.AddHours(nHoursDifference), Bars.GetClose(CurrentBar - Bars.GetBar(lMoonPhaseInfo[n - 1].TimeStamp.AddHours(nHoursDifference))), Brushes.Tan, DashStyleHelper.Dot, 2);
                                }
                                nMidLineCount++;
                            }
                        }
                        // Phase 1 mirrors phase 3, with a down triangle and a label above that
                        // bar's high.
                        if (lMoonPhaseInfo[n].MoonPhase == 1)
                        {
                            Draw.TriangleDown(this, n.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                        High[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))] + nTriangleOffset, pDownColor);

                            Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                        High[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))], nOffset, pDownColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                            nLabelCount++;
                            if (bShowBackground)
                            {
                                Draw.RegionHighlightX(this, "bk" + n.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference), pDownColor, pDownColor, nOpacity);
                            }
                            // bIsUpTrend is cleared here whether or not an entry/exit line is
                            // drawn.
                            bIsUpTrend = false;
                            if (bShowEntryExitLine)
                            {
                               tX1Coord = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference);
                                dY1Coord = High[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))];
                                tX2Coord = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).AddYears(1);
                                dY2Coord = High[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))];
                                if (bDisplayHistoricalLines)
                                {
                                    nLineCount++;                                    
                                }
                                Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pEntryExitLineColor, eEntryExitLineStyle, nEntryExitLineWidth, false);
                                bIsUpTrend = false;
                            }
                            Print("#$$$$$$$$$$$$$$$$");
                            Print(DateTime.Now);
                            Print(lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference));
                            Print(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference));
                            Print("Phase 1 part 1");
                            // The window runs from this entry to entry n+2; tPhase1 is its later
                            // end and tPhase3 its earlier end, the order DrawLines needs to step
                            // across the whole span.
                            if (DateTime.Now.ToOADate() > lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToOADate() && DateTime.Now.ToOADate() < lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference).ToOADate())
                            {
                                Print("in phase 1");
                                tPhase1 = lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference);
                                tPhase3 = lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference);
                                dPhaseOA1 = tPhase1.ToOADate();
                                dPhaseOA3 = tPhase3.ToOADate();
                                dPhaseOA2 = (dPhaseOA1 + dPhaseOA3) / 2.0;
                                // Converts the averaged day number back to a DateTime for the
                                // purple line.
                                tPhase2 = DateTime.FromOADate(dPhaseOA2);
                                if (bDisplayTimePhase)
                                {
                                    // nPowerNumber sets how finely DrawLines divides each half of
                                    // the window.
                                    DrawLines(dPhaseOA1, dPhaseOA2, dPhaseOA3, nPowerNumber);
                                    Draw.VerticalLine(this, "MiDPhaseline", tPhase2, Brushes.Purple);
                                }
                            }
                        }
                    }
                    else if (Time[0] < lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference) && nMaxUpcoming > nUpcomingCount)
                    {
                        if (lMoonPhaseInfo[n].MoonPhase == 3)
                        {
                            Draw.TriangleUp(this, n.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), Low[0] - nTriangleOffset, pUpColor);
                            if (!bTextPrinted)
                            {
                                // If the bar index looked up for the future time lies past
                                // CurrentBar, the label is anchored to the current bar's low;
                                // otherwise it uses the looked-up bar's low.
                                if (Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference)) > CurrentBar)
                                {
                                    Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                                   Low[0], -nOffset, pUpColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                                    bTextPrinted = true;
                                }
                                else
                                {
                                    Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                       Low[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))], -nOffset, pUpColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                                    bTextPrinted = true;
                                }
                            }

                            // nUpcomingCount == 0 restricts the future shading to the first upcoming
                            // phase.
                            if (bShowBackground && nUpcomingCount == 0)
                            {
                                // nUpcomingCount counts every phase, so when the first upcoming
                                // entry is phase 2 or 4, no future shading is drawn.
                                Draw.RegionHighlightX(this, "bk" + n.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference), pUpColor, pUpColor, nOpacity);
                            }
                            // Same wall-clock window test as the historical phase 3 branch,
                            // storing the next window's bounds without drawing.
                            if (DateTime.Now.ToOADate() > lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToOADate() && DateTime.Now.ToOADate() < lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference).ToOADate())
                            {
                                Print("in phase 3");
                                tPhase1 = lMoonPhaseInfo[n + 4].TimeStamp.AddHours(nHoursDifference);
                                tPhase3 = lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference);
                                dPhaseOA1 = tPhase1.ToOADate();
                                dPhaseOA3 = tPhase3.ToOADate();
                                dPhaseOA2 = (dPhaseOA1 + dPhaseOA3) / 2.0;
                            }
                            Print("PHase 3 part 2");
                            Print("#$$$$$$$$$$$$$$$$");
                            Print(DateTime.Now);
                            Print(lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference));
                            Print(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference));
                        }
                        if (lMoonPhaseInfo[n].MoonPhase == 1)
                        {
                            // The down triangle and its label use the current bar's high, since
                            // the entry has no bar of its own yet.
                            Draw.TriangleDown(this, n.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), High[0] + nTriangleOffset, pDownColor);
                            if (!bTextPrinted)
                            {
                                if (Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference)) > CurrentBar)
                                {
                                    Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                                High[0], nOffset, pDownColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                                    bTextPrinted = true;
                                }
                                else
                                {
                                    Draw.Text(this, "timeis" + nLabelCount.ToString(), false, lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference).ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference),
                                        High[CurrentBar - Bars.GetBar(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference))], nOffset, pDownColor, fPatternFont, System.Windows.TextAlignment.Center, Brushes.Transparent, Brushes.Transparent, 0);
                                    bTextPrinted = true;
                                }
                            }
                            if (bShowBackground && nUpcomingCount == 0)
                            {
                                Draw.RegionHighlightX(this, "bk" + n.ToString(), lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference), lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference), pDownColor, pDownColor, nOpacity);
                            }
                            Print("Phase 1");
                            Print("#$$$$$$$$$$$$$$$$");
                            Print(DateTime.Now);
                            Print(lMoonPhaseInfo[n + 2].TimeStamp.AddHours(nHoursDifference));
                            Print(lMoonPhaseInfo[n].TimeStamp.AddHours(nHoursDifference));
                        }
                        // Counted after each upcoming entry, whatever its phase, toward the cap of
                        // 50.
                        nUpcomingCount++;
                    }
                }
            }
            // The crossing check runs on ticks after the first tick of a bar, or, calculated on bar
            // close, on each realtime bar close. Each branch redraws the current "STPLN" line with
            // the same tag, so only its colour changes.
            if (!IsFirstTickOfBar || (Calculate == Calculate.OnBarClose && State == State.Realtime))
            {
                // This block is not limited to BarsInProgress 0, so on daily-series updates
                // Close[0] is the daily close.
                if (bShowEntryExitLine)
                {
                    // An up-trend line sits at a low: a close below it restores
                    // pEntryExitLineColor, and a close above paints pWrongSideOfTrade. A close
                    // exactly at dY1Coord matches no branch and leaves the colour as it is.
                    if (bIsUpTrend && Close[0] < dY1Coord && !bCrossedDown)
                    {//cross down
                        Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pEntryExitLineColor, eEntryExitLineStyle, nEntryExitLineWidth, false);
                        bCrossedDown = true;
                        bCrossedUp = false;
                    }
                    else if (bIsUpTrend && Close[0] > dY1Coord && !bCrossedUp)
                    {//cross up
                        bCrossedUp = true;
                        bCrossedDown = false;
                        Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pWrongSideOfTrade, eEntryExitLineStyle, nEntryExitLineWidth, false);
                    }
                    else if (!bIsUpTrend && Close[0] > dY1Coord && !bCrossedUp)
                    {
                        // A down-trend line sits at a high, so the sides swap and a close above it
                        // is the wrong side.
                        Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pWrongSideOfTrade, eEntryExitLineStyle, nEntryExitLineWidth, false);
                        bCrossedDown = false;
                        bCrossedUp = true;
                    }
                    else if (!bIsUpTrend && Close[0] < dY1Coord && !bCrossedDown)
                    {
                        bCrossedUp = false;
                        bCrossedDown = true;
                        Draw.Line(this, "STPLN" + nLineCount.ToString(), false, tX1Coord, dY1Coord, tX2Coord, dY2Coord, pEntryExitLineColor, eEntryExitLineStyle, nEntryExitLineWidth, false);
                    }
                }
            }
        }
        /// <summary>
        /// Draws evenly spaced vertical lines from dOA3 toward dOA1. The step is the distance from
        /// the earlier end to the midpoint dOA2, divided by 3 to the power nDivisions. For a window
        /// from 10.0 to 24.0 with nDivisions 2, the step is 7/9 day, and about 18 or 19 lines are
        /// drawn, depending on rounding.
        /// </summary>
        private void DrawLines(double dOA1, double dOA2, double dOA3, int nDivisions)
        {
            // Math.Pow returns a double that is cast to int; nDivisions 0 gives 1, so there is one
            // step per half window.
            int nPower = (int)Math.Pow(3.0, nDivisions);
            double dDivision = 0.0;
            // Measures the half window from whichever end is earlier, so the step is positive
            // whenever dOA2 lies between the two ends.
            if (dOA3 > dOA1)
            {
                dDivision = (dOA2 - dOA1) / nPower;
            }
            else
            {
                dDivision = (dOA2 - dOA3) / nPower;
            }
            // Starts at dOA3 and adds one step before each draw, so no line sits on dOA3 itself.
            double dTempTime = dOA3;
            for (int n = 0; n < 9999; n++)
            {
                dTempTime += dDivision;
                // Each step gets its own "fline4" tag, so all lines of one run stay on the chart
                // together.
                Draw.VerticalLine(this, "fline4" + n.ToString(), DateTime.FromOADate(dTempTime), pLineColor);
                // Setting n to 10000 ends the loop after the line that passes dOA1 has been drawn.
                // When dOA1 is the earlier end, the first step already passes dOA3, so only one
                // line is drawn.
                if (dTempTime > dOA1 && dOA1 > dOA3)
                {
                    n = 10000;
                }
                if (dTempTime > dOA3 && dOA1 < dOA3)
                {
                    n = 10000;
                }
            }
        }
	}
}
