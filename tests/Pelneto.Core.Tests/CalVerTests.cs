/*
 * Checks that CalVer orders prerelease timestamps and that the three-part constructor equals
 * parsing the dotted string.
 */
using Xunit;

namespace Pelneto.Core.Tests
{
  public class CalVerTests
  {
    [Fact]
    public void PrereleaseTimestampsCompareAndThePartsEqualTheirString()
    {
      Assert.True(new CalVer("25.02.01-20250201123456") > new CalVer("25.02.01-20250101123456"));
      Assert.Equal(new CalVer("1.2.3"), new CalVer("1", "2", "3"));
    }
  }
}
