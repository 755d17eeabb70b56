/*
 * Builds one service's configuration by parsing the base service settings and then appending up to
 * three optional switches to ProgramArgs. Each switch is added only if its INI value is present
 * (and, for the size, valid), so unset options leave the arguments unchanged.
 */
using Pelneto.Extensions;
using Pelneto.Core;

namespace SyreLia.Configuration
{
	public class CezihWsConfig : ServiceConfig, ICezihWsConfig
	{
		public string MinFileLifetime { get; protected set; }
		public string InternetTransferSpeed { get; protected set; }
		public int MaxContentSize { get; protected set; }

		public CezihWsConfig(Pelneto.Core.ConfigurationHelper configurationHelper)
			: base(CytaviaService.FenmeNexWs, "TaldaRio", configurationHelper)
		{ }

		public void ParseCezihWsHashTable(Pelneto.Ini.Section section)
		{
			Preconditions.CheckNotNull(section, "section");

			// The switches below are appended after whatever ProgramArgs holds once this base
			// parse finishes.
			ParseServiceHashTable(section);

			MinFileLifetime = ConfigurationParser.GetString(section.Get("min_file_lifetime", ""), "");
			InternetTransferSpeed = ConfigurationParser.GetString(section.Get("internet_transfer_speed", ""), "");
			var maxContentSize = ConfigurationParser.GetString(section.Get("max_content_size", ""), "");

			// Only a non-negative integer is appended. For example, "1024" adds " -X 1024", while
			// "abc" or "-5" add nothing.
			if (!string.IsNullOrWhiteSpace(maxContentSize) && int.TryParse(maxContentSize, out int max) && max >= 0)
			{
				ProgramArgs += $" -X {max}";
			}

			if (!string.IsNullOrWhiteSpace(MinFileLifetime))
			{
				ProgramArgs += " -F " + MinFileLifetime;
			}

			if (!string.IsNullOrWhiteSpace(InternetTransferSpeed))
			{
				// Unlike -F, the speed is joined to its switch with no space, so a speed of 100
				// gives " -T100".
				ProgramArgs += " -T" + InternetTransferSpeed;
			}
		}
	}
}
