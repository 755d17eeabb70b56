using Pelneto.FailureHandling;
using System;
using System.Threading.Tasks;

namespace AlmRepository.Storage;

/// <summary>
/// Report store split into time partitions; writes go to the current interval.
/// </summary>
public interface IAlmReportRepository
{
  string DataPath { get; }

  // početak i kraj intervala
  DateTimeOffset StartPartitionTs { get; }
  /// <summary>
  /// Start and end of the open partition; they change when OpenNewIntervalIfNeeded moves to a new
  /// interval.
  /// </summary>
  DateTimeOffset EndPartitionTs { get; }

  string CurrentIsoInterval { get; }

  Result Init(bool createNewDb = false);

  // ako je forDate!=null, otvara interval za taj datum 
  // inače za trenutni datum
  string OpenNewIntervalIfNeeded(DateTimeOffset? forDate = null);

  Task<Result> WriteEventAsync<T>(T eventDTO) where T : BaseEventDTO;
  Task<Result> UpdateEventAsync<T>(T eventDTO) where T : BaseEventDTO;

  /// <summary>
  /// Inserts the event, or updates it when it already exists.
  /// </summary>
  Task<Result> AddOrUpdateEvent<T>(T eventDTO) where T : BaseEventDTO;

  // Find reports 
  Task<Result<T>> FindEventByIdAsync<T>(string id) where T : BaseEventDTO;

  /*
 * findSimilar ProblemDTO
 * po broju linija i nekoliko riječi iz komentara i Nazivu Apl
 * pretražuje zadnju godinu ili 10000 zadnjih error due to line count
 */
  Task<Result<T>> FindSimilarNotSentEventAsync<T>(T eventDTO) where T : BaseEventDTO;
  /// <summary>
  /// The default afterTs is DateTimeOffset.MinValue, so no time filter is applied.
  /// </summary>
  Task<Result<T[]>> GetNotSentEventsAsync<T>(int limit = int.MaxValue, DateTimeOffset afterTs = default) where T : BaseEventDTO;
}
