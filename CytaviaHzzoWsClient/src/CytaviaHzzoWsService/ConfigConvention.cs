/*
 * Central constants for the HZZO web services: production, test and alternate base URLs, a REST
 * path suffix for each mode, the mode names those suffixes pair with, the default mode and
 * timeout, and a SOAP client-fault marker.
 */
namespace CytaviaHzzoWsService
{
	public static class ConfigConvention
	{
		public const string ProdukcijaHzzoOsigInfoServiceUrl = "https://ws.cezih.hr:6443/osiginfo-3";

		public const string TestHzzoOsigInfoServiceUrl = "https://certws.cezih.hr:40443/osiginfo-3";

		public const string SkzzHzzoOsigInfoServiceUrl = "https://servis.cezih.hr/osiginfo-3";

		public const string InfoOthersServiceUrl = "https://servis.hzzo.hr/InfoOthers/InfoOthers.svc";

		public const string TestInfoOthersServiceUrl = "https://servistest.hzzo.hr/InfoOthers/InfoOthers.svc";

		public const string WsDrModeUrlExt = "rest/osigInfoForDoctor";

		public const string WsSkzzModeUrlExt = "rest/osigInfoForSKZZ";

		public const string WsPharmacyModeUrlExt = "rest/osigInfoForPharmacy";

		public const string WsBisModeUrlExt = "rest/osigInfoForBIS";

		/// <summary>
		/// WebServicesConfiguration compares against these mode names case-sensitively, and any
		/// other value falls back to WsDrMode.
		/// </summary>
		public const string WsDrMode = "dr";

		public const string WsSkzzMode = "skzz";

		public const string WsBisMode = "bis";

		public const string WsPharmacyMode = "pharmacy";

		public const int HzzoTimeout = 10000;

		public const string DefaultHzzoWsMode = "skzz";

		public const string ExpectedInHzzoWsAnswer = "<faultcode>env:Client</faultcode>";
	}
}
