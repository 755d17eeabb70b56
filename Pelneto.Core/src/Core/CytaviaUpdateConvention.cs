/*
 * Maps each update packet to its program name, one-letter update mode and service, so callers can
 * move between an executable's name and how it is updated. Program names are the enum member names
 * themselves: GetProgramNameFromPacket uses ToString and GetPacketFromProgramName parses them
 * back, and the string constants below repeat those names. The mode, type and side-by-side lookups
 * all read CytaviaUpdateDefinition, while UpdatePacketToServiceMap holds the same twenty keys.
 * Both dictionaries are public mutable statics, so any caller's change is seen by all.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Core {
	public static class CytaviaUpdateConvention {
		/// <summary>
		/// Each ProgramName value is spelled exactly like a CytaviaUpdatePacket member, which is
		/// what lets GetPacketFromProgramName resolve it; changing one string without the matching
		/// enum member makes that name parse to None.
		/// </summary>
		public const string LoaderProgramName = "CytaviaLoader";
		public const string UpdaterProgramName = "JalroNex";
		public const string ManagerProgramName = "SyreLia";
		public const string HzzoWsProgramName = "CytaviaHzzoWsClient";
		public const string CezihWsProgramName = "TaldaRio";
		public const string CezihClientProgramName = "CalraVex";
		public const string PrintProgramName = "CytaviaPrint";
		public const string SignerProgramName = "SolteVex";
		public const string JanitorProgramName = "VallaNia";
		public const string CezihCardProgramName = "FenmeNexCard";
		public const string ElmeNexProgramName = "ElmeNex";
		public const string CezdlihProgramName = "SolriVik";
		public const string JaldenoProgramName = "TelriVia";
		public const string AlmProgramName = "CytaviaAlmClient";

		// bez aplicira:
		public const string EmuNetProgramName = "EmuNet";
		/// <summary>
		/// These lower-case names match the enum members ePor and ieKartona only with this exact
		/// casing, because the parse below is case-sensitive, so "EPor" would give None.
		/// </summary>
		public const string EPorProgramName = "ePor";
		public const string IeKartonaProgramName = "ieKartona";
		public const string ActiveXRegProgramName = "CytaviaActiveXReg";
		public const string ConfigProgramName = "Config";
		/// <summary>
		/// Unlike its neighbours this constant has no ProgramName suffix, but its value still
		/// matches the AwOrdData enum member.
		/// </summary>
		public const string AwOrdData = "AwOrdData";

		/// <summary>
		/// The short names are separate identifiers that no method here reads or derives, and they
		/// do not follow the program names, for example TelriVia has the short name "najsclient".
		/// </summary>
		public const string LoaderShortName = "loader";
		public const string UpdaterShortName = "updater";
		public const string ManagerShortName = "manager";
		public const string HzzoWsShortName = "hzzowsclient";
		public const string CezihWsShortName = "cezihwsclient";
		public const string CezihClientShortName = "cezihclient";
		public const string PrintShortName = "print";
		public const string SignerShortName = "signer";
		public const string JanitorShortName = "janitor";
		public const string CezihCardShortName = "cezihcard";
		/// <summary>
		/// ElmeNex has the short name "config", which differs only in case from ConfigProgramName
		/// "Config".
		/// </summary>
		public const string ElmeNexShortName = "config";
		public const string CezdlihShortName = "cezdlihclient";
		public const string JaldenoShortName = "najsclient";
		public const string AlmShortName = "almclient";

		/// <summary>
		/// UpdateModeFromType produces these one-letter codes, so CytaviaLoader gives "i" and every
		/// other packet gives "s".
		/// </summary>
		public const string CytaviaUpdateTypeInPlace = "i";
		public const string CytaviaUpdateTypeSideBySide = "s";

		/// <summary>
		/// Every type other than InPlace, including None, maps to "s".
		/// </summary>
		public static string UpdateModeFromType( CytaviaUpdateType updateType ) => updateType == CytaviaUpdateType.InPlace ? CytaviaUpdateTypeInPlace : CytaviaUpdateTypeSideBySide;
		/// <summary>
		/// Packets missing from CytaviaUpdateDefinition return None.
		/// </summary>
		public static CytaviaUpdateType GetUpdateTypeFromPacket( CytaviaUpdatePacket packet ) {
			// CytaviaUpdatePacket.None has no entry in the dictionary, so it falls into this
			// branch as well.
			if ( !CytaviaUpdateDefinition.TryGetValue( packet, out CytaviaUpdateType res ) ) {
				return CytaviaUpdateType.None;
			}

			return res;
		}

		/// <summary>
		/// The program name is the enum member name, so renaming a member changes the name it
		/// produces.
		/// </summary>
		public static string GetProgramNameFromPacket( CytaviaUpdatePacket packet ) {
			// Returning an empty string instead of "None" still round-trips: parsing "" fails and
			// GetPacketFromProgramName gives back None.
			if ( packet == CytaviaUpdatePacket.None ) {
				return string.Empty;
			}

			// A value cast from a number with no enum member comes out as digits, e.g. 999 gives
			// "999".
			return packet.ToString();
		}
		/// <summary>
		/// Enum.TryParse here is case-sensitive and also accepts numeric strings such as "3".
		/// Unknown names give None.
		/// </summary>
		public static CytaviaUpdatePacket GetPacketFromProgramName( string programName ) {
			// A null name fails to parse and gives None. A number with no member, such as "999",
			// parses to that value instead of None and then has no entry in either dictionary.
			if ( Enum.TryParse( programName, out CytaviaUpdatePacket res ) ) {
				return res;
			}

			return CytaviaUpdatePacket.None;
		}

		/// <summary>
		/// Works as an extension on a string: "CytaviaPrint" gives true, "CytaviaLoader" gives
		/// false because it is InPlace, and "None" parses but has no dictionary entry, so it gives
		/// false.
		/// </summary>
		public static bool IsSideBySidePacketFromProgramName( this string programName )
			=> ( Enum.TryParse( programName, out CytaviaUpdatePacket res ) ) && CytaviaUpdateDefinition.TryGetValue( res, out CytaviaUpdateType upd ) && upd == CytaviaUpdateType.SideBySide;


		/// <summary>
		/// None means the packet has no Windows service to stop or start. Every packet must have an
		/// entry or lookups will throw.
		/// </summary>
		public static Dictionary<CytaviaUpdatePacket, CytaviaService> UpdatePacketToServiceMap { get; } = new Dictionary<CytaviaUpdatePacket, CytaviaService> {
			{ CytaviaUpdatePacket.CytaviaLoader, CytaviaService.None },
			{ CytaviaUpdatePacket.CytaviaHzzoWsClient, CytaviaService.CytaviaHzzoWsClient },
			{ CytaviaUpdatePacket.TaldaRio, CytaviaService.TaldaRio },
			{ CytaviaUpdatePacket.SolriVik, CytaviaService.SolriVik },
			{ CytaviaUpdatePacket.TelriVia, CytaviaService.TelriVia },
			{ CytaviaUpdatePacket.CalraVex, CytaviaService.CalraVex },
			{ CytaviaUpdatePacket.SolteVex, CytaviaService.SolteVex },
			{ CytaviaUpdatePacket.CytaviaPrint, CytaviaService.CytaviaPrint },
			{ CytaviaUpdatePacket.VallaNia, CytaviaService.VallaNia },
			{ CytaviaUpdatePacket.JalroNex, CytaviaService.None },
			{ CytaviaUpdatePacket.SyreLia, CytaviaService.None },
			{ CytaviaUpdatePacket.ElmeNex, CytaviaService.None },
			{ CytaviaUpdatePacket.FenmeNexCard, CytaviaService.None },
			{ CytaviaUpdatePacket.CytaviaAlmClient, CytaviaService.CytaviaAlmClient },
			{ CytaviaUpdatePacket.EmuNet, CytaviaService.None },
			{ CytaviaUpdatePacket.AwOrdData, CytaviaService.None },
			{ CytaviaUpdatePacket.ePor, CytaviaService.None },
			{ CytaviaUpdatePacket.ieKartona, CytaviaService.None },
			{ CytaviaUpdatePacket.CytaviaActiveXReg, CytaviaService.None },
			{ CytaviaUpdatePacket.Config, CytaviaService.None }
		};

		/// <summary>
		/// Only CytaviaLoader updates in place. Every other packet is installed side by side in a new
		/// version folder.
		/// </summary>
		public static Dictionary<CytaviaUpdatePacket, CytaviaUpdateType> CytaviaUpdateDefinition { get; } = new Dictionary<CytaviaUpdatePacket, CytaviaUpdateType> {
			{ CytaviaUpdatePacket.CytaviaLoader, CytaviaUpdateType.InPlace },
			{ CytaviaUpdatePacket.CytaviaHzzoWsClient, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.TaldaRio, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.SolriVik, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.TelriVia, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.CalraVex, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.SolteVex, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.CytaviaPrint, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.VallaNia, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.JalroNex, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.SyreLia, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.ElmeNex, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.FenmeNexCard, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.CytaviaAlmClient, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.EmuNet, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.AwOrdData, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.ePor, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.ieKartona, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.CytaviaActiveXReg, CytaviaUpdateType.SideBySide },
			{ CytaviaUpdatePacket.Config, CytaviaUpdateType.SideBySide }
		};
	}
}
