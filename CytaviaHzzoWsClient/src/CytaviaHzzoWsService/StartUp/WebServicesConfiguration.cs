/*
 * Resolves one client's service endpoints in the constructor from the environment, the mode and
 * optional URL overrides. An explicit URL wins; otherwise Production and Development pick fixed
 * addresses from ConfigConvention. The mode then selects a REST path suffix, which is appended to
 * the OsigInfo base URL to give WebServiceUrl.
 */
using Pelneto.Core;
using System;

namespace CytaviaHzzoWsService.StartUp
{
	public class WebServicesConfiguration : IWebServicesConfiguration
	{
		public WebServicesConfiguration(RuntimeEnvironment environment, string webServiceMode, string url = "", string infoOthersWsUrl = "")
		{
			if (!string.IsNullOrWhiteSpace(url))
			{
				HzzoOsigInfoServiceUrl = url;
			}
			else
			{
				// Only Production and Development are handled; any other environment leaves the
				// URL unset unless an override was given.
				switch (environment)
				{
					case RuntimeEnvironment.Production:
						HzzoOsigInfoServiceUrl = ConfigConvention.ProdukcijaHzzoOsigInfoServiceUrl;
						break;
					case RuntimeEnvironment.Development:
						HzzoOsigInfoServiceUrl = ConfigConvention.TestHzzoOsigInfoServiceUrl;
						break;
				}
			}

			if (!string.IsNullOrWhiteSpace(infoOthersWsUrl))
			{
				InfoOthersServiceUrl = infoOthersWsUrl;
			}
			else
			{
				switch (environment)
				{
					case RuntimeEnvironment.Production:
						InfoOthersServiceUrl = ConfigConvention.InfoOthersServiceUrl;
						break;
					case RuntimeEnvironment.Development:
						InfoOthersServiceUrl = ConfigConvention.TestInfoOthersServiceUrl;
						break;
				}
			}

			WebServiceMode = webServiceMode;
			string webServiceExtension;
			// Matching is exact and case-sensitive, so an unknown mode such as "DR" is stored as
			// "dr" and gets the doctor suffix.
			switch (webServiceMode)
			{
				case ConfigConvention.WsDrMode:
					webServiceExtension = ConfigConvention.WsDrModeUrlExt;
					break;
				case ConfigConvention.WsSkzzMode:
					webServiceExtension = ConfigConvention.WsSkzzModeUrlExt;
					break;
				case ConfigConvention.WsBisMode:
					webServiceExtension = ConfigConvention.WsBisModeUrlExt;
					break;
				case ConfigConvention.WsPharmacyMode:
					webServiceExtension = ConfigConvention.WsPharmacyModeUrlExt;
					break;
				default:
					WebServiceMode = ConfigConvention.WsDrMode;
					webServiceExtension = ConfigConvention.WsDrModeUrlExt;
					break;
			}

			// Joins with exactly one slash: a base ending in "x/" and a base ending in "x" both
			// give "x/rest/osigInfoForSKZZ" in skzz mode.
			WebServiceUrl = HzzoOsigInfoServiceUrl.EndsWith("/", StringComparison.Ordinal) ? HzzoOsigInfoServiceUrl + webServiceExtension : HzzoOsigInfoServiceUrl + "/" + webServiceExtension;
			HzzoWsTimeout = ConfigConvention.HzzoTimeout;
		}

		public string HzzoOsigInfoServiceUrl { get; }

		public string InfoOthersServiceUrl { get; }

		public int HzzoWsTimeout { get; }
		public string WebServiceUrl { get; }
		public string WebServiceMode { get; }
	}
}
