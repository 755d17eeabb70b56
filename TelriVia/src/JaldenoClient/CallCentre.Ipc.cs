using System.Diagnostics;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using Pelneto.InternalMessages;

namespace Pelneto.JaldenoClient
{
    public partial class CallCentre
    {
        /// <summary>
        /// IPC with SyreLia: the server on our own address (preferred port from -a) hands what it
        /// receives to the hub, where IpcMessageServer_MessageReceived takes it; the client talks to
        /// the manager (-m), announces the start and reports a failed ping through the hub.
        /// </summary>
        private void StartIpc(string op)
        {
            var pid = Process.GetCurrentProcess().Id;
            _subscriptions.Add(_messageHub.Subscribe<CytaviaMessage>(IpcMessageServer_MessageReceived));
            _subscriptions.Add(_messageHub.Subscribe<PingFailed>(IpcClient_PingFailed));
            _ipcServer = new CytaviaServiceMessageServer(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ApplicationVersion, pid, _context.MainCancellationToken, _ipcPreferedPort);
            _ipcServer.Start();
            _ipcClient = new CytaviaMessageClient(_messageHub, _logger, _context.CurrentRunId, _context.ProgramStarted,
                _context.ManagerAddress, _ipcServer.MyAddress, _context.ApplicationName, _context.ApplicationVersion, pid,
                _context.MainCancellationToken);
            _logger.LogInfo($"{op} ipc server={_ipcServer.MyAddress} manager={_context.ManagerAddress}");
            _ipcClient.SendStart();
        }
    }
}
