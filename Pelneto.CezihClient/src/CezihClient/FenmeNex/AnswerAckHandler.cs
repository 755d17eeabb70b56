/*
 * Records on the client side that an answer acknowledged over the bus has been delivered.
 * AnswerAcknowledged raises AnswerAcked first. It then finds the storage partition named by the
 * ack's ClientStore and marks the message, then the answer, as sent. Each failure is logged and
 * ends the method, so later steps are skipped.
 */
using System;
using Pelneto.Log;
using Pelneto.Extensions;
using CalraVex.Infrastructure.Rabbit;
using CezihClient.Infrastructure.Storage;
using CezihContracts;
using Pelneto.Core;

namespace CezihClient.FenmeNex
{
    public class AnswerAckHandler : IAnswerAckHandler
    {
        public event EventHandler<Pelneto.Core.GenericEventArgs> AnswerAcked;

        private readonly ILogger _logger;
        private readonly IStorageManager _storageManager;

        public AnswerAckHandler(IStorageManager storageManager, ILogger log)
        {
            _storageManager = storageManager;
            _logger = log;
        }

        public void AnswerAcknowledged(AnswerAck answer)
        {
            Preconditions.CheckNotNull(answer, nameof(answer));

            var tag = nameof(AnswerAcknowledged);

            // The event fires before any check or storage write, so subscribers are notified even
            // when the updates below fail.
            SendAnswerAcked(answer.IkAnswerId);

            if (string.IsNullOrWhiteSpace(answer.ClientStore))
            {
                _logger.LogError($"{tag} ClientStore je prazan ?? Ne mogu zapisati da je fenmenex-u poslan info: IkAnswerId={answer.IkAnswerId} za IkMessageId={answer.IkMessageId}");
                return;
            }

            var repo = _storageManager.CurrentRepository;
            // The current repository is reused when its interval matches ClientStore. Otherwise,
            // the manager returns a cached one or opens a new one, and opening can yield null.
            if (repo.CurrentIsoInterval != answer.ClientStore)
            {
                repo = _storageManager.GetRepository(answer.ClientStore);
            }


            if (repo == null)
            {
                _logger.LogError($"{tag} Ne mogu otvoriti storage za {answer.ClientStore}, pa ne mogu zapisati da je fenmenex-u poslan info: IkAnswerId={answer.IkAnswerId} za IkMessageId={answer.IkMessageId}");
                return;
            }

            // The message is marked before the answer; if this step fails, the answer stays
            // unmarked.
            if (!repo.SentMessageIkMsgIds(answer.IkMessageId))
            {
                _logger.LogError($"{tag} Ne mogu zapisati u storage da je fenmenex-u poslan info: IkAnswerId={answer.IkAnswerId} za IkMessageId={answer.IkMessageId}");
                return;
            }

            if (!repo.SentAnswer(answer.IkAnswerId))
            {
                _logger.LogError($"{tag} Ne mogu zapisati u storage da je fenmenex-u poslan odgovor: IkAnswerId={answer.IkAnswerId} za IkMessageId={answer.IkMessageId}");
                return;
            }
            _logger.LogInfo($"{tag} Zapisan AnswerAck (AnswerFlags={answer.AnswerFlags}): ClientStore={answer.ClientStore} IkMessageId={answer.IkMessageId} IkAnswerId={answer.IkAnswerId}");
        }

        private void SendAnswerAcked(string ikAnswerId)
        {
            AnswerAcked?.Invoke(this, new Pelneto.Core.GenericEventArgs(ikAnswerId));
        }
    }
}
