using Pelneto.InternalMessages;
using Pelneto.Ipc;
using Pelneto.IpcClient;
using SolteVex.Infrastructure.RabbitMq;

namespace SolteVex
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
        /// Login sends the Login again, Quit stops the run, any other action is answered with
        /// ERR_UNKNOWN_ACTION.
        /// </summary>
        private void RabbitConnector_ActionRequest(ActionRequest request)
        {
            _logger.LogInfo($"ActionRequest Action={request.Action} ServerId={request.ServerId}");
            if (request.Action == ActionDefinitions.LoginActionRequest)
                _rmqConnector.SendLogin();
            else if (request.Action == ActionDefinitions.QuitActionRequest)
                Quit();
            else
                _rmqConnector.SendError(ActionDefinitions.ErrUnknownActionRequest, request.Action);
        }
    }
}
