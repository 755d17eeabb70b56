using System.Threading;
using Pelneto.CezihSupport;
using Pelneto.Log;
using Xunit;

namespace Pelneto.CezihCard.Tests
{
    /// <summary>
    /// The native card libraries (cezihCard.dll, akdSHCardDLL.dll) are not on this machine: the
    /// card layer must report "no card" through its own error path.
    /// </summary>
    public class NoCardLibraryTests
    {
        [Fact]
        public void Provider_probe_without_native_library_finds_no_card()
        {
            var provider = new AdvancedSecurityProvider(SmartCardType.None, new NullLogger(), CancellationToken.None);

            Assert.Null(provider.ProbeInsertedCard());
            Assert.Equal(SmartCardType.None, provider.ProbeSmartCardType());
            Assert.Equal(SmartCardType.None, provider.SmartCardType);
        }
    }
}
