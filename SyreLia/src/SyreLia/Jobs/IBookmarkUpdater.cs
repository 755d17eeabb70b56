/*
 * A scheduled job runner that also exposes its configuration file path.
 */
#nullable enable 


namespace SyreLia.Jobs
{
    public interface IBookmarkUpdater : IScheduledJobRunner
    {
		string ConfigFilePath { get; }

	}
}
