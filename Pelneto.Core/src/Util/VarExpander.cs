/*
 * Replaces $...$ tokens and then %NAME% environment variables in a string; each token's delegate
 * runs at expansion time, in UTC for the Z tokens and local time otherwise.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Pelneto.Extensions;

namespace Pelneto.Util
{
	public class VarExpander
	{
		public VarExpander()
		{
			// Date and time tokens use yyyyMMdd, HHmmss, or both joined by T, formatted with the
			// invariant culture.
			var defaultReplacements = new Dictionary<string, GetValue>
				{
					{
						"$DTZ$",
						delegate { return DateTime.UtcNow.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture); }
					},
					{
						"$DZ$",
						delegate { return DateTime.UtcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture); }
					},
					{
						"$TZ$",
						delegate { return DateTime.UtcNow.ToString("HHmmss", CultureInfo.InvariantCulture); }
					},
					{
						"$U$",
						delegate { return Environment.UserName; }
					},
					{
						"$DT$",
						delegate { return DateTime.Now.ToString("yyyyMMddTHHmmss", CultureInfo.InvariantCulture); }
					},
					{
						"$D$",
						delegate { return DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture); }
					},
					{
						"$T$",
						delegate { return DateTime.Now.ToString("HHmmss", CultureInfo.InvariantCulture); }
					},
					{
						"$NBNAME$",
						delegate { return Environment.MachineName; }
					},
					{
						"$CLR_VERSION$",
						delegate { return Environment.Version.ToString(); }
					}
				};

			Replacements = defaultReplacements;
		}

		public delegate string GetValue();

		public VarExpander(Dictionary<string, GetValue> replacements)
		{
			// The dictionary is stored by reference, so later changes to it affect expansion.
			Replacements = replacements;
		}

		public Dictionary<string, GetValue> Replacements { get; protected set; }

		public string Expand(string source)
		{
			Preconditions.CheckNotNull(source, "source");
			string expanded = source;

			foreach (var pair in Replacements)
			{
				// Every delegate runs once per call, even when its token is absent, and each reads
				// the clock separately.
				expanded = expanded.Replace(pair.Key, pair.Value());
			}

			// Runs after token replacement, so "%TEMP%\$U$" expands both parts.
			expanded = Environment.ExpandEnvironmentVariables(expanded);

			return expanded;
		}
	}
}
