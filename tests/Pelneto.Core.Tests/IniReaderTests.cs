/*
 * A <<<END block keeps its blank line, and its lines are joined with CRLF even though the input
 * uses LF.
 */
using System.IO;
using Pelneto.Ini;
using Xunit;

namespace Pelneto.Core.Tests
{
  public class IniReaderTests
  {
    [Fact]
    public void BlankLinesStayInAMultiLineValue()
    {
      var reader = new IniReader();
      reader.Read(new StringReader("[s]\nk<<<END\na\n\nb\nEND\n"));
      Assert.Equal("a\r\n\r\nb", reader.GetValue("s", "k"));
    }
  }
}
