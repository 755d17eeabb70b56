/*
 * Declares the manager repository for events, per-program run history and update history, with
 * writes, lookups by id and listings by program, all returning Result values.
 */
using Pelneto.FailureHandling;
using Pelneto.Manager;
using Pelneto.Storage;
using System.Threading.Tasks;

namespace SyreLia.Storage;

public interface ISyreLiaRepository : IBaseManagerRepository, IRepositoryBase
{
  // EventDTO može biti za Run, ali i za Asset, PUA, Scan
  Task<Result> WriteEventAsync(EventDTO eventDTO);
  Task<Result<EventDTO>> FindEventByIdAsync(string id);

  Task<Result> WriteRunHistoryAsync(RunHistoryDTO runEvent);
  Task<Result<RunHistoryDTO>> FindRunHistoryByIdAsync(string id);
  /// <summary>
  /// A limit of int.MaxValue, the default here and for update history, means no cap unless the
  /// caller passes one.
  /// </summary>
  Task<Result<RunHistoryDTO[]>> GetRunHistoryByProgramAsync(string program, int limit = int.MaxValue);
  /// <summary>
  /// Returns a count for a program and a result value, with "OK" as the default result.
  /// </summary>
  Task<Result<int>> GetRunCountByProgramAndResultAsync(string program, string result = "OK");

  Task<Result> WriteUpdateHistoryAsync(UpdateHistoryDTO updateEvent);
  Task<Result<UpdateHistoryDTO>> FindUpdateHistoryByIdAsync(string id);
  Task<Result<UpdateHistoryDTO[]>> GetUpdateHistoryByProgramAsync(string program, int limit = int.MaxValue);
}
