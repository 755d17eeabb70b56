/*
 * Queues outgoing CEZIH message entities and sends them one at a time on a dedicated background
 * thread. EnqueueMessage adds to an unbounded BlockingCollection, and the thread started by Run
 * takes each message, checks it against the allowed-message filter, configures the IK agent for
 * its facility and team, and hands it to the send strategy. The strategy's callback stores the IK
 * id and publishes the message on the message hub, while rejections and failures are logged and
 * published as UnexpectedProblem. Pausing is decided by IMessageProcessorController and mirrored
 * into the _runPaused event that the thread waits on. SenderStop completes the queue, releases a
 * paused thread and waits for _runStopped, and Dispose calls SenderStop before disposing the
 * handles.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Xml;
using System.Collections.Generic;

using Newtonsoft.Json;
using Easy.MessageHub;
using CezihContracts.Entity;
using CezihContracts.EntIk;
using CezihContracts.Metadata;
using CezihSqlite.Repository;
using Pelneto.CezihSupport;
using Pelneto.Log;

using Pelneto.Core;
using Pelneto.Exceptions;
using Pelneto.Extensions;
using CezihClient.Config;
using CezihClient.Infrastructure;

namespace CezihClient.Cezih
{
    public class MessageProcessor : IMessageProcessor, IDisposable
    {
        /// <summary>
        /// Reset means paused and set means running; the thread blocks on it in Run, and it is
        /// created signaled so a new processor starts unpaused.
        /// </summary>
        private readonly ManualResetEvent _runPaused;
        private bool _disposed = false;
        private readonly ILogger _logger;
        private readonly IRepository _storageManager;
        private readonly IConversationAdapter _conversationAdapter;
        private readonly IConcreteSendCezihMessageStrategy _sendCezihMessageStrategyNMW;
        private readonly BlockingCollection<ICezihMessageEntity> _msgToSendQueue;
        /// <summary>
        /// Set by the processor thread as its last step after leaving the loop; SenderStop waits on
        /// it to know the thread has finished.
        /// </summary>
        private readonly ManualResetEvent _runStopped;
        /// <summary>
        /// The same token ends the loop, interrupts a blocking Take and makes EnqueueMessage
        /// complete the queue.
        /// </summary>
        private readonly CancellationToken _ctsToken;

        private readonly IExpireMessageStrategy _expireMessageStrategy;
        private readonly IConversationIdGenerationStrategy _conversationIdGenerationStrategy;
        private readonly IAllowedMessages _allowedMessagesFilter;

        private readonly IEntIk _ik;
        private readonly IMedicalFacilities _medicalFacilities;
        private readonly IAdvancedSecurityProvider _smartCard;
        private readonly IMessageProcessorController _messageProcessorController;
        private readonly IMessageHub _messageHub;

        //Cache for preparing IK WsHeader
        private string _lastMedicalFacilityId = null;
        /// <summary>
        /// Together with _lastMedicalFacilityId, lets PrepareIk skip reconfiguring _ik when
        /// consecutive messages share the same facility or team; only the processor thread reads or
        /// writes them.
        /// </summary>
        private string _lastMedicalTeam = null;

        /// <summary>
        /// Maps the pause flag onto _runPaused and returns the flag unchanged, so the SenderPaused
        /// getter can return it directly.
        /// </summary>
        private bool SetRunPaused(bool value)
        {
            if (value)
            {
                _logger.LogInfo("MessageProcessor.SenderPaused blokira rad.");
                _runPaused.Reset();
            }
            else
            {
                _logger.LogDebug("MessageProcessor.SenderPaused dozvoljava rad.");
                _runPaused.Set();
            }
            return value;
        }

        public bool SenderPaused
        {
            // Each read asks the controller again, and the controller may report false once its
            // pause interval has passed, so reading the property also resynchronises _runPaused.
            get { return SetRunPaused(_messageProcessorController.SenderPaused); }

            set
            {
                // Reads the state back from the controller instead of using value, because the
                // controller decides the effective state.
                _messageProcessorController.SenderPaused = value;
                SetRunPaused(_messageProcessorController.SenderPaused);
            }
        }


        public MessageProcessor(IMessageHub messageHub, IAdvancedSecurityProvider smartCard, IMedicalFacilities medicalFacilities,
            IConversationAdapter answerAdapter, IConversationIdGenerationStrategy conversationIdGenerationStrategy, IExpireMessageStrategy expireMessageStrategy, IAllowedMessages allowedMessagesFilter, IConcreteSendCezihMessageStrategy sendCezihMessageStrategyNMW,
            ILogger logger, IRepository storageManager, IEntIk myIk, IMessageProcessorController messageProcessorController, CancellationToken token)
        {
            _messageHub = messageHub;
            _smartCard = smartCard;
            _medicalFacilities = medicalFacilities;

            _conversationAdapter = answerAdapter;
            _conversationIdGenerationStrategy = conversationIdGenerationStrategy;
            _expireMessageStrategy = expireMessageStrategy;
            _allowedMessagesFilter = allowedMessagesFilter;
            _sendCezihMessageStrategyNMW = sendCezihMessageStrategyNMW;

            _logger = logger;
            _ctsToken = token;

            _msgToSendQueue = new BlockingCollection<ICezihMessageEntity>(); //Unlimited size because of messages comming from file
            _runStopped = new ManualResetEvent(false);
            _runPaused = new ManualResetEvent(true);
            _storageManager = storageManager;
            _ik = myIk;
            _messageProcessorController = messageProcessorController;
        }

        public IReadOnlyDictionary<CezihMessage, ITimeOperationStat> GetMessageStats()
        {
            return _sendCezihMessageStrategyNMW.GetMessageStats();
        }

        #region IMessageProcessor

        /// <summary>
        /// Each call starts a new named thread running the consumer loop and returns immediately.
        /// </summary>
        public void Run()
        {
            string logOp = "MessageProcessor.Run";

            Thread messageProcessorThread = new Thread(() =>
            {
                _logger.LogDebug("{0} started".F(logOp));

                // IsCompleted is true only after CompleteAdding has been called and the queue is
                // empty, so messages still queued at stop time are taken before the loop ends.
                while (!_ctsToken.IsCancellationRequested && !_msgToSendQueue.IsCompleted)
                {
                    if (SenderPaused)
                    {
                        _logger.LogInfo("{0} paused".F(logOp));
                        // The getter above has just reset the event, so this blocks until
                        // something sets it: the SenderPaused setter, a getter call that returns
                        // false, or SenderStop.
                        _runPaused.WaitOne();
                        _logger.LogInfo("{0} after pause".F(logOp));

                        // SenderStop releases a paused thread by setting the event, so
                        // cancellation must be checked again before taking another message.
                        if (_ctsToken.IsCancellationRequested)
                        {
                            break;
                        }
                    }

                    ICezihMessageEntity unsentMsg = null;

                    try
                    {
                        // Take blocks until a message arrives. It throws InvalidOperationException
                        // once the queue is completed and empty, and OperationCanceledException
                        // when the token fires; in both cases unsentMsg stays null and the loop
                        // condition decides whether to go on.
                        unsentMsg = _msgToSendQueue.Take(_ctsToken);
                    }
                    catch (InvalidOperationException)
                    {
                        //Vjerojatno je queue Completed
                    }
                    catch (OperationCanceledException)
                    {
                        //Vjerojatno je queue Cancelled
                    }
                    catch (Exception exTake)
                    {
                        _logger.LogException("MsgToSendQueue.Take", exTake);
                    }

                    if (unsentMsg != null)
                    {
                        _logger.LogInfo("{0} start za messageType={1} ServerCreated={2} ServerId={3}".F(logOp, unsentMsg.MessageType, unsentMsg.ServerCreated, unsentMsg.ServerId));

                        try
                        {
                            if (_allowedMessagesFilter.IsMessageAllowed(unsentMsg.MessageType))
                            {
                                // PrepareIk runs first so the IK agent carries this message's
                                // facility and team when the strategy sends it.
                                PrepareIk(unsentMsg);
                                SendMessageToCezih(unsentMsg);
                            }
                            else
                            {
                                // The flag is stored locally, and a problem is published either
                                // way. If storing fails, the report carries the message's IK id;
                                // otherwise it uses "Id=" plus the server id.
                                unsentMsg.MessageFlags = "NOT_ALLOWED";
                                //storage update message flags
                                bool storeResult = _storageManager.SetMessageFlags(unsentMsg.ServerId, unsentMsg.MessageFlags);

                                if (!storeResult)
                                {
                                    SendUnexpectedProblem(
                                        unsentMsg.IkMsgId,
                                        "Ne mogu zapisati MessageFlags u lokalni storage, lokacija: " + _storageManager.DataPath,
                                        unsentMsg.MsgXml,
                                        _conversationAdapter.ConvertMessageParamsToString(unsentMsg),
                                        unsentMsg.ServerId);
                                }
                                else
                                {
                                    string description = "{0}: message {1} not allowed for current role: {2} ! MessageID = {3}.".F(logOp, unsentMsg.MessageType, _allowedMessagesFilter.ForUserRole, unsentMsg.ServerId);
                                    SendUnexpectedProblem("Id=" + unsentMsg.ServerId, description, unsentMsg.MsgXml, _conversationAdapter.ConvertMessageParamsToString(unsentMsg), unsentMsg.ServerId);
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // Any exception reaching here, including the smart card exceptions
                            // rethrown by SendMessageToCezih, ends the loop. The thread then
                            // publishes QuitRequest and stops, and messages left in the queue are
                            // not sent.
                            _logger.LogException(logOp, ex);
                            break;
                        }
                    }
                }

                // Runs however the loop ended. _runStopped is set only after QuitRequest is
                // published, so SenderStop cannot return before that publish.
                LogOperationStats.Log(_logger, _sendCezihMessageStrategyNMW.GetMessageStats(), "Poruka");

                _messageHub.Publish(new QuitRequest());

                _runStopped.Set();

                _logger.LogInfo("{0} stopped".F(logOp));
            });

            messageProcessorThread.Name = logOp + " Dispatcher Thread";
            messageProcessorThread.Start();
        }

        /// <summary>
        /// Does nothing once disposed. Dispose calls this before setting _disposed, so the first
        /// Dispose still stops the thread.
        /// </summary>
        public void SenderStop(bool ensureEmptyQueue = true)
        {
            if (_disposed) { return; }

            string logOp = "MessageProcessor.SenderStop";

            _logger.LogDebug("{0} requested".F(logOp));

            //default delays
            int waitEmptyQueueIteration = 100;
            // With these defaults the polling below lasts at most 100 × 10 ms, about one second.
            int waitEmptyQueueDelay = 10;
            
             try
            {
                //If we should'n ensure empty queue, wait for T1 optimal time period for queue to empty.
                //If after T1 there are some stranded messages they will be forfeited.
                if (!ensureEmptyQueue)
                {
                    // Polls the queue count while the thread keeps taking messages, and stops as
                    // soon as the queue is empty or the iterations run out.
                    while (_msgToSendQueue.Count > 0 && waitEmptyQueueIteration-- > 0)
                    {
                        Thread.Sleep(waitEmptyQueueDelay);
                    }
                }

                // After this, TryAdd in EnqueueMessage throws InvalidOperationException and
                // returns false, and Take ends once the queue is empty.
                _msgToSendQueue.CompleteAdding();

                //If we should ensure empty queue, stranded messages will be taken from queue and forfeited
                if (ensureEmptyQueue)
                {
                    // Discarding the remaining messages empties the queue, so IsCompleted becomes
                    // true and the loop can end.
                    EmptyQueue();
                }
            }
            catch (ObjectDisposedException)
            {
                //ignore
            }
            catch (Exception e)
            {
                _logger.LogException(logOp + " EmptyQueue", e);
            }

            //Ulazak u skladistenje pauziranih poruka.. suvisno je ispitivati da li je nesto u listi kad vec namjeravamo upisati...
            _runPaused.Set();

            //Cekaj max 10 sekundi da se obrisu podaci na svim konektorima i da dodje poruka iz consumera da je sve obrisano
            bool res = false;

            try
            {
                // The total wait is at most 15 seconds: 10 here, then 5 more below if the first
                // wait times out. A disposed handle is taken as already stopped, and the result of
                // the second wait is not checked.
                res = _runStopped.WaitOne(10 * 1000); //T2
            }
            catch (ObjectDisposedException)
            {
                //MessageProcessor.SenderStop: WaitHandle cannot be accessed because it is closed.
                res = true;
            }
            catch (Exception e)
            {
                _logger.LogException(logOp + " RunStopped.WaitOne.1", e);
            }

            if (!res)
            {
                try
                {
                    _runStopped.WaitOne(5 * 1000); //T3
                }
                catch (ObjectDisposedException) { }
                catch (Exception e)
                {
                    _logger.LogException(logOp + " RunStopped.WaitOne.2", e);
                }
            }
        }

        #endregion

        public string GetStats()
        {
            // Serializes the same statistics dictionary that GetMessageStats returns, using
            // Json.NET.
            return JsonConvert.SerializeObject(_sendCezihMessageStrategyNMW.GetMessageStats());
        }

        #region Enqueue

        public bool EnqueueMessage(ICezihMessageEntity msg)
        {
            Preconditions.CheckNotNull(msg, nameof(msg));

            string logOp = "MessageProcessorEnqueueMessage";

            try
            {
                // A zero timeout means the call never waits. After CompleteAdding, TryAdd throws
                // InvalidOperationException, which is caught below, so the method returns false.
                if (_msgToSendQueue.TryAdd(msg, 0, _ctsToken))
                {
                    _logger.LogInfo(logOp + " serverId=" + msg.ServerId + " serverCreated=" + msg.ServerCreated);
                    return true;
                }
                else
                {
                    _logger.LogError(logOp + " Ne mogu dodati poruku u queue !!! serverId=" + msg.ServerId + " serverCreated=" + msg.ServerCreated);
                }
            }
            catch (OperationCanceledException)
            {
                // Once the token is cancelled, completing the queue makes later enqueue attempts
                // fail at once and lets the consumer loop finish.
                _msgToSendQueue.CompleteAdding();
            }
            catch (ObjectDisposedException)
            {
                //ignore
            }
            catch (InvalidOperationException)
            {
                //ignore
            }

            return false;
        }

        #endregion

        #region Private

        private void EmptyQueue()
        {
            try
            {
                ICezihMessageEntity msg;
                // Discarded messages get no storage update and no notification.
                while (_msgToSendQueue.TryTake(out msg, 0))
                {
                    //ignore
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        //Handling the error when the message is rejected through generated answer
        private void MakeGeneratedAnswer(ICezihMessageEntity message, string description)
        {
            //It is certain that the IDs of 034 and error messages must be different.Hopefully, the error stays the same and only the ID should be reported.
            message.IkMsgId = _conversationIdGenerationStrategy.GetMessageId();

            // The new id is assigned before MarkMessageSent so that the storage entry and the
            // published problem carry the same id.
            _logger.LogError(description + ", ik_msg_id=" + message.IkMsgId + "\n");

            MarkMessageSent(message); //Stores sent flag to storage                

            //Also, we should send an answer about "unexpected" error
            SendUnexpectedProblem(message.IkMsgId, description, message.MsgXml, _conversationAdapter.ConvertMessageParamsToString(message), message.ServerId);
        }


        private void PrepareIk(ICezihMessageEntity unsentMsg)
        {
            // When the organization lookup returns null, the cache is not updated, so the next
            // message retries the lookup while _ik keeps its previous organization. For example,
            // facilities A, A, B configure _ik twice.
            if (string.IsNullOrWhiteSpace(_lastMedicalFacilityId) || unsentMsg.MedicalFacilityId != _lastMedicalFacilityId)
            {
                var org = _medicalFacilities.GetOrganization(unsentMsg.MedicalFacilityId);
                if (org != null)
                {
                    _ik.SetHCAgentOrganizationConfiguration(org);
                    _lastMedicalFacilityId = unsentMsg.MedicalFacilityId;
                }
            }

            // A null or blank team never becomes a usable cache value, so messages without a team
            // call SetHCAgentMedicalTeam every time.
            if (string.IsNullOrWhiteSpace(_lastMedicalTeam) || unsentMsg.MedicalTeam != _lastMedicalTeam)
            {
                _ik.SetHCAgentMedicalTeam(unsentMsg.MedicalTeam);
                _lastMedicalTeam = unsentMsg.MedicalTeam;
            }
        }
        /// <summary>
        /// Runs the guards in this order: missing XML, storno disabled, expired, cancelled or
        /// paused, changed smart card. Only then does it call the send strategy.
        /// </summary>
        private void SendMessageToCezih(ICezihMessageEntity message)
        {
            string logOp = "MessageProcessor.SendMessageToCezih ServerId=" + message.ServerId;

            _logger.LogDebug(logOp + " start");

            #region initial guards
            try
            {
                // A null Xml leads to a generated answer: a new id, a sent mark in storage and a
                // published problem. An exception while reading Xml is only logged, and the
                // message is not marked.
                if (message.Xml == null)
                {
                    MakeGeneratedAnswer(message, logOp + ": xml problem. Poruku ignoriram !");
                    return;
                }
            }
            catch (Exception e)
            {
                _logger.LogException($"{logOp} Poruku ignoriram !", e);
                return;
            }

            // storno check global feature
            if (_expireMessageStrategy.IsStornoDisabled(message))
            {
                // Takes the stornoed message's type name from /Storno/TipPoruke, only to word the
                // description.
                string messageTypeName = message.Xml.SelectSingleNode("/Storno/TipPoruke").FirstChild.Value;
                MakeGeneratedAnswer(message, logOp + ": Nije dozvoljeno storniranje " + messageTypeName + " poruka. Poruku ignoriram !");
                return;
            }

            // expired messages check
            try
            {
                if (_expireMessageStrategy.IsExpired(message))
                {
                    MakeGeneratedAnswer(message, logOp + ": Istekao dozvoljeni interval za slanje poruke. Poruku ignoriram !");
                    return;
                }
            }
            catch (Exception e)
            {
                SendUnexpectedProblem(string.Empty, logOp + ": Ignoriram poruku: " + e.Message, message.MsgXml, _conversationAdapter.ConvertMessageParamsToString(message), message.ServerId);
            }

            // Returning here leaves the message out of the queue, since it was already taken and
            // is not put back.
            if (_ctsToken.IsCancellationRequested || SenderPaused) { return; }

            // A null security provider skips the card check entirely.
            if (_smartCard != null)
            {
                // CheckCardId returning false means the inserted card differs from the one present
                // at startup. The problem is published with an empty IK id and nothing is sent.
                if (!_smartCard.CheckCardId())
                {
                    string sMsg = "{0} umetnuta kartica promijenjena. Kad je program pokrenut kartica je bila {1}".F(logOp, _smartCard.CardId);
                    _logger.LogError(sMsg);
                    SendUnexpectedProblem(
                        string.Empty, sMsg, message.MsgXml, _conversationAdapter.ConvertMessageParamsToString(message), message.ServerId);
                    return;
                }
                else
                {
                    _logger.LogInfo($"{logOp}. Kartica OK.");
                }
            }

            #endregion

            try
            {
                // Checked again right before sending, because the card check above may take time
                // during which a pause or cancellation can arrive.
                if (_ctsToken.IsCancellationRequested || SenderPaused) { return; }

                // The callback receives the IK message id. A null or blank id records nothing but
                // still returns true; false is returned only if recording the id throws.
                _sendCezihMessageStrategyNMW.ExecuteStrategy(message.MessageType, message, msgId =>
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(msgId))
                        {
                            //The IK id must be saved in the message in any case!
                            message.IkMsgId = msgId;
                            message.Sent2ik = DateTime.UtcNow;

                            _logger.LogInfo(logOp + " ikMsgId=" + message.IkMsgId);

                            // Storage is updated before subscribers are notified that the message
                            // was sent.
                            MarkMessageSent(message);

                            //Send msg to ikSender to notify EVO though service 1190 - defaultHandling
                            SendMessageSent(message);
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        SendUnexpectedProblem(message.IkMsgId, ex.Message, message.MsgXml, _conversationAdapter.ConvertMessageParamsToString(message), message.ServerId);
                        return false;
                    }
                });
            }
            catch (SmartCardException)
            {
                // Smart card exceptions propagate to Run, which stops the processor thread. Every
                // other send exception is reported here, and the loop moves on to the next
                // message.
                throw;
            }
            catch (SmartCardChangedException)
            {
                throw;
            }
            catch (Exception exSend)
            {
                SendUnexpectedProblem(message.IkMsgId, exSend.Message, message.MsgXml, _conversationAdapter.ConvertMessageParamsToString(message), message.ServerId);
            }
        }

        /// <summary>
        /// Reports a problem when the storage call returns false; the caller carries on either way.
        /// </summary>
        private void MarkMessageSent(ICezihMessageEntity message)
        {
            //save already sent info
            if (!_storageManager.SentMessage(message.ServerId, message.IkMsgId))
            {
                SendUnexpectedProblem(message.IkMsgId,
                    "Ne mogu zapisati info da je poruka poslana u lokalni storage, lokacija: " + _storageManager.DataPath,
                    message.MsgXml,
                    _conversationAdapter.ConvertMessageParamsToString(message),
                    message.ServerId);
            }
        }

        //PubSub izmedju Message processorai Message sendera u smislu informiranja da je sljedeca poruka poslana
        //Na svaku se subscriba IkSender i evo obavjestava centralu (stranica lokalnog ink storagea)
        //Zasto ne vratim jednostavno ik msgejd? Zato sta je namjera komunikacija preko message huba (ne zavise teo od metoda itd)..
        private void SendMessageSent(ICezihMessageEntity message)
        {
            try
            {
                // The message entity itself is the published payload, and hub exceptions are
                // logged, not passed to the caller.
                _messageHub.Publish(message); //Publishes to all subscribers
            }
            catch (Exception e)
            {
                _logger.LogException("SendMessageSent", e);
            }
        }

        private void SendUnexpectedProblem(string ikMsgId, string description, string messageXml, string messageParams, string serverId = "")
        {
            // Logged before publishing, so the description is recorded even when the publish
            // throws.
            _logger.LogError(description);
            try
            {
                _messageHub.Publish(new UnexpectedProblem(ikMsgId, description, messageXml, messageParams, serverId));
            }
            catch (Exception e)
            {
                _logger.LogException("IkMsgId=" + ikMsgId + " Description=" + description + " messageParams=" + messageParams, e);
            }
        }

        #endregion

        #region IDisposable 
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// SenderStop runs before the handles are disposed, so the processor thread has stopped or
        /// had its wait expire by then.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) return;

            //Thread stop
            SenderStop();//Blocks until sending is complete and queue emptyed .. .

            _runStopped?.GuardedDispose();
            _runPaused?.GuardedDispose();
            _msgToSendQueue?.GuardedDispose();

            _disposed = true;
        }

        #endregion
    }
}
