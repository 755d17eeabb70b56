using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Pelneto.Config;
using Pelneto.Core;
using Pelneto.Extensions;
using Pelneto.Ipc;
using Pelneto.InternalMessages;
using Pelneto.IpcClient;
using Pelneto.Log;
using Pelneto.Net;
using Pelneto.Util;
using Easy.MessageHub;
using NetMQ;
using NetMQ.Sockets;
using Newtonsoft.Json;

namespace Pelneto.IpcServer
{
    // NetMQSocket je IDisposable
    public class SyreLiaMessageServer : ISyreLiaMessageServer , IIpcServer , IDisposable
    {
        #region needFull Dispose pattern

		/// <summary>
		/// The flag is only set on a disposing call, so a finalizer call leaves it false.
		/// </summary>
		private bool _disposed = false;
		
		/// <summary>
		/// Implement IDisposable.
		/// Do not make this method virtual.
		/// A derived class should not be able to override this method.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue
			// and prevent finalization code for this object
			// from executing a second time.
			GC.SuppressFinalize(this);
		}
		
		/// <summary>
		/// Dispose(bool disposing) executes in two distinct scenarios.
		/// If disposing equals true, the method has been called directly
		/// or indirectly by a user's code. Managed and unmanaged resources
		/// can be disposed.
		/// If disposing equals false, the method has been called by the 
		/// runtime from inside the finalizer and you should not reference 
		/// other objects. Only unmanaged resources can be disposed.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
            // Check to see if Dispose has already been called.
			if (_disposed)
				return;
			
            // zaustavi server ako već nije
            if (!_internalTokenSource.IsCancellationRequested)
            {
                // Cancelling first makes the receive loop exit before the socket is disposed
                // below.
                StopIpcServer();
            }
            
            if (disposing)
			{
                // The receive loop ends within one receive timeout; the socket is closed only
                // after it, never under a receive in progress.
                _ipcServerThread?.Join();
                _serverSocket.GuardedDispose();
                _serverSocket = null;
                _internalTokenSource.GuardedDispose();
				// Indicate that the instance has been disposed.
				_disposed = true;   
			}
		}

        #endregion
        // tko je sve spojen na managementServer?
		public Dictionary<string, SyreLiaMessageClient> IpcClients { get; private set; }
		
        private NetMQSocket _serverSocket;
        private Thread _ipcServerThread;

        // Gdje se mogu reći svima tko sam ja (program)
        public string MyAddress { get; private set; }
        public int MyPort { get; private set; }

        private readonly string _applicationName;
        private readonly string _currentRunId;
        private readonly int _programPid;
        private readonly IMessageHub _myMessageHub;
        private readonly ILogger _logger;
        private readonly CancellationToken _ct;
        private readonly Dictionary<string, string> _defaultAbout;
        // prefered port - probaj prvo s njime
        private readonly int _preferedPort;
        // koliko često provjeravati stop signal dok čekam na poruku
        private readonly TimeSpan _checkStopSignal = TimeSpan.FromMilliseconds(100);
        // koliko čekati kad šaljem poruku drugom programu da mi potvrdi primitak
        private readonly TimeSpan _answerWaitMax = TimeSpan.FromMilliseconds(2000);

        private readonly CancellationTokenSource _internalTokenSource;

        /// <summary>
        /// applicationName - jedinstveno ime aplikacije
        /// </summary>
        /// <param name="hub"></param>
        /// <param name="logger"></param>
        /// <param name="applicationName"></param>
        /// <param name="programPid"></param>
        /// <param name="preferedPort"></param>
        /// <param name="ct"></param>
        /// <param name="currentRunId"></param>
        public SyreLiaMessageServer(IMessageHub hub, ILogger logger,
                                        string applicationName, string currentRunId,
                                        int programPid, int preferedPort,
                                        CancellationToken ct)
        {
            _myMessageHub = hub;
            _logger = logger;
            _applicationName = applicationName;
            _currentRunId = currentRunId;
            _programPid = programPid;
            _preferedPort = preferedPort;
            IpcClients = new Dictionary<string, SyreLiaMessageClient>();
            
            // kreiraj internalTokenSource i tokenSource kao unija ct i internalTokenSource
            _internalTokenSource = new CancellationTokenSource();
            // Either the caller's token or StopIpcServer stops the receive loop.
            _ct = CancellationTokenSource.CreateLinkedTokenSource(ct, _internalTokenSource.Token).Token;
            // postavi defaultAbout
            _defaultAbout = new Dictionary<string, string>
            {
                {"Id", _currentRunId },
                {"Pid", _programPid.ToString(CultureInfo.InvariantCulture) }
            };
            //postavi socket i bind na addresu
            Init();
        }
        /// <summary>
        /// Snapshot of registered clients whose process is still running; returns null if the
        /// dictionary could not be copied.
        /// </summary>
        public List<SyreLiaMessageClient> GetLiveClients()
        {
            var result = new List<SyreLiaMessageClient>();
            List<SyreLiaMessageClient> clientsList = null;
            // The copy can throw while the server thread changes the dictionary, so it is retried
            // up to four times in all, 10 ms apart.
            const int tryNr0 = 3;
            const int waitMs0 = 10;
            int tryNr = tryNr0;
            do
            {
                try
                {
                    clientsList = new List<SyreLiaMessageClient>(IpcClients.Values);
                }
                catch ( System.Exception)
                {
                    Thread.Sleep(waitMs0);
                    continue;
                }
                break;
            } while (tryNr-- > 0);
            
            if (clientsList==null)
                return null;
            
            
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(GetLiveClients)}";
            foreach (var ipcClient in clientsList)
            {
                // A client with an empty or non-numeric Pid, which older programs that send no
                // Pid leave unset, cannot be checked and is left out.
                if (!int.TryParse(ipcClient.Pid, NumberStyles.Integer, CultureInfo.InvariantCulture, out int pid))
                    continue;
                try
                {
                    var process = Process.GetProcessById(pid);
                    if (process.HasExited)
                    {
                        _logger.LogDebug($"{source} process exited (pid={pid}) {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                        continue;
                    }
                    result.Add(ipcClient);
                }
                catch (Exception e)
                {
                    // A client whose process lookup fails is left out of the result, whatever the
                    // exception message is; only this case is logged.
                    if (e.Message.EndsWith("is not running.", StringComparison.Ordinal))
                    {
                        _logger.LogDebug($"{source} process exited (pid={pid}) {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                    }
                }
            }
    
            return result;
        }

        private void Init()
        {
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(Init)}";
            // A reply socket must answer each request before it can receive the next one.
            _serverSocket = new ResponseSocket();
            
            // Vraćam koji sam port stavio
            foreach (int port in NetHelper.DeterminePort(_preferedPort, "40000-50000"))
            {
                var userDefinedNetMqAddress = IpcHelper.GetNetMqAdress(port.ToString(CultureInfo.InvariantCulture));
                try
                {
                    // The first port that binds wins; the preferred port is tried according to
                    // DeterminePort.
                    _serverSocket.Bind(userDefinedNetMqAddress);
                    MyAddress = userDefinedNetMqAddress;
                    // ovo ću jednom poslati managementServeru - da kasnije zna kak se spojiti na mene
                    MyPort = port;
                    _logger.LogInfo($"{source} working on: " + MyAddress);
                    return;
                }
                catch (Exception)
                {
                    _logger.LogDebug($"{source} cannot bind to address: " + userDefinedNetMqAddress);
                }
            }
            
            // Thrown from the constructor when no port in the range can be bound.
            throw new ProgramException($"{source} cannot find port to bind");
        }
        public void Start()
        {
            // Runs the receive loop on a separate foreground thread, which keeps the process alive
            // until the loop stops.
            _ipcServerThread = new Thread(IpcServer);
            _ipcServerThread.Start();
        }
        /// <param name="forService"></param>
        /// <returns></returns>
        public LastEventAnswer GetLastEvent(CytaviaService forService)
        {
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(GetLastEvent)} {forService}";
            var msgType = forService.ToString();
            // Looks up the client dictionary by the enum's text, so it only matches clients whose
            // Name equals that text exactly.
            if ( !IpcClients.TryGetValue( msgType, out var toClient))
            {
                _logger.LogDebug($"{source} nije aktivan");
                return new LastEventAnswer(_logger);
            } 
            var msg = new CytaviaMessage("event", _defaultAbout, _applicationName);

            var answer = SendMessage(toClient.Address, msg);

            if (answer == null)
            {
                _logger.LogError($"{source} nisam dobio event od {toClient.Address}");
                return new LastEventAnswer(_logger);
            }

            var leAnswer = new LastEventAnswer(_logger);
            // The parse result is ignored; on failure the caller gets an answer with default
            // values.
            leAnswer.TryParse(answer);
            return leAnswer;
        }

        public void RequestStop()
        {
            SendStop();
        }
        /// <summary>
        /// Šalje quit poruku klijentima
        /// </summary>
        /// <param name="onlyToPrograms"></param>
        public void SendStop(HashSet<CytaviaService> onlyToPrograms = null)
        {
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(SendStop)}";
            // Copies the dictionary so the server thread can change it during the retries.
            var ipcClients = new List<SyreLiaMessageClient>(IpcClients.Values);
            if (ipcClients.Count==0)
            {
                _logger.LogInfo($"{source} nema servisa kojima treba poslati quit poruku");
            }

            var ipcClientsWhoWillFail = new List<SyreLiaMessageClient>();
            // At most 5 rounds with 200 ms between them, about 1 s of waiting in total.
            int tryNr = 5;
            int waitMs = 200;
            var msg = new CytaviaMessage("quit", _defaultAbout, _applicationName);
            if (onlyToPrograms!=null)
            {
                _logger.LogDebug($"{source} {string.Join(", ",onlyToPrograms)}");
                foreach (var ipcClient in ipcClients)
                {
                    if (onlyToPrograms.Contains(ipcClient.CytaviaService))
                        ipcClientsWhoWillFail.Add(ipcClient);
                }
            }
            else
                ipcClientsWhoWillFail = ipcClients;
            // Each round resends only to clients that neither acknowledged nor were found to have
            // exited.
            do
            {
                // pošalji poruku, u listi ostaju oni koji ju nisu primili
                ipcClientsWhoWillFail = SendMessageToClients(ipcClientsWhoWillFail, msg);
                
                // ako je sve poslano
                if (ipcClientsWhoWillFail.Count == 0)
                    break;
                
                // !!! Ovdje je bitno dati nekome vremena da se stigne ugasiti !!!
                Thread.Sleep(waitMs);
            } while(--tryNr >0);

            foreach (var ipcClient in ipcClientsWhoWillFail)
            {
                _logger.LogError($"{source} cannot send {msg.MsgType} to: {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
            }
        }
        /// <summary>
        /// Return set of clients who not received the message (they are likely finished...)
        /// </summary>
        /// <param name="clients"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private List<SyreLiaMessageClient> SendMessageToClients(List<SyreLiaMessageClient> clients, CytaviaMessage message)
        {
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(SendMessageToClients)}";
            var badClients = new List<SyreLiaMessageClient>();
            foreach (SyreLiaMessageClient ipcClient in clients)
            {
                _logger.LogDebug($"{source} {message.MsgType} to: {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                
                // A null answer means no reply within the wait time or a send error.
                if (SendMessage(ipcClient.Address, message) == null)
                {
                    // provjeri da proces u memoriji nije izašao
                    if (!string.IsNullOrWhiteSpace(ipcClient.Pid) && int.TryParse(ipcClient.Pid, out var pid))
                    {
                        try
                        {
                            var processToBeKilled = Process.GetProcessById(pid);
                            if (processToBeKilled.HasExited)
                            {
                                _logger.LogDebug($"{source} process exited (pid={pid}) {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                                continue;
                            }
                        }
                        catch (Exception e)
                        {
                            // A lookup failure with any other message keeps the client in the
                            // retry list.
                            if (e.Message.EndsWith("is not running.", StringComparison.Ordinal))
                            {
                                _logger.LogDebug($"{source} process exited (pid={pid}) {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                                continue;
                            }
                            
                            // ne znam o kojoj se grešci radi
                        }
                    }
                    badClients.Add(ipcClient);
                }
                else
                {
                    _logger.LogDebug2($"{source} received ack on {message.MsgType} from: {ipcClient.Name} [address={ipcClient.Address} id={ipcClient.Id}]");
                }
            }

            return badClients;
        }
        /// <summary>
        /// Zaustavlja IPC server
        /// </summary>
        public void StopIpcServer()
        {
            // Cancellation only; the receive loop notices it within one receive timeout (100 ms).
            _internalTokenSource.Cancel();
            _logger.LogInfo($"{nameof(SyreLiaMessageServer)} stop requested...");
        }
        
        /// <summary>
        /// Metoda samog servera da posalje odgovor klijentu
        /// </summary>
        public void SendAnswer(string type,Dictionary<string,string> content=null)
        {
            // gradi poruku
            var answer = new CytaviaAnswer(type, content);
            // pretvori poruku u string
            try
            {
                // Must follow each received request, or the reply socket cannot receive the next
                // one.
                _serverSocket.SendFrame(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)));
            }
            catch (Exception e)
            {
                _logger.LogException($"{nameof(SyreLiaMessageServer)}.{nameof(SendAnswer)}", e);
            }

        }
        /// <summary>
        /// metoda koja radi na zasebnom threadu i čeka poruke drugih programa
        /// </summary>
        private void IpcServer()
        {
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(IpcServer)}";
            DefaultConfigSimple.SetDefaultCurrentThreadName("IpcServer");
            // Each pass waits at most 100 ms for a request, so cancellation is noticed quickly.
            while (!_ct.IsCancellationRequested)
            {
                string messageString = string.Empty;
                try
                {
                    // čekanje će izaći najdulje nakon _checkStopSignal
                    _serverSocket.TryReceiveFrameString(_checkStopSignal, out messageString);
                    
                }
                catch (ObjectDisposedException)
                {
                    // nema smisla obrađivati signal - jednostavno izađi
                    break;
                }
                catch (Exception e)
                {
                    _logger.LogException("ServerSocket.ReceiveString", e);
                }
                // ako je zatraženo zaustavljanje, nema smisla gubiti vrijeme u obradi poruke
                if (_ct.IsCancellationRequested)
                {
                    break;
                }

                // A timed-out receive leaves the string empty, and no reply is owed then.
                if (string.IsNullOrWhiteSpace(messageString))
                    continue;
                
                // The ack goes out before the request is parsed, so even invalid messages get a
                // reply and the socket stays usable.
                SendAnswer("ack");
                    // imam poruku
                CytaviaMessage message = null;
                try
                {
                    message = JsonConvert.DeserializeObject<CytaviaMessage>(messageString);
                }
                catch(Exception e)
                {
                    _logger.LogException("messageString='" + messageString + "'", e);
                    continue;
                }

                if (message?.Content == null || message.Name == null)
                {
                    _logger.LogError(source + " neispravna poruka: " + messageString);
                    continue;
                }

                if (message.MsgType != "ping")
                {
                    _logger.LogDebug3("received message: " + messageString);        
                }
                else
                {
                    _logger.LogPing("received ping: " + messageString);        
                }

                var content = message.Content;
                if (!content.TryGetValue("Version", out var version)
                    || !content.TryGetValue("Address", out var clientAddress))
                {
                    _logger.LogError(source + " poruka bez Version ili Address od " + message.Name);
                    continue;
                }
                // "Pid" i "Id" ne šalju starije verzije programa
                string clientPid = string.Empty;
                // A missing Pid or Id leaves the value null, not empty, because TryGetValue
                // overwrites it.
                if (!content.TryGetValue("Pid", out clientPid))
                {
                    _logger.LogWarning("stara verzija programa " + message.Name);
                }
                string clientId = string.Empty;
                if (!content.TryGetValue("Id", out clientId))
                {
                    _logger.LogWarning(source + " stara verzija programa " + message.Name);
                }
                // trebam li slati poruku MessageHubu
                bool publishMessage = true;
                // ako klijent još nije poznat ili mu se promijenila adresa ili pid
                if (!IpcClients.TryGetValue(message.Name,out var ipcClient)
                    || ipcClient.Address != clientAddress || ipcClient.Pid != clientPid)
                {
                        if (!content.TryGetValue("Started", out var started))
                        {
                            _logger.LogError(source + " poruka bez Started od " + message.Name);
                            continue;
                        }
                        try
                        {
                            ipcClient = new SyreLiaMessageClient(message.Name,version,started, clientAddress, clientId, clientPid);
                        }
                        catch (Exception e)
                        {
                            _logger.LogException(source + " Started='" + started + "'", e);
                            continue;
                        }
                        // Only this thread writes the dictionary; readers on other threads copy it
                        // and retry when the copy fails.
                        IpcClients[message.Name] = ipcClient;
                }

                // If the sender did not set UtcCreated, this sets LastSeen to DateTime.MinValue.
                ipcClient.LastSeen = message.UtcCreated;
                switch (message.MsgType)
                    {
                    case "ping":
                        _logger.LogPing(message.Name + " poslao " + message.MsgType + " (verzija " 
                                        + version + "), pid=" + clientPid + ", address="
                                        + clientAddress + " id=" + clientId); 
                            //nema potrebe za publish-anjem ping-a
                            publishMessage = false;
                            break;
                        case "stop":
                            _logger.LogStatus(message.Name + " poslao " + message.MsgType 
                                              + " (verzija " + version + "), pid=" + clientPid 
                                              + ", address=" + clientAddress + " id=" + clientId);
                            // izbaci njegov IpcClient iz dictionary-ja
                            IpcClients.Remove(message.Name);
                            break;
                        case "card":
                        _logger.LogDebug2(message.Name + " poslao " + message.MsgType + " (verzija " 
                                          + version + "), pid=" + clientPid + ", address="
                                          + clientAddress + " id=" + clientId); 
                        // A card with no valid timestamp is dropped, and nothing is published for
                        // it.
                        if (!content.TryGetValue("Message", out var cardMessageTs))
                        {
                            _logger.LogError(source + " card bez Message od " + message.Name);
                            publishMessage = false;
                            break;
                        }
                            // obavezan ISO format s T i bez Z
                        CardOk ok;
                        try
                        {
                            ok = new CardOk{CardTested = DateTime.SpecifyKind(Util.DateTimeHelper.IsoStringToDateTime(cardMessageTs,false), DateTimeKind.Utc)};
                        }
                        catch (Exception e)
                        {
                            _logger.LogException(source + " Message='" + cardMessageTs + "'", e);
                            publishMessage = false;
                            break;
                        }
                            // A valid card is published only as CardOk, never as the raw message.
                            _myMessageHub.Publish(ok);
                        // Ne treba slati i samu poruku
                            publishMessage = false;
                            break;
                        // Unknown types, including "quit" and "event", are logged and passed on to
                        // the hub.
                        default:
                        _logger.LogInfo(message.Name + " poslao " + message.MsgType + " (verzija " 
                                        + version + "), pid=" + clientPid + ", address="
                                        + clientAddress + " id=" + clientId); 
                    break;
                    }

                    if (publishMessage)
                        _myMessageHub.Publish(message);
            } // loop
            
            _logger.LogStatus($"stopped");
            // Tells in-process subscribers that the receive loop has stopped.
            _myMessageHub.Publish(new IpcServerQuitMessage());
        }
        /// <summary>
        /// Šalje zadanu poruku na zadanu addresu i čeka odgovor (dohvat eventa ili kartice info)
        /// </summary>
        /// <param name="toAddress"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public CytaviaAnswer SendMessage(string toAddress, CytaviaMessage message)
        {
            // Opens a new request socket for every call and returns null on no reply, timeout or
            // error.
            Preconditions.CheckNotNull(message,nameof(message));
            var source = $"{nameof(SyreLiaMessageServer)}.{nameof(SendMessage)} toAddress=" + toAddress + " message=" + message.MsgType;
            try
            {
                // This renames whichever thread the caller runs on.
                DefaultConfigSimple.SetDefaultCurrentThreadName("SendMessage");
                toAddress= IpcHelper.PrepareTcpAddress(toAddress);
                using (var channel = new RequestSocket())
                {
                    channel.Connect(toAddress);
                    // pretvori message u poruku 
                    string jsonMessageStr = JsonConvert.SerializeObject(message);

                    // pošalji ju primatelju               
                    var msgBytes = new NetMQFrame(Encoding.UTF8.GetBytes(jsonMessageStr));
                    channel.SendFrame(msgBytes.Buffer);
                    
                    // čekaj odgovor ... RTT (time from sending to getting back)
                    _logger.LogDebug2($"{source} sent.");

                    // wait queue 
                    var timestampSend = DateTime.UtcNow;
                    // vrijeme zadnjeg zaprimljenog odgovora
                    DateTime lastReceivedTs = DateTime.MaxValue;
                    using (var answerStream = new MemoryStream())
                    {
                        bool timeoutReached = false;
                        var timeoutTs = timestampSend + _answerWaitMax;
                        // Polls every 5 ms until one frame arrives or 2000 ms have passed since
                        // sending.
                        do
                        {
                            var receivedResult = false;
                            byte[] receivedData = null;
                            try
                            {
                                receivedResult = channel.TryReceiveFrameBytes( out receivedData);
                            }
                            catch (Exception)
                            {
                            }
                            if (!receivedResult)
                            {
                                // ako je već nešto primljeno prekini petlju
                                if (lastReceivedTs < DateTime.MaxValue)
                                    break;
                                // ako nije, a već je isteklo vrijeme čekanja - end
                                if (DateTime.UtcNow > timeoutTs)
                                    break;
                                // kratko spavaj pa probaj ponovo
                                Thread.Sleep(5);
                                continue;
                            }

                            // primio nešto tj. primio sam sve!
                            if (receivedData != null)
                            {
                                lastReceivedTs = DateTime.UtcNow;
                                answerStream.Write(receivedData, 0, receivedData.Length);
                            }

                            if (!timeoutReached)
                            {
                                if (lastReceivedTs <DateTime.MaxValue)
                                    break;
                                if (DateTime.UtcNow > timeoutTs)
                                    break;
                                Thread.Sleep(5);
                            }
                        } while (true);

                        if (lastReceivedTs < DateTime.MaxValue)
                        {
                            var answerRTT = lastReceivedTs - timestampSend;
                            _logger.LogDebug2($"{source} received ack answerRTTinMs={answerRTT.TotalMilliseconds}");
                                // Returns null if the reply is not valid JSON for CytaviaAnswer.
                                return UnpackAnswer(Encoding.UTF8.GetString(answerStream.ToArray()));
                        }
                    }
                }
            }
            // socket iznimka se javlja kad drugi program ne čeka poruke
            // to se događa kad se gasi
            catch(Exception e)
            {
                _logger.LogException(source, e);
            }
            return null;
        }
        /// <summary>
        /// Convert received string into CytaviaAnswer object
        /// </summary>
        /// <param name="answerString"></param>
        /// <returns></returns>
        private CytaviaAnswer UnpackAnswer(string answerString)
        {
            // A parse error is logged and gives null, never an exception.
            CytaviaAnswer answer = null;
            try
            {
                answer = JsonConvert.DeserializeObject<CytaviaAnswer>(answerString);
            }
            catch(Exception e)
            {
                _logger.LogException($"{nameof(SyreLiaMessageServer)}.{nameof(UnpackAnswer)} answerString =" + answerString, e);
            }
            return answer;
        }
    }
}
