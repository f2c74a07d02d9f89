// Stand-in for the platform's bars: the loaded bars of the chart, with the look-ups the indicator calls.
using System;
using System.Collections.Generic;

namespace NinjaTrader.Data
{
	public enum BarsPeriodType
	{
		Day
	}

	public class Bars
	{
		internal readonly List<DateTime> Times = new List<DateTime>();
		internal readonly List<double> Highs = new List<double>();
		internal readonly List<double> Lows = new List<double>();
		internal readonly List<double> Closes = new List<double>();
		internal int CurrentBar;

		public int Count
		{
			get { return Times.Count; }
		}

		/// <summary>
		/// These bars a day a bar, each stamped with the time of its day's last bar.
		/// </summary>
		internal Bars Daily()
		{
			Bars pDaily = new Bars();
			for (int n = 0; n < Count; n++)
			{
				int nDay = pDaily.Count - 1;
				if (nDay >= 0 && pDaily.Times[nDay].Date == Times[n].Date)
				{
					pDaily.Times[nDay] = Times[n];
					pDaily.Highs[nDay] = Math.Max(pDaily.Highs[nDay], Highs[n]);
					pDaily.Lows[nDay] = Math.Min(pDaily.Lows[nDay], Lows[n]);
					pDaily.Closes[nDay] = Closes[n];
				}
				else
				{
					pDaily.Times.Add(Times[n]);
					pDaily.Highs.Add(Highs[n]);
					pDaily.Lows.Add(Lows[n]);
					pDaily.Closes.Add(Closes[n]);
				}
			}
			return pDaily;
		}

		/// <summary>
		/// The index of the first bar at or after the time; the last bar's for a later time.
		/// </summary>
		public int GetBar(DateTime tTime)
		{
			int nBar = Times.FindIndex(t => t >= tTime);
			return nBar < 0 ? Count - 1 : nBar;
		}

		/// <summary>
		/// The close of the bar that many bars before the current one.
		/// </summary>
		public double GetClose(int nBarsAgo)
		{
			return Closes[CurrentBar - nBarsAgo];
		}
	}
}
