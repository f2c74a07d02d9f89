// Stand-in for the vendor licence server that VendorLicense asks. It cannot be had here, and it always
// refuses: no key, setting or date makes it grant a licence.
using System;

namespace NinjaTrader.NinjaScript
{
	public static class LicenseServer
	{
		public static bool IsLicensed(string sVendor, string sProduct)
		{
			return false;
		}
	}

	public class LicenseRefusedException : Exception
	{
		public LicenseRefusedException(string sMessage) : base(sMessage)
		{
		}
	}
}
