using System;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.Util;

namespace Pelneto.Core {
	public static class DirectoryEntryHelper 	{

		/// <summary>
		/// ekstrakt datetime iz izvornog imena fajla, 
		/// bas_verbose_getCezihcardLog_LOGIN_20230124 =>/2023/01/24 18:43:50 ili 
		/// retvrtak5_sedam_Iconlogo_20230106131015 => 2023/01/06 13:10:15
		/// od tud brišemo na osnovu retencije - .log =>dan, .5z =>tj (2310102.5z) ...
		/// </summary>
		/// <param name="fullPath"></param>
		/// <param name="delimiter"></param>
		/// <returns></returns>
		public static Result<DateTime> GetDateTimeBeforeExtension( string fullPath, string delimiter = "_" ) {
			// The text after the last delimiter is read as the date. "log_20230124.log" gives
			// 2023-01-24.
			var basename = Path.GetFileNameWithoutExtension( Path.GetFileName( fullPath ) );
			int pos = basename.LastIndexOf( delimiter );
			string dt = basename.Substring( pos + 1 );
			// pos < 1 rejects both a missing delimiter (-1) and a name starting with it (0).
			if ( pos < 1 )
				return Result.Fail<DateTime>( $"Basename nema datetime {fullPath}" );
			if ( dt.Length < 4 ) // yyyy
				return Result.Fail<DateTime>( $"Basename nema datetime {fullPath}" );
			// A year only, or a year and month, is padded with the first month and first day.
			// "2023" becomes "20230101" and "202301" becomes "20230101".
			if ( dt.Length == 4 )
				dt += "0101"; // 4+4=8
			if ( dt.Length == 6 )
				dt += "01"; // 6+2=8
			// MinValue means the parse failed.
			var iso = DateTimeHelper.IsoStringToDateTime( dt, true ); // sada je 8
			if ( iso == DateTime.MinValue )
				return Result.Fail<DateTime>( $"Basename format (datetime) nije ok {fullPath}" );
			return Result.Ok( iso );
		}

		/// <summary>datetime je na početku. Skine se je kao ekstenzija. Koristimo za otpuhati foldere, i fajlove koji nisu logovi.
		/// Koristimo za otpuhati foldere, i fajlove koji nisu logovi.</summary>
		/// <param name="fullPath"></param>
		/// <returns>yyyyMMdd</returns>
		public static Result<DateTime> GetDateTimeStartWith( string fullPath ) {
			var fileName = Path.GetFileName( fullPath );
			var dt = fileName.Length < 8 ? fileName : fileName.Substring( 0, 8 ); // - prvih 8
			if ( dt.Length < 8 )
				return Result.Fail<DateTime>( $"Basename ne starta s datetime {fullPath}" );
			var iso = DateTimeHelper.IsoStringToDateTime( dt, true ); // => "yyyyMMdd"
			if ( iso == DateTime.MinValue )
				return Result.Fail<DateTime>( $"Basename format (datetime) nije ok {fullPath}" );
			return Result.Ok( iso );
		}
	}
}
