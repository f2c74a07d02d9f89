// The start: does the platform's part for one chart. It reads the bars (and a saved template, if one is
// given), creates LordeVik and loads it on the chart host, which runs it for five seconds and lists what
// it draws. The licence stand-in always refuses, so the load prints the refusal and the program ends.
using System;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript.Indicators.OBVIVAN;

static class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Example BARS.csv [TEMPLATE.xml]");
			return 2;
		}
		new ChartHost(args[0]).Run(new LordeVik(), args.Length > 1 ? args[1] : null, 5);
		return 0;
	}
}
