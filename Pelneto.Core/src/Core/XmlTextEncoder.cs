using System.IO;
using System.Text;
using System.Text.RegularExpressions;


namespace Pelneto.Core
{
  /// <summary>
  /// Reads XML text from another reader and mends what would stop an XmlReader: an '&amp;' that
  /// starts no entity reference becomes "&amp;amp;", and with filterIllegalChars the characters
  /// XML 1.0 does not allow are dropped. With escapeAllAmpersands every '&amp;' is escaped.
  /// </summary>
  public class XmlTextEncoder : TextReader
  {
    private static readonly Regex s_entity = new Regex(@"\G&(?:[A-Za-z_][\w.\-]*|#[0-9]+|#x[0-9A-Fa-f]+);");
    private readonly StringReader _encoded;

    public XmlTextEncoder(TextReader source, bool filterIllegalChars, bool escapeAllAmpersands)
    {
      string text = source.ReadToEnd();
      var sb = new StringBuilder(text.Length);
      for (int i = 0; i < text.Length; i++) {
        char c = text[i];
        if (c == '&' && (escapeAllAmpersands || !s_entity.IsMatch(text, i))) {
          sb.Append("&amp;");
        }
        else if (filterIllegalChars && !IsLegalXmlChar(text, i)) {
          continue;
        }
        else {
          sb.Append(c);
        }
      }
      _encoded = new StringReader(sb.ToString());
    }

    private static bool IsLegalXmlChar(string text, int i)
    {
      char c = text[i];
      if (char.IsSurrogate(c)) {
        return char.IsHighSurrogate(c) ? i + 1 < text.Length && char.IsLowSurrogate(text[i + 1]) : i > 0 && char.IsHighSurrogate(text[i - 1]);
      }
      return c == 0x9 || c == 0xA || c == 0xD || (c >= 0x20 && c <= 0xFFFD);
    }

    public override int Peek() => _encoded.Peek();

    public override int Read() => _encoded.Read();

    public override int Read(char[] buffer, int index, int count) => _encoded.Read(buffer, index, count);

    public override string ReadToEnd() => _encoded.ReadToEnd();

    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        _encoded.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
