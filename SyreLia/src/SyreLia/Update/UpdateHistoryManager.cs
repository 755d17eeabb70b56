/*
 * Keeps update history per update packet. At start it reads each enabled program's first stored
 * record from the repository and copies its check time, status and failure count onto that
 * program's config. Afterwards it records each new update outcome in the repository and in an
 * in-memory list. InitAsync must complete before AddToHistoryAsync, which reads the map InitAsync
 * assigns.
 */
using SyreLia.Storage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.FailureHandling;
using SyreLia.Configuration;

namespace SyreLia.Update {
    class UpdateHistoryManager {
        /// <summary>
        /// Assigned by InitAsync; it holds only entries added through AddToHistoryAsync, since
        /// ReadUpdateHistoryAsync returns it empty.
        /// </summary>
        private ConcurrentDictionary<CytaviaUpdatePacket, List<UpdateHistoryDTO>> _updateHistory;
        readonly private ISyreLiaRepository _updateRepository;

        public UpdateHistoryManager(ISyreLiaRepository updateRepository) {
            _updateRepository = updateRepository;
        }

        public async Task InitAsync(Dictionary<CytaviaUpdatePacket, IUpdateConfig> updates) {
            _updateHistory = await ReadUpdateHistoryAsync(updates);
        }

        public async Task<Result> AddToHistoryAsync(CytaviaUpdatePacket updatePacket, string oldVersion, string newVersion, int failureCounter, CytaviaExitStatus result, DateTime finished) {
            // Creates the packet's list on first use; if InitAsync has not run, the map is null
            // and this line throws.
            if (!_updateHistory.TryGetValue(updatePacket, out List<UpdateHistoryDTO> updateList)) {
                updateList = new List<UpdateHistoryDTO>();
                _updateHistory[updatePacket] = updateList;
            }
            // The status is stored as its enum name, the form Enum.TryParse reads back at startup.
            // LastCheckTs takes the caller's finish time, while CreatedTs is the UTC time of
            // writing.
            UpdateHistoryDTO history = new UpdateHistoryDTO {
                Id = Guid.NewGuid().ToString(),
                CreatedTs = DateTime.UtcNow,
                Program = updatePacket.ToString(),
                Version = oldVersion,
                NewVersion = newVersion,
                FailCount = failureCounter,
                LastCheckTs = finished,
                Result = result.ToString()
            };
            Result addResult = await _updateRepository.WriteUpdateHistoryAsync(history);
            // The record joins the in-memory list whatever addResult reports; a failed write
            // reaches the caller only through the returned Result.
            updateList.Add(history);
            return addResult;
        }

        async private Task<ConcurrentDictionary<CytaviaUpdatePacket, List<UpdateHistoryDTO>>> ReadUpdateHistoryAsync(Dictionary<CytaviaUpdatePacket, IUpdateConfig> updates) {
            ConcurrentDictionary<CytaviaUpdatePacket, List<UpdateHistoryDTO>> updateHistory = new ConcurrentDictionary<CytaviaUpdatePacket, List<UpdateHistoryDTO>>();
            foreach (var updateConfig in updates.Values) {
                // Disabled programs are skipped and keep their config values; a failed repository
                // read also leaves the config untouched.
                if (!updateConfig.ProgramDisabled) {
                    string programName = updateConfig.ProgramName;
                    var result = await _updateRepository.GetUpdateHistoryByProgramAsync(programName, 1);
                    if (!result.Failure) {
                        UpdateHistoryDTO prevUpdate = null;
                        foreach (var uhDTO in result.Value) {
                            // Only the first returned record is used: prevUpdate takes it, its
                            // values are copied and break ends the loop, so an empty result
                            // changes nothing.
                            if (prevUpdate == null) {
                                //prvi add uvijek uzmi
                                prevUpdate = uhDTO;
                            }
                            updateConfig.LastUpdateCheck = prevUpdate.LastCheckTs;
                            // A stored result that does not parse as CytaviaExitStatus leaves the
                            // status as UNKNOWN.
                            updateConfig.LastUpdateStatus = CytaviaExitStatus.UNKNOWN;
                            if (Enum.TryParse<CytaviaExitStatus>(prevUpdate.Result, out var x)) {
                                updateConfig.LastUpdateStatus = x;
                            }
                            updateConfig.UpdateFailureCounter = prevUpdate.FailCount;
                            break;
                        }
                    }
                }
            }
            return updateHistory;
        }
    }
}
