using System;
using System.Globalization;
using System.Linq;

namespace Pelneto.Util
{
	/// <summary>
	/// Turns a dotted version string into System.Version, padding missing parts with zeros up to
	/// significantParts; Parse throws ArgumentException on bad input, while TryParse runs the same
	/// checks and returns false with result set to 0.0.0.0.
	/// </summary>
	public static class ProgramVersion
	{
		/// <summary>
		/// Default version parser as "1.2.3.0" with significantParts = 4
		/// If significantParts is for instance 2, version has form "1.2"
		/// </summary>
		/// <param name="version"></param>
		/// <param name="significantParts"></param>
		/// <returns></returns>
		public static Version Parse(string version, int significantParts = 4)
		{
			if (significantParts < 1)
				throw new ArgumentException("significantParts must be > 0");

			if (significantParts > 4)
				throw new ArgumentException("significantParts must be < 5");

			if (String.IsNullOrWhiteSpace(version))
				throw new ArgumentException("version cannot be empty");

			// RemoveEmptyEntries drops empty segments, so "1..2" is read like "1.2".
			var splits = version.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);

			// Checked before padding, so "1.2.3" with significantParts 2 is rejected rather than
			// truncated.
			if (splits.Length > significantParts)
				throw new ArgumentException("Have more parts then significantParts");

			var versionParts = new string[significantParts];

			for (var i = 0; i < significantParts; i++)
			{
				versionParts[i] = "0";
			}

			for (int i = 0; i < splits.Length; i++)
			{
				int intResult;

				// int.TryParse accepts a sign, so "-1" passes this test and is rejected by the
				// next one.
				if (!int.TryParse(splits[i], out intResult))
					throw new ArgumentException("Every version parts must be positive integer");

				if (intResult < 0)
					throw new ArgumentException("Every version parts must be positive integer");

				// Re-formatting normalizes digits, e.g. "007" becomes "7".
				versionParts[i] = intResult.ToString(CultureInfo.InvariantCulture);
			}

			return new Version(String.Join(".", versionParts));
		}

		public static bool TryParse(string version, out Version result, int significantParts = 4)
		{
			result = new Version(0, 0, 0, 0);

			if (significantParts < 1)
			{
				return false;
			}

			if (significantParts > 4)
			{
				return false;
			}

			if (String.IsNullOrWhiteSpace(version))
			{
				return false;
			}

			var splits = version.Split(new[] {'.'}, StringSplitOptions.RemoveEmptyEntries);

			if (splits.Length > significantParts)
			{
				return false;
			}

			var versionParts = new string[significantParts];

			for (var i = 0; i < significantParts; i++)
			{
				versionParts[i] = "0";
			}

			for (var i = 0; i < splits.Length; i++)
			{
				int intResult;

				if (!int.TryParse(splits[i], out intResult))
				{
					return false;
				}

				if (intResult < 0)
				{
					return false;
				}

				versionParts[i] = intResult.ToString(CultureInfo.InvariantCulture);
			}

			var versionString = string.Join(".", versionParts);

			// The Version constructor needs at least two parts, so a one-part string from
			// significantParts 1 ends up in this catch and yields false.
			try
			{
				result = new Version(versionString);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
