/*
 * Runs a print service around one shared message hub: the constructor wires a file-name queue
 * selector, a print task dispatcher and a file-system controller. Run starts the IPC server and
 * client, subscribes hub handlers, cleans old files, starts the consumers and the folder
 * controller, announces itself to the manager, then blocks until _programEnd or the main token
 * fires. Print results record file names in _deleteCandidates, which a timer sweeps under a lock.
 * A quit message or failed ping leads to Stop on a pool thread, which signals _programEnd, waits
 * up to 3 s for _runFinished, then cancels the main token.
 */
using Pelneto;
using Pelneto.CytaviaEvent;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.InternalMessages;
using Pelneto.IpcClient;
using Pelneto.Ipc;
using Pelneto.Log;
using Pelneto.Services;
using CytaviaPrint.FileSystem;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using CytaviaPrint.StartUp;
using Easy.MessageHub;
using CytaviaPrint.Infrastructure.PrintProvider;
using System.Security.AccessControl;
using CytaviaPrint.Stats;
using Newtonsoft.Json;
using CytaviaPrint.Infrastructure;

namespace CytaviaPrint.Print
{
	public class CytaviaPrintService : IDisposable
	{
		/// <summary>
		/// Set by Stop to release the wait in Run.
		/// </summary>
		private ManualResetEvent _programEnd;
		/// <summary>
		/// Set as Run's last step; Stop waits on it so the stop message can go out before the main
		/// token is cancelled.
		/// </summary>
		private ManualResetEvent _runFinished;
		private IIpcClient _ipcClient;
		private IIpcServer _ipcMessageServer;
		private IPrintTaskDispatcher _printTaskDispatcher;
		private IFsController _fsController;

		private readonly IMessageHub _messageHub;
		private readonly ILogger _logger;
		private readonly int _ipcPreferedPort;
		private readonly ICytaviaPrintContext _context;
		/// <summary>
		/// Hub subscription tokens taken in Run and released in Dispose.
		/// </summary>
		private readonly List<Guid> _subscriptions;
		/// <summary>
		/// Printed file name mapped to its creation time, written by hub handlers and read by the
		/// timer callback, so every access holds _lockDeleteCandidates; a repeated result for one
		/// name overwrites its time.
		/// </summary>
		private readonly Dictionary<string, DateTime> _deleteCandidates;
		private readonly object _lockDeleteCandidates;
		/// <summary>
		/// Glob patterns limiting which files in DocumentPath the cleaners consider, both at start
		/// and after printing.
		/// </summary>
		private readonly List<string> _filePatterns;

		private bool _disposed = false;

		public CytaviaPrintService(ICytaviaPrintContext context)
		{
			Preconditions.CheckNotNull(context, nameof(context));

			_context = context;
			_logger = context.Logger;
			_messageHub = new MessageHub();
			_subscriptions = new List<Guid>();
			_ipcPreferedPort = Pelneto.Ipc.IpcHelper.GetPreferedPort(context.MyNetMqAddress);

			_filePatterns = new List<string>() { "cytavia_a4_*.pdf", "cytavia_a5_*.pdf", "cytavia_label_*.pdf" , "cytavia_a3_*.pdf"  };
			_deleteCandidates = new Dictionary<string, DateTime>();
			_lockDeleteCandidates = new object();

			_programEnd = new ManualResetEvent(false);
			_runFinished = new ManualResetEvent(false);

			// The group captures the text between "cytavia_" and the next underscore, e.g. "a4" from
			// "cytavia_a4_123.pdf". File names must keep this shape to get a queue.
			string printFileRegexPattern = @"^cytavia_([^_]+)_.+\.pdf$";

			var selectPrintQueueByFileName = new SelectPrintQueueByFileName(_logger, printFileRegexPattern);

			// GetPrintRequestQueue is handed over as the factory the dispatcher uses to build a
			// queue per definition.
			_printTaskDispatcher = new PrintTaskDispatcher(_context, _messageHub, selectPrintQueueByFileName, GetPrintRequestQueue);

			_fsController = new FsController(
				_printTaskDispatcher,
				_context,
				_messageHub,
				_logger,
				_context.MainCancellationToken);
		}
		/// <summary>
		/// Only PrintMethod.Pdfium gets a provider; any other method passes a null provider to
		/// PrintRequestQueue, and reportType is not read.
		/// </summary>
		private IPrintRequestQueue GetPrintRequestQueue(ReportTypeEnum reportType, PrintQueueDefinition printQueueDefinition)
		{
			IPrintProvider printProvider = null;
			if(printQueueDefinition.PrintMethod == PrintMethod.Pdfium)
			{
				printProvider = new PdfiumPrint(_logger);
			}
			return new PrintRequestQueue(printQueueDefinition.PrinterName, printProvider, _messageHub, _logger, _context.AlmReporter, _context.MainCancellationToken);
		}

		/// <summary>
		/// Prints the PDFs dropped in the watched folder until an IPC quit, a failed ping or the main
		/// cancellation; printed documents are swept every DeletePrintedDocumentsInterval.
		/// </summary>
		public CytaviaExitStatus Run()
		{
			const string op = nameof(CytaviaPrintService) + "." + nameof(Run);
			var ct = _context.MainCancellationToken;

			_ipcMessageServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
				_context.ApplicationVersion, _context.CurrentProcessId, ct, _ipcPreferedPort);
			_ipcMessageServer.Start();
			_ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted, _context.ManagerAddress,
				_ipcMessageServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion, _context.CurrentProcessId, ct);
			// Handlers are subscribed after the client exists, since the result and stats handlers
			// call _ipcClient.
			_subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(IpcMessageServer_MessageReceived));
			_subscriptions.Add(_messageHub.Subscribe<PingFailed>(IpcClient_PingFailed));
			_subscriptions.Add(_messageHub.Subscribe<PrintResultMessage>(PrintResultMessageReceived));

			// Old files are cleaned before the consumers and the folder controller start.
			CleanFilesAtStart();
			_printTaskDispatcher.RunConsumers();
			_fsController.Run();

			// Start and ready each get up to three attempts; a missing answer is only logged and
			// Run goes on.
			SendIpcMessage("start", op, _ipcClient.SendStart);
			SendIpcMessage("ready", op, _ipcClient.SendReady);
			if (_context.PingManagerEnabled)
			{
				_ipcClient.StartPingTask();
			}

			// Period in milliseconds, e.g. a 5-minute interval gives 300000; Elapsed runs on a
			// pool thread, hence the lock in DeletePrintedDocuments.
			using (var deleteTimer = new System.Timers.Timer(_context.DeletePrintedDocumentsInterval.TotalMilliseconds))
			{
				deleteTimer.Elapsed += (s, e) => DeletePrintedDocuments();
				deleteTimer.Start();
				_logger.LogStatus($"{op} nadgledam '{_context.DocumentPath}'");
				// Returns when Stop sets _programEnd or the main token is cancelled from
				// elsewhere.
				WaitHandle.WaitAny(new[] { _programEnd, ct.WaitHandle });
				deleteTimer.Stop();
			}

			// Stats and the stop message come before _runFinished is set, so Stop's wait covers
			// them.
			LogStats(_printTaskDispatcher.ReportStats());
			SendIpcMessage("stop", op, () => _ipcClient.SendStop(CytaviaExitStatus.Success));
			_runFinished.Set();
			return CytaviaExitStatus.Success;
		}

		#region Dispose
		public void Dispose()
		{
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SuppressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// A second call does nothing because of _disposed; disposing is not consulted, and the IPC
		/// server released here is created by Run.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Check to see if Dispose has already been called.
			if (!_disposed)
			{
				// unsubscribe from message hub
				foreach (var seq in _subscriptions)
				{
					_messageHub.Unsubscribe(seq);
				}

				_ipcMessageServer.GuardedDispose();
				_ipcMessageServer = null;

				_fsController.GuardedDispose();
				_fsController = null;

				_printTaskDispatcher.GuardedDispose();
				_printTaskDispatcher = null;

				_programEnd.GuardedDispose();
				_programEnd = null;

				_runFinished.GuardedDispose();
				_runFinished = null;

				_disposed = true;
			}
		}
		#endregion Dispose

		#region privates

		private void Quit()
		{
			// Stop waits up to 3 s for Run to finish, so it runs on a pool thread instead of
			// inside the hub handler that requested it.
			Task.Run(() =>
			{
				Stop();
			});
		}

		#region IPC
		private void IpcClient_PingFailed(PingFailed message)
		{
			_logger.LogError("Nema odgovora na ping. Prekidam rad.");
			Quit();
		}

		/// <summary>
		/// Retries only while the answer is null: with retries 3 the loop tests 2 and 1 as true and
		/// 0 as false, giving three calls in total; retries 1 means a single call.
		/// </summary>
		private void SendIpcMessage(string msg, string op, Func<CytaviaAnswer> f, int retries = 3)
		{
			var answer = f();
			while (answer == null && --retries > 0)
			{
				answer = f();
			}
			if (answer == null)
			{
				_logger.LogError(op + " nema odgovora na " + msg + " poruku !");
				return;
			}
			_logger.LogStatus(op + " " + msg + " OK");
		}

		private void PrintResultMessageReceived(CytaviaPrint.Infrastructure.PrintResultMessage message)
		{
			_messageHub.Publish(new LogEventMessage());
			lock (_lockDeleteCandidates)
			{
				_deleteCandidates[message.FileName] = message.CreationTimeUtc;
			}

			// Wait time is measured from the file's creation, e.g. created 10:00:00 and result at
			// 10:00:07 gives 7 s, reported as a PrintWaitElapsed event with the file name and
			// result.
			var now = DateTime.UtcNow;
			var elapsed = now - message.CreationTimeUtc;

			_ipcClient.SendCytaviaEvent(category: CytaviaEventCategory.Info, 
				type: CytaviaEventType.PrintWaitElapsed, 
				startTimeUtc: now, 
				elapsed: elapsed,
				exitCode: CytaviaExitStatus.Success, 
				param1: message.FileName, 
				param2: message.Result.ToString(CultureInfo.InvariantCulture),
				param3: "",
				param4: "");

			_logger.LogDebug($"{nameof(CytaviaPrintService)}.{nameof(PrintResultMessageReceived)} dodan {message.FileName} na popis za brisanje");
		}

		private void IpcMessageServer_MessageReceived(CytaviaMessage message)
		{
			var source = $"{nameof(CytaviaPrintService)}.{nameof(IpcMessageServer_MessageReceived)}";

			// Names the current thread after this handler for the log output.
			DefaultConfigSimple.SetDefaultCurrentThreadName(source);
			_logger.LogInfo($"{source} " + message.MsgType);
			switch (message.MsgType)
			{
				// Ping needs no action here, stats sends the dispatcher stats, quit starts
				// shutdown, and any other type is only logged.
				case "ping":
					break;
				case "stats":
					SendStatsToSyreLia();
					break;
				case "quit":
					Quit();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Sends the stats as JSON under the key "stats"; nothing is sent when the dispatcher,
		/// client or stats are null.
		/// </summary>
		private void SendStatsToSyreLia()
		{
			if (_printTaskDispatcher != null && _ipcClient != null)
			{
				var stats = _printTaskDispatcher.ReportStats();
				if (stats != null)
				{
					var str = JsonConvert.SerializeObject(stats);
					var msgServicePars = new Dictionary<string, string>
	                {
		                { "stats", str }
	                };
					_ipcClient.SendWithAbout("stats", msgServicePars);
				}
			}
		}
		#endregion IPC

		/// <summary>
		/// Stop program
		/// </summary>
		private void Stop()
		{
			// prekid mreznih operacija
			_ipcClient.StopPingTaskRequest();
			
			// zatvaranje petlje u MainLoop
			_programEnd.Set();

			// cekam da MainLoop zavrsi
			_runFinished.WaitOne(3000);

			// Runs after the wait whether Run finished or the 3 s timeout expired, since the
			// WaitOne result is not checked.
			_context.MainCancel();
		}

		private void CleanFilesAtStart()
		{
			var fsCleaner = new FsCleaner(_messageHub, _logger);
			fsCleaner.DeleteOldFiles(_context.DocumentPath, _context.DocumentsExpireInterval, _context.DocumentsToKeep, _filePatterns);
		}

		/// <summary>
		/// The first column is right-aligned to the longest Operation among entries with prints,
		/// e.g. "a4" and "label" give width 5; counts take 10 characters and both times 20.
		/// </summary>
		private void LogStats(Dictionary<ReportTypeEnum, IStatsData> printStats)
		{
			if (printStats != null)
			{
				var maxLenForOperation = 0;
				foreach (KeyValuePair<ReportTypeEnum, IStatsData> item in printStats)
				{
					var statsData = item.Value;
					if (statsData.Count > 0 && statsData.Operation.Length > maxLenForOperation)
					{
						maxLenForOperation = statsData.Operation.Length;
					}
				}
				var l = new List<string>();
				string formatStr = $"{{0,{maxLenForOperation.ToString()}}} {{1,10:#}} {{2,20}} {{3,20}}";
				string formatStrHeader = $"{{0,{maxLenForOperation.ToString()}}} {{1,10}} {{2,20}} {{3,20}}";

				foreach (KeyValuePair<ReportTypeEnum, IStatsData> item in printStats)
				{
					var statsData = item.Value;
					// Entries with no prints are skipped, which also keeps the average below from
					// dividing by zero.
					if (statsData.Count > 0)
					{
						var total = statsData.TotalElapsed;
						// Average from ticks, e.g. 3 prints totalling 9 s gives 3 s.
						var avg = new TimeSpan(total.Ticks / statsData.Count);
						l.Add(
							String.Format
							(
								CultureInfo.InvariantCulture,
								formatStr,
								statsData.Operation,
								statsData.Count.ToString("D", CultureInfo.InvariantCulture),
								statsData.TotalElapsed.ToString("hh\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture),
								avg.ToString("hh\\:mm\\:ss\\.fff", CultureInfo.InvariantCulture)
							)
					);
					}
				}
				// Nothing is logged when no entry had any prints.
				if (l.Count > 0)
				{
					_logger.LogInfo(
						"\n" + 
						String.Format
						(
							CultureInfo.InvariantCulture,
							formatStrHeader,
							"Vrsta",
							"Ispisa",
							"Ukupno vrijeme",
							"Prosjek"
						) +
					"\n" +
					String.Join("\n", l));
				}
			}
		}

		/// <summary>
		/// The lock is held for the whole deletion, so result handlers wait until the sweep ends;
		/// whether entries leave the dictionary is up to DeleteFileIf.
		/// </summary>
		private void DeletePrintedDocuments()
		{
			lock (_lockDeleteCandidates)
			{
				if (_deleteCandidates.Count > 0)
				{
					// The thread is named only when there is something to delete.
					Thread.CurrentThread.Name = $"{nameof(CytaviaPrintService)}." + nameof(DeletePrintedDocuments);
					var fsCleaner = new FsCleaner(_messageHub, _logger);
					fsCleaner.DeleteFileIf(_deleteCandidates, _context.DocumentPath, _context.DocumentsExpireInterval, _context.DocumentsToKeep, _filePatterns);
				}
			}
		}
		#endregion privates
	}
}
