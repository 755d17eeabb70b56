/*
 * Groups the names and numeric limits shared by the manager storage: storage names, file types and
 * collection names for events, run and update history, ALM cache and settings, plus retry counts
 * and waits. SettingsRepository uses the settings names, the settings retry pair for its default
 * policy, and the three open-retry values.
 */
using SyreLia.Storage;

namespace SyreLia.Storage
{
  public static class StorageConventions
  {
    public const int MaxRetries = 10;
    public const int WaitOnError = 50;

    // Manager Stage has single history and single mutable state
    public const string DefaultStorageName = "manager";
    public const string EventsFileType = "events";
    public const string UpdateHistoryFileType = "updates";
    public const string RunHistoryFileType = "runs";
    public const string EventCollectionName = "events";
    public const string RunHistoryCollectionName = "run_history";
    public const string UpdateHistoryCollectionName = "update_history"; // track updates 
    public const string AssetHistoryCollectionName = "asset_history"; // track assets 


    // alm cache
    public const string AlmCacheStorageName = "alm";
    public const string AlmCacheFileType = "cache";
    public const string AlmStationCollectionName = "station";
    public const string AlmCacheCollectionName = "cache";

    // Settings file and Collection used for storing simple keys
    public const string SettingsStorageName = "manager";
    public const string SettingsFileType = "settings";
    public const string SettingsCollectionName = "settings";

    // max settings tries
    public const int MaxSettingsRetries = 10;
    /// <summary>
    /// SettingsRepository converts this with TimeSpan.FromMilliseconds, so its default policy waits
    /// 50 ms between retries.
    /// </summary>
    public const int WaitOnSettingsError = 50;

    public const string DefaultHistoryFolderName = "history";
    public const string DefaultPartitionInterval = "1M"; // M = months, 1M
    public const int DefaultMaxPartitions = 3;
    public const string NotSentMark = "0";
    public const string EncryptWith = "ENCRYPTION_KEY_PLACEHOLDER";
    public const int MaxEventRetries = 3;
    public const int WaitOnEventError = 50;

    public const int MaxHistoryRetries = 10;
    public const int WaitOnHistoryError = 50;

    /// <summary>
    /// With the post-decrement check in OpenDbAsync, a value of 3 allows five open attempts. After
    /// each failure it waits WaitOnExceptionMs before deleting the files and
    /// WaitOnExceptionBeforeRetryMs before the next try.
    /// </summary>
    public const int OpenDbMaxRetries = 3;
    public const int WaitOnExceptionMs = 10;
    public const int WaitOnExceptionBeforeRetryMs = 100;
  }
}
