using System;

namespace Pelneto.Core {
	public static class LegionDetector {
		/// <summary>
		/// Blank or unknown names give unknown. Parsing is case-sensitive, so "Cytavia" does not match
		/// cytavia.
		/// </summary>
		public static Legion Parse( string legion ) {
			if ( string.IsNullOrWhiteSpace( legion ) )
				return Legion.unknown;
			if ( !Enum.TryParse( legion, out Legion legionCode ) )
				return Legion.unknown;
			return legionCode;
		}
	}
}
