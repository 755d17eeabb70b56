using CytaviaHzzoWsService;
using CytaviaHzzoWsService.StartUp;
using Pelneto.Core;
using Xunit;

namespace CytaviaHzzoWsClient.Tests
{
  public class EnvironmentTests
  {
    // -e c (no -u/-o) gives the certification services; -e p the production ones.
    [Fact]
    public void EnvironmentOptionPicksTheServiceUrls()
    {
      var c = new WebServicesConfiguration(ConfigurationParser.GetRuntimeEnvironment("c"), "bis");
      Assert.Equal(ConfigConvention.TestHzzoOsigInfoServiceUrl, c.HzzoOsigInfoServiceUrl);
      Assert.Equal(ConfigConvention.TestInfoOthersServiceUrl, c.InfoOthersServiceUrl);
      Assert.Equal(ConfigConvention.TestHzzoOsigInfoServiceUrl + "/rest/osigInfoForBIS", c.WebServiceUrl);
      var p = new WebServicesConfiguration(ConfigurationParser.GetRuntimeEnvironment("p"), "bis");
      Assert.Equal(ConfigConvention.ProdukcijaHzzoOsigInfoServiceUrl, p.HzzoOsigInfoServiceUrl);
      Assert.Equal(ConfigConvention.InfoOthersServiceUrl, p.InfoOthersServiceUrl);
    }
  }
}
