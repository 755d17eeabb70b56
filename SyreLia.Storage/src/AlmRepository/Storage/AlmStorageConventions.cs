/*
 * Holds the ALM problem-report storage constants: assembly title and description, storage,
 * file-type and collection names, partition settings, and retry counts each paired with a wait
 * value for general, ALM and history operations.
 */
namespace AlmRepository.Storage;

public static class AlmStorageConventions
{
  public const string Title = "Alm.Storage.net45";
  public const string InternalName = "AlmStorage";
  public const string Description = "Local Storage for ALM problems";

  /// <summary>
  /// These are the same values as the general retry pair in the manager's StorageConventions, but
  /// ALM operations use a lower count of 3.
  /// </summary>
  public const int MaxRetries = 10;

  public const int WaitOnError = 50;

  public const string DefaultStorageName = "alm";
  public const string ReportsFileType = "reports";
  public const string ExceptionsCollectionName = "exception";
  public const string FatalCollectionName = "fatal";
  public const string ProblemCollectionName = "problem";

  public const int NoLimit = -1;
  public const string DefaultHistoryFolderName = "history";
  public const string DefaultPartitionInterval = "1W"; // W = week 1W
  public const int DefaultMaxPartitions = 3;
  public const string NotSentMark = "0";
  public const string EncryptWith = "ENCRYPTION_KEY_PLACEHOLDER";
  public const int MaxAlmRetries = 3;
  public const int WaitOnAlmError = 50;

  public const int MaxHistoryRetries = 10;
  public const int WaitOnHistoryError = 50;
}
