/*
 * Maps a program name to the short package name it is distributed under. One table is used for the
 * cytavia legion and another for every other legion. Each lookup needs an exact key and returns an
 * empty string when the name is not in the chosen table.
 */
using System.Collections.Generic;

namespace Pelneto.Core {
	/// <summary>
	/// Both tables are built per instance. Their collection initializers call Add, so two constants
	/// with the same value would make construction throw ArgumentException.
	/// </summary>
	public class PackageMapper {

		/// <summary>
		/// "FenmeNex" has no constant and maps to "cezih". These keys are case-sensitive.
		/// </summary>
		readonly Dictionary<string, string> _cytaviaLegionPacketMap = new Dictionary<string, string> {
			{ "FenmeNex", "cezih" },
			{ CytaviaUpdateConvention.LoaderProgramName, CytaviaUpdateConvention.LoaderShortName },
			{ CytaviaUpdateConvention.ManagerProgramName, CytaviaUpdateConvention.ManagerShortName },
			{ CytaviaUpdateConvention.UpdaterProgramName, CytaviaUpdateConvention.UpdaterShortName },
			{ CytaviaUpdateConvention.JanitorProgramName, CytaviaUpdateConvention.JanitorShortName },
			{ CytaviaUpdateConvention.CezihCardProgramName, CytaviaUpdateConvention.CezihCardShortName },
			{ CytaviaUpdateConvention.PrintProgramName, CytaviaUpdateConvention.PrintShortName },
			{ CytaviaUpdateConvention.SignerProgramName, CytaviaUpdateConvention.SignerShortName },
			{ CytaviaUpdateConvention.HzzoWsProgramName, CytaviaUpdateConvention.HzzoWsShortName },
			{ CytaviaUpdateConvention.CezihWsProgramName, CytaviaUpdateConvention.CezihWsShortName },
			{ CytaviaUpdateConvention.CezihClientProgramName, CytaviaUpdateConvention.CezihClientShortName },
			{ CytaviaUpdateConvention.ElmeNexProgramName, CytaviaUpdateConvention.ElmeNexShortName },
			{ CytaviaUpdateConvention.CezdlihProgramName, CytaviaUpdateConvention.CezdlihShortName },
			{ CytaviaUpdateConvention.JaldenoProgramName, CytaviaUpdateConvention.JaldenoShortName }
		};

		/// <summary>
		/// Every legion other than cytavia, including unknown, uses this map.
		/// </summary>
		readonly Dictionary<string, string> _alaskaLegionPacketMap = new Dictionary<string, string> {
			{ CytaviaUpdateConvention.UpdaterProgramName, CytaviaUpdateConvention.UpdaterShortName },
			{ CytaviaUpdateConvention.JanitorProgramName, CytaviaUpdateConvention.JanitorShortName },
			{ CytaviaUpdateConvention.EmuNetProgramName, "emunet" },
			{ CytaviaUpdateConvention.EPorProgramName, "epor" },
			{ CytaviaUpdateConvention.IeKartonaProgramName, "iekartona" },
			{ CytaviaUpdateConvention.ActiveXRegProgramName, "activexreg" },
			{ CytaviaUpdateConvention.ElmeNexProgramName, CytaviaUpdateConvention.ElmeNexShortName },
			{ "aword19", "aword19" },
			{ "aword20", "aword20" },
		};

		/// <summary>
		/// Example: ElmeNexProgramName maps to ElmeNexShortName under either legion. "aword19"
		/// resolves only for non-cytavia legions and gives an empty string under cytavia.
		/// </summary>
		public string ConvertToPackageName( string programName, Legion legion ) {
			// Only Legion.cytavia selects the first table; unknown and every other value fall
			// through to the else branch.
			if ( legion == Legion.cytavia ) {
				if ( _cytaviaLegionPacketMap.TryGetValue( programName, out string pname ) ) {
					return pname;
				}
			} else {
				if ( _alaskaLegionPacketMap.TryGetValue( programName, out string pname ) ) {
					return pname;
				}
			}
			// The result is empty, never null, when no package is known for this program in the
			// chosen legion.
			return string.Empty;
		}
	}
}
