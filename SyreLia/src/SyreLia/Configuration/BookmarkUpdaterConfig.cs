/*
 * Holds a scheduled job's settings plus an old and a new URL, both read from one INI section after
 * the base scheduled-job settings are parsed from it.
 */
namespace SyreLia.Configuration
{
	public class BookmarkUpdaterConfig : ScheduledJobConfig, IBookmarkUpdaterConfig
	{
		public string OldUrl { get; private set; }
		public string NewUrl { get; private set; }

		public BookmarkUpdaterConfig(
			Pelneto.Core.CytaviaUpdatePacket updatePacket,
			string scheduledJobName,
			Pelneto.Core.ConfigurationHelper configurationHelper)
			: base(updatePacket, scheduledJobName, configurationHelper)
		{ }

		public void ParseBookmarkUpdaterConfig(Pelneto.Ini.Section section)
		{
			ParseScheduledJobConfig(section);

			// Each URL falls back to the empty-string defaults given here when its key is absent.
			OldUrl = Pelneto.Core.ConfigurationParser.GetString(section.Get("old_url", ""), "");
			NewUrl = Pelneto.Core.ConfigurationParser.GetString(section.Get("new_url", ""), "");
		}
	}
}
