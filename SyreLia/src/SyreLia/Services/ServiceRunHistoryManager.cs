/*
 * Keeps an in-memory list of run-history records for each service and writes each new record to
 * the repository. InitAsync must run first, because it sets the dictionary that GetLastRunHistory
 * and AddToHistory read, and that field is null until then. While loading, it also updates each
 * enabled service's config from the first record the repository returns for that program.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using SyreLia.Configuration;
using SyreLia.Storage;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SyreLia.Services
{
    internal class ServiceRunHistoryManager : IServiceRunHistoryManager
    {
        private ConcurrentDictionary<CytaviaService, List<RunHistoryDTO>> _serviceRunHistory;
        private readonly ISyreLiaRepository _serviceRepository;

        public ServiceRunHistoryManager(ISyreLiaRepository serviceRepository)
        {
            _serviceRepository = serviceRepository;
        }

        public async Task InitAsync(List<IServiceConfig> servicesConfig)
        {
            _serviceRunHistory = await ReadRunHistoryAsync(servicesConfig);
        }

        public RunHistoryDTO GetLastRunHistory(CytaviaService service)
        {
            // Returns null when the service has no list and also when its list is empty; otherwise
            // it returns the entry appended most recently.
            if (!_serviceRunHistory.TryGetValue(service, out var serviceRunHistory)) return null;
            if (serviceRunHistory.Count < 1) return null;
            return serviceRunHistory[serviceRunHistory.Count - 1];
        }

        public Task<Result> AddToHistory(CytaviaService service, string version, DateTime start, CytaviaExitStatus result)
        {
            if (!_serviceRunHistory.ContainsKey(service))
            {
                _serviceRunHistory[service] = new List<RunHistoryDTO>();
            }

            var model = new RunHistoryDTO
            {
                Id = Guid.NewGuid().ToString(),
                CreatedTs = DateTime.UtcNow,
                Program = service.ToString(),
                Version = version,
                StartTs = start,
                Result = result.ToString()
            };

            // The record joins the in-memory list before the write is awaited, so it stays there
            // even if the returned Result reports a failure.
            _serviceRunHistory[service].Add(model);
            return _serviceRepository.WriteRunHistoryAsync(model);
        }

        private async Task<ConcurrentDictionary<CytaviaService, List<RunHistoryDTO>>> ReadRunHistoryAsync(List<IServiceConfig> servicesConfig)
        {
            var runHistory = new ConcurrentDictionary<CytaviaService, List<RunHistoryDTO>>();
            foreach (var serviceConfig in servicesConfig)
            {
                // Disabled services are not queried, and their config keeps its current values.
                if (serviceConfig.ProgramDisabled) continue;
                var program = serviceConfig.ProgramName;

                var programHistoryResult = await _serviceRepository.GetRunHistoryByProgramAsync(program, int.MaxValue);
                // A failed read leaves this service's config unchanged.
                if (programHistoryResult.Failure) continue;

                RunHistoryDTO run = null;
                int failureCount = 0;
                // run keeps the first record, and failureCount counts the records before the first
                // one whose Result is the text "0". For Results "3","1","0","2", run is the "3"
                // record and failureCount is 2.
                foreach (var history in programHistoryResult.Value)
                {
                    if (run == null) run = history;

                    if (history.Result == "0") break;

                    failureCount++;
                }

                // run is null only when the read returned no records.
                if (run != null)
                {
                    serviceConfig.LastServiceCheck = run.StartTs;
                    // This is the fallback when the stored Result text is not a CytaviaExitStatus
                    // name or number.
                    serviceConfig.LastServiceStatus = CytaviaExitStatus.EXCEPTION;
                    if (Enum.TryParse(run.Result, out CytaviaExitStatus result)) serviceConfig.LastServiceStatus = result;
                    serviceConfig.ServiceFailureCounter = failureCount;
                    serviceConfig.RunningVersion = run.Version;
                }
            }
            return runHistory;
        }
    }
}
