using System;
using System.Collections.Generic;

namespace Pelneto.Core {
	public static class DictHelper {

		/// <summary>Vraća stringify (serijalizaciju) Dictionary objekta koji mapira string->string.</summary>
		/// <param name="d">Dictionary koji kodiramo</param>
		/// <param name="kvSeparator">Separator koji se koristi za ključ/vrijednost">Kod parsanja mora korisitit isti"</param>
		/// <param name="itemSeparator">Separator koji se koristi za iteme"Kod parsanja mora korisitit isti"</param>
		/// <param name="valueStart">String koji dodajemo na početak vrijednosti</param>
		/// <param name="valueStop">String koji dodajemo na do kraja vrijednosti</param>
		/// <returns></returns>
		public static string Dict2str( this Dictionary<string, string> d, string kvSeparator = "=", string itemSeparator = "\n"
			, string valueStart = "", string valueStop = "" ) {
			if ( d == null )
				return string.Empty;
			if ( d.Count == 0 )
				return string.Empty;
			List<string> items = new List<string>( d.Count );
			foreach ( string key in d.Keys ) {
				items.Add( key + kvSeparator + valueStart + d[ key ] + valueStop );
			}
			return string.Join( itemSeparator, items );
		}

		/// <summary>Usporeduje Dictionary koji mapira string->string. Ništa efikasno ali obrađuje 3rd party dict (TCaD classes questList...)</summary>
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <returns></returns>
		public static bool AreDictsEqual( Dictionary<string, string> d1, Dictionary<string, string> d2 ) {
			if ( d1 == null || d2 == null )
				return false;
			if ( d1.Count != d2.Count )
				return false;
			foreach ( var key in d1.Keys ) {
				if ( !d2.TryGetValue( key, out string val2 ) )
					return false;
				string val1 = d1[ key ];
				if ( !string.Equals( val1, val2, StringComparison.Ordinal ) )
					return false;
			}
			return true;
		}
	}
}
