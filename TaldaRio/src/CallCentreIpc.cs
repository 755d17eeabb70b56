using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;

namespace TaldaRio
{
    public partial class CallCentre
    {
        /// <summary>
        /// The service's own IPC server (on the -a port) and its client to the manager (-m); the
        /// manager's "quit" and a failed ping stop the run.
        /// </summary>
        private void StartIpc(string op)
        {
            _ipcServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ApplicationVersion, _context.CurrentProcessId, _context.MainCancellationToken, _ipcPreferedPort);
            _ipcServer.Start();
            _ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ManagerAddress, _ipcServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion,
                _context.CurrentProcessId, _context.MainCancellationToken);
            _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(IpcMessageServer_MessageReceived));
            _subscriptions.Add(_messageHub.Subscribe<PingFailed>(IpcClient_PingFailed));
            SendIpcMessage("Start", op, _ipcClient.SendStart);
        }

        /// <summary>
        /// Unsent RacIzv answers are on their way again: the office software is told the station
        /// is ready.
        /// </summary>
        private void RacIzvReady()
        {
            if (_rmqConnector?.SendReady().Failure ?? true)
            {
                _logger.LogError("CallCentre.RacIzvReady: cannot send Ready");
            }
        }
    }
}
