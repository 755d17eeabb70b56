/*
 * Moves ALM reports in two stages. CollectAllToRepositoryAsync reads report files from per-type
 * folders named by the file handler, stores each one as an event DTO in the repository and deletes
 * the file. SendAllFromRepository reads unsent events back from the repository, converts them and
 * posts them as JSON through the problem reporter, then records the returned id and the send time.
 * Both stages walk every AlmReportEnum value except Undefined and share one linked cancellation
 * token, which trips on either the caller's token or StopServices. Item loops block in the
 * resumeable handler while paused, and single-item failures are logged and skipped.
 */
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Core.Alm;
using Pelneto.Core.Types;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using AlmRepository.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace SyreLia.Alm
{
    /*
     * AlmReportCollector @"reports/*\*.alm" -> AlmRepository.sqlite
     * SendAllFromRepository AlmRepository.sqlite [ -> sent ->  deleted  | <- failed ] <-> WebServer [id=almId|error]
     * 
     */

    public class AlmReportCollector : IAlmReportCollector, IResumeableProcess, IDisposable
    {
        private readonly IAlmReportFileHandler _reportFileHandler;
        private readonly IAlmReportRepository _repository;
        private readonly IAlmProblemReporter _problemReporter;
        private readonly ILogger _logger;
        private readonly string _dataFolder;
        private readonly string _stationId;
        private readonly string _machineGuid;
        private readonly string _deployTechnology;
        /// <summary>
        /// Linked token seen by every loop in this class; it is cancelled when either the
        /// constructor's token or _internalTokenSource is cancelled.
        /// </summary>
        private readonly CancellationToken _ct;
        private readonly TimeSpan _checkCtPeriod;     // Cancellation token check interval
        /// <summary>
        /// Shared by both stages; its WaitResume is called before each item, so Pause and Resume
        /// act between items, never inside one.
        /// </summary>
        private readonly IResumeableHandler _resumeableHandler;
        /// <summary>
        /// Owned here so StopServices can stop the loops without access to the caller's token
        /// source.
        /// </summary>
        private readonly CancellationTokenSource _internalTokenSource;

        public AlmReportCollector(string stationId, string machineGuid, string deployTechnology, string dataFolder, IAlmReportFileHandler reportFileHandler, IAlmReportRepository repository, IAlmProblemReporter problemReporter, ILogger logger, CancellationToken ct)
        {
            _stationId = stationId;
            _machineGuid = machineGuid;
            _deployTechnology = deployTechnology;
            _dataFolder = dataFolder;
            _reportFileHandler = reportFileHandler;
            _repository = repository;
            _problemReporter = problemReporter;
            _logger = logger;
            _internalTokenSource = new CancellationTokenSource();
            // Linking lets cancellation come from outside (ct) or from StopServices, and the loops
            // only need to check _ct.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(ct, _internalTokenSource.Token).Token;
            // Passed to ResumeableHandler together with _ct; per the field comment, it is the
            // interval for rechecking cancellation while paused.
            _checkCtPeriod = TimeSpan.FromMilliseconds(2000);
            _resumeableHandler = new ResumeableHandler(_checkCtPeriod, _ct);
        }

        /// <summary>
        /// Cancels only the internal source, not the caller's token; running loops see it through
        /// _ct at their next check or WaitResume.
        /// </summary>
        public void StopServices()
        {
            _logger.LogInfo($"AlmReportCollector: StopServices started");
            _internalTokenSource.Cancel();
        }

        /// <summary>
        /// Sets the shared handler to paused; the collect and send loops then block at their next
        /// WaitResume until Resume or cancellation.
        /// </summary>
        public void Pause()
        {
            // poziva se iz WorkerServis. Kada worker service čeka da se zatvore svi procesi koji se pause (pauseProcess.IsPaused)
            _resumeableHandler.Pause();
        }
        public bool IsPaused()
        {
            return _resumeableHandler.IsPaused();
        }

        public void Resume()
        {
            // poziva se iz WorkerServis. Kada se worker service naspava/probudi da može nastaviti s poslom.
            _resumeableHandler.Resume();
        }

        /// <summary>
        /// Pure delegation to the repository; the meaning of the returned string is decided there.
        /// </summary>
        public string OpenNewIntervalIfNeeded() 
        {
            return _repository.OpenNewIntervalIfNeeded();
        }
        /// <summary>
        /// Returns Ok with the total sent across all types even when some types failed, since those
        /// failures are only logged. It returns Fail only when cancellation is seen before a type,
        /// and then the count already sent is not reported.
        /// </summary>
        public async Task<Result<int>> SendAllFromRepository(TimeSpan almReportExpiryPeriod)
        {
            string op = $"{nameof(AlmReportCollector)}.{nameof(SendAllFromRepository)}";
            DefaultConfigSimple.SetDefaultCurrentThreadName( nameof(AlmReportCollector));
            
            int sentReports = 0;
            try
            {                
                // Walks the enum in declaration order, so types are sent one after another, never
                // in parallel.
                foreach (AlmReportEnum reportType in Enum.GetValues(typeof(AlmReportEnum)))
                {
                    if (reportType == AlmReportEnum.Undefined)
                    {
                        continue; // save only defined report types
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        return Result.Fail<int>("CancellationRequested");
                    }
                    var sentReportsResult = await SendFromRepository(reportType, almReportExpiryPeriod).ConfigureAwait(false);
                    if (sentReportsResult.Success)
                    {
                        if (sentReportsResult.Value > 0)
                        {
                            _logger.LogDebug($"{op} {reportType}: poslano iz baze {sentReportsResult.Value}");
                            sentReports += sentReportsResult.Value;
                        }
                    }
                    else
                    {
                        // minijaturna greška ne mora biti prijavljena kao exception, log error je dovoljan.
                        _logger.LogError($"{op} {reportType}: {sentReportsResult.Error}");
                    }
                }
            }
            catch (Exception e)
            {
                // An exception in any type ends the loop, but the count gathered so far is still
                // returned as Ok below.
                _logger.LogException(op, e);
            }
            return Result.Ok<int>(sentReports);
        }

        /// <summary>
        /// Maps the enum value to its DTO type so the generic sender can load and update the right
        /// repository table. Enum values without a case return Ok(0).
        /// </summary>
        async Task<Result<int>> SendFromRepository(AlmReportEnum reportType, TimeSpan almReportExpiryPeriod)
        {
            if (reportType == AlmReportEnum.Undefined)
            {
                return Result.Ok<int>(0);
            }
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<int>("CancellationRequested");
            }

            // A null problem reporter means no server is set up; this is reported as a failure per
            // type rather than thrown.
            if (_problemReporter == null)
            {
                // Server not defined.
                return Result.Fail<int>(DefaultMessage.AlmConnectionProblemMessage);
            }

            switch (reportType)
            {
                case AlmReportEnum.FatalReport:
                    return await SendFromRepositoryAsync<FatalEventDTO>(reportType, almReportExpiryPeriod);
                case AlmReportEnum.ExceptionReport:
                    return await SendFromRepositoryAsync<ExceptionEventDTO>(reportType, almReportExpiryPeriod);
                case AlmReportEnum.ProblemReport:
                    return await SendFromRepositoryAsync<ProblemEventDTO>(reportType, almReportExpiryPeriod);
            }
            return Result.Ok<int>(0);
        }



        /// <summary>
        /// Sends each unsent, non-expired event and marks it as sent in the repository. Events that
        /// fail conversion or HTTP stay unsent and are tried again on the next call. Returns the
        /// number accepted by the server.
        /// </summary>
        private async Task<Result<int>> SendFromRepositoryAsync<T>(AlmReportEnum reportType, TimeSpan almReportExpiryPeriod) where T : BaseEventDTO
        {
            string op = $"{nameof(AlmReportCollector)}.{nameof(SendFromRepository)} (reportType={reportType})";
            // Cut-off time passed to the repository; events are also checked one by one with
            // IsTooOLd below.
            var expiryTs = DateTimeOffset.UtcNow - almReportExpiryPeriod;
            var eventsResult = await _repository.GetNotSentEventsAsync<T>(-1, expiryTs);
            if (eventsResult.Failure)
            {
                return Result.Fail<int>(eventsResult.Error);
            }

            T[] eventDTOs = eventsResult.Value;
            int sentCounter = 0;
            foreach (T eventDTO in eventDTOs)
            {
                // Blocks while paused; a true result means cancellation, and the events not yet
                // handled stay unsent.
                if(_resumeableHandler.WaitResume())
                {
                    // cancellation request
                    return Result.Fail<int>("CancellationRequested");
                }
                // Expired events are skipped but not deleted or marked, so they remain in the
                // repository.
                if(IsTooOLd(almReportExpiryPeriod, eventDTO.FirstEventTs))
                {
                    var hr = TimeInterval.ToHumanReadable(almReportExpiryPeriod);
                    _logger.LogDebug($"{op} ignoriram id={eventDTO.Id} napravljen {eventDTO.FirstEventTs} (istekao expiryPeriod={hr})");
                    continue; // skip very old
                }

                // Conversion adds station, machine and deploy data to the event; a failure skips
                // only this event.
                var almReportUploadDtoResult = AlmConverter.EventDto2AlmReport<T>(eventDTO, _stationId, _machineGuid, _deployTechnology);
                if (almReportUploadDtoResult.Failure)
                {
                    // ignore it
                    _logger.LogDebug($"{op} ignoriram id={eventDTO.Id} napravljen {eventDTO.FirstEventTs} ({almReportUploadDtoResult.Error})");
                    continue;
                }

                // send report to alm server
                var json = JsonConvert.SerializeObject(almReportUploadDtoResult.Value);
                var httpResult = await _problemReporter.SendAsync(reportType, json).ConfigureAwait(false);
                // SentTs is not set on failure, so the event is offered again by the next
                // GetNotSentEventsAsync.
                if (httpResult.Failure)
                {
                    _logger.LogError($"{op} ne mogu poslati id={eventDTO.Id}");
                    continue; // ignore this, try it later
                }

                // succesfully sent problem report on alm server and alm server has created AlmProblem record
                sentCounter++;
                // The server reply sets AlmId. For example "id=42" stores "42"; any other reply is
                // stored whole.
                string serverBoundary = httpResult.Value;
                if (serverBoundary.StartsWith("id=")) 
                {   // iz web response "id={almid}"
                    string almId = serverBoundary.Substring("id=".Length);
                    _logger.LogDebug($"{op} poslan id={eventDTO.Id} almId={almId}");
                    eventDTO.AlmId = almId;
                }
                else
                {
                    _logger.LogDebug($"{op} poslan id={eventDTO.Id} sentResult={serverBoundary}");
                    eventDTO.AlmId = serverBoundary;
                }
                // SentTs is what marks the event as sent once UpdateEventAsync stores it.
                eventDTO.SentTs = DateTime.UtcNow;

                // zapamti da je poslan u lokalnoj bazi
                var updateAlmReportResult = await _repository.UpdateEventAsync(eventDTO);
                // An update failure is only logged; sentCounter was already incremented, so the
                // same event can be sent again on a later run.
                updateAlmReportResult.OnFailure(result => {
                    _logger.LogError($"{op} {result.Error}");
                });
            }
            return Result.Ok<int>(sentCounter);
        }


        /// <summary>
        /// Stage one: runs CollectToRepository per defined type in enum order and sums the files
        /// stored and deleted. It has no try/catch, so exceptions reach the caller; per-type
        /// failures are logged, and Fail is returned only on cancellation.
        /// </summary>
        public async Task<Result<int>> CollectAllToRepositoryAsync(TimeSpan almReportExpiryPeriod)
        {
            string op = $"{nameof(AlmReportCollector)}.{nameof(CollectAllToRepositoryAsync)}";

            int deletedReports = 0;
            foreach (AlmReportEnum almReportType in Enum.GetValues(typeof(AlmReportEnum)))
            {
                if (almReportType == AlmReportEnum.Undefined)
                {
                    continue; // samo definirane
                }
                if (_ct.IsCancellationRequested)
                {
                    return Result.Fail<int>("CancellationRequested");
                }

                var collectToReportResult = await CollectToRepository(almReportType, almReportExpiryPeriod);
                if (collectToReportResult.Success)
                {
                    if (collectToReportResult.Value > 0)
                    {
                        _logger.LogDebug($"{op} {almReportType}: spremljeno u bazu i obrisano {collectToReportResult.Value}");
                        deletedReports += collectToReportResult.Value;
                    }
                }
                else
                {
                    // minijaturna greška ne mora biti prijavljena kao exception, log error je dovoljan.
                    _logger.LogError($"{op} {almReportType}: {collectToReportResult.Error}");
                }
            }
            return Result.Ok<int>(deletedReports);
        }

        /// <summary>
        /// True when ts is earlier than now minus expiryPeriod. For example, with a period of 2
        /// days a report from 3 days ago is too old and one from 1 day ago is not. ts is converted
        /// implicitly to DateTimeOffset, so its DateTime.Kind affects the comparison.
        /// </summary>
        private bool IsTooOLd(TimeSpan expiryPeriod, DateTime ts)
        {
            try
            {
                return (DateTimeOffset.UtcNow - expiryPeriod) > ts;
            }
            catch(Exception e)
            {
                // The subtraction throws when the period reaches below DateTimeOffset.MinValue;
                // the item is then treated as expired.
                _logger.LogDebug($"{nameof(IsTooOLd)} {e.Message}: now={DateTimeOffset.UtcNow} expiryPeriod={expiryPeriod} ts={ts}");
                return true; // delete it
            }
        }

        /// <summary>
        /// Converts every report file in the type's folder into an event DTO and saves it. The file
        /// is deleted only after a save succeeds. Unreadable and expired files are deleted without
        /// saving, and files that fail to save stay for the next call.
        /// </summary>
        private async Task<Result<int>> CollectToRepository(AlmReportEnum almReportType, TimeSpan almReportExpiryPeriod)
        {
            if (almReportType == AlmReportEnum.Undefined)
            {
                return Result.Ok<int>(0);
            }
            if (_ct.IsCancellationRequested)
            {
                return Result.Fail<int>("CancellationRequested");
            }
            string op = $"{nameof(AlmReportCollector)}.{nameof(CollectToRepository)} (reportType={almReportType})";
            string folder;
            // Folders is keyed by the enum name as a string, for example "FatalReport".
            if (!_reportFileHandler.Folders.TryGetValue(almReportType.ToString(), out folder))
            {
                return Result.Fail<int>($"{op} ne postoji folder za {almReportType} reportType");
            }
            // Creates the folder so GetFiles below finds it existing.
            if (FileSystemWrapper.DirectoryCreate(folder).Failure)
            {
                return Result.Fail<int>($"{op} ne mogu napraviti folder '{folder}'");
            }

            // Lists files of any name in the top level only; subfolders are not scanned.
            List<string> files = GetFiles(folder, fileSpecification: "*.*", topDirectoryOnly: true);
            if (files.Count == 0)
            {
                return Result.Ok(0); // it's fine, ignore this
            }

            int deletedReports = 0;
            files.Sort(); // by name invokes order by time can (sometimens :-)) to have a sence
            for (int i = 0; i < files.Count; i++)
            {
                // Blocks while paused; true means cancellation, and the remaining files stay on
                // disk for a later call.
                if(_resumeableHandler.WaitResume())
                {
                    // cancellation request
                    return Result.Fail<int>("CancellationRequested");
                }
                string fullPath = files[i];
                _logger.LogDebug3(op + " " + fullPath);

                // load AlmReport from file
                var readAlmReportResult = _reportFileHandler.ReadAlmReport(fullPath);
                // An unreadable file could never be stored, so it is deleted; if deletion fails it
                // will be read and fail again on each call.
                if (readAlmReportResult.Failure)
                {
                    // we have ho use for it anymore, probably some error happens in creatind the file
                    // we could not read it, it's not a valid alm report file
                    // log something and remove it, it's of no use
                    FileSystemWrapper.FileDelete(fullPath, throwIfNotFound: false).OnSuccess(() => {
                        _logger.LogDebug2(op + " obrisan zalutali " + fullPath);
                    }).OnFailure(() => {
                        // but no critical probelms
                        _logger.LogError(op + " ne mogu obrisati zalutalu " + fullPath + ". Ignoriram.");
                    });
                    continue;
                }
                // we have an almReport
                AlmReport almReport = readAlmReportResult.Value;
                // Expired reports are deleted without reaching the repository, using the report's
                // own ReportTs.
                if (IsTooOLd(almReportExpiryPeriod, almReport.ReportTs))
                {
                    // too old, remove it
                    _logger.LogDebug2($"{op} {fullPath} too old, delete.");
                    var hr = TimeInterval.ToHumanReadable(almReportExpiryPeriod);
                    FileSystemWrapper.FileDelete(fullPath, throwIfNotFound: false).OnSuccess(() => {
                        _logger.LogDebug2($"{op} obrisan {fullPath} napravljen {almReport.ReportTs} (istekao expiryPeriod={hr})");
                    }).OnFailure(() => {
                        _logger.LogError($"{op} ne mogu obrisati {fullPath} napravljen {almReport.ReportTs} (istekao expiryPeriod={hr}). Ignoriram.");
                    });
                    continue;
                }

                // convert to BaseEventDTO and save it to repository
                BaseEventDTO baseEventDTO;
                // The DTO type comes from the type read from the file, not from the folder. A file
                // with an unhandled type is skipped and left on disk.
                switch(almReport.AlmReportType)
                {
                    case AlmReportEnum.FatalReport:
                        baseEventDTO = new FatalEventDTO(); break;
                    case AlmReportEnum.ExceptionReport:
                        baseEventDTO = new ExceptionEventDTO(); break;
                    case AlmReportEnum.ProblemReport:
                        baseEventDTO = new ProblemEventDTO(); break;
                    default: continue; // skip undefined - ignore it
                }
                baseEventDTO.Content = almReport.Content;
                baseEventDTO.Context = almReport.Context;
                baseEventDTO.Description = almReport.Description;
                baseEventDTO.Card = almReport.UserInfo;
                baseEventDTO.Categories = almReport.Categories.ToString();
                baseEventDTO.Id = almReport.ReportId; // nova baza svaki put generira novu autoinkrement vrijednost!!
                baseEventDTO.PacketName = almReport.PacketName;
                baseEventDTO.PacketVersion = almReport.PacketVersion;
                // A freshly collected event starts with FailCount 1; how AddOrUpdateEvent merges
                // it with an existing row is decided in the repository.
                baseEventDTO.FailCount = 1;
                baseEventDTO.FirstEventTs = almReport.ReportTs;
                // The file is deleted only after a successful save, so a failed save keeps the
                // file and the report is not lost.
                var saveAlmReportResult = await _repository.AddOrUpdateEvent(baseEventDTO);
                if (saveAlmReportResult.Success)
                {
                    // alm report can be deleted
                    if (FileSystemWrapper.FileDelete(fullPath, throwIfNotFound: false).Failure)
                    {
                        _logger.LogError($"{op} ne mogu obrisati {fullPath}");
                    }
                    else
                    {
                        // Counts only files that were both saved and deleted; a save whose delete
                        // failed is not counted, and the file will be collected again.
                        deletedReports++;
                        _logger.LogDebug2(op + " spremljen u bazu i obrisan " + fullPath);
                    }
                }
                else
                {
                    // pazi ovdje, bilo bi lako završiti u endless petlji ...
                    _logger.LogInfo(op + " " + fullPath + " " + saveAlmReportResult.Error);
                }
            }
            return Result.Ok(deletedReports);
        }

        /// <summary>
        /// Returns null when the folder does not exist, otherwise the full paths in enumeration
        /// order, possibly empty.
        /// </summary>
        private List<string> GetFiles(string folder, string fileSpecification = "*.*", bool topDirectoryOnly = true)
        {
            string op = "AlmReportCollector.GetFiles " + folder + " " + fileSpecification;
            if (!DirectoryEx.Exists(folder))
            {
                _logger.LogDebug(op + " ne postoji " + folder);
                return null;
            }
            SearchOption searchOption = topDirectoryOnly ? SearchOption.TopDirectoryOnly : SearchOption.AllDirectories;
            var files = new List<string>();
            foreach (string fullName in DirectoryEx.EnumerateFiles(folder, fileSpecification, searchOption))
            {
                files.Add(fullName);
            }
            return files;
        }

        #region IDisposable Support
        private bool _disposedValue = false;
        /// <summary>
        /// Standard dispose pattern; only the resumeable handler is released here, and repeat calls
        /// do nothing because of _disposedValue.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _resumeableHandler.Dispose();
                }

                _disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry for disposal; the class has no finalizer shown, and SuppressFinalize keeps
        /// the pattern consistent for subclasses.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
