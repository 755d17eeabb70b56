/*
 * A StringWriter over a caller-supplied StringBuilder that reports UTF-8 without a byte order mark
 * as its Encoding and formats with the invariant culture.
 */
using System.IO;
using System.Text;

namespace Pelneto.Core {
	public class UTF8StringWriter : StringWriter {
		public UTF8StringWriter( StringBuilder sb ) : base( sb, System.Globalization.CultureInfo.InvariantCulture ) { }
		public override Encoding Encoding { get { return new UTF8Encoding( false ); } }
	}
}
