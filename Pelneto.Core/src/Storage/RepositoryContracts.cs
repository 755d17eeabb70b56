using System;
using Pelneto.FailureHandling;


namespace Pelneto.Storage
{
  /// <summary>
  /// A LiteDB store split into one database file per time interval.
  /// </summary>
  public interface IRepositoryBase
  {
    DateTimeOffset StartPartitionTs { get; }
    DateTimeOffset EndPartitionTs { get; }
    string CurrentIsoInterval { get; }
    string RepoName { get; }
    string DataPath { get; }
    string OpenNewIntervalIfNeeded(DateTimeOffset? forDate = null);
    Result Init(bool createNewDb = false);
  }


  public interface IRepositorySimple
  {
    string RepoName { get; }
    string DataPath { get; }
    Result Init(bool createNewDb = false);
  }
}
