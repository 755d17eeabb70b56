/*
 * Checks that a storno entry giving only an expiry interval, with no enabling switch, leaves
 * storno disabled for its message type.
 */
using CezihClient.Config;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using Pelneto.Log;
using Xunit;

namespace CalraVex.Tests
{
  public class ConfigAdapterTests
  {
    [Fact]
    public void AStornoEntryWithoutItsSwitchDisablesStornoForItsType()
    {
      var storno = new ConfigAdapter(new EntIkConventions(), new NullLogger()).MakeStornoConfig("[{\"message_type\":21,\"expiry_interval\":\"1d\"}]");
      Assert.True(storno.IsStornoDisabled(CezihMessage.IzvjesceOPosjetuLijecnikuOpceMedicine));
    }
  }
}
