using System.Threading.Tasks;
using Pelneto.FailureHandling;
using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;

namespace SolriVik
{
    public partial class CallCentre
    {
        /// <summary>
        /// The service's own IPC server (on the -a port) and its client to the SyreLia manager (-m);
        /// the manager's "quit" and a failed ping stop the run.
        /// </summary>
        void StartIpc(string op)
        {
            _ipcServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ApplicationVersion, _context.CurrentProcessId, _ct, _ipcPreferedPort);
            _ipcServer.Start();
            _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(IpcMessageServer_MessageReceived));
            _subscriptions.Add(_messageHub.Subscribe<PingFailed>(IpcClient_PingFailed));
            _ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ManagerAddress, _ipcServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion,
                _context.CurrentProcessId, _ct);
            SendIpcMessage("start", op, _ipcClient.SendStart);
        }

        /// <summary>
        /// Tells the server (RabbitMQ Ready) and the manager (IPC ready) that requests are consumed.
        /// </summary>
        async Task<Result> CezdlihReadyAsync()
        {
            var op = $"{nameof(CallCentre)}.{nameof(CezdlihReadyAsync)}";
            var res = await _rmqConnector.SendReadyAsync().ConfigureAwait(false);
            if (res.Success)
                SendIpcMessage("ready", op, _ipcClient.SendReady);
            return res;
        }
    }
}
