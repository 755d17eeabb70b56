/*
 * Two immutable payloads tied to a sent message. One pairs the message with the exception raised
 * for it; the other pairs it with the answer received and that answer's type label. Both are
 * sealed and fill their properties only through the constructor, storing arguments unchecked.
 */
using System;
using CezihContracts.Entity;
using CezihContracts.EntIk;

namespace CezihContracts.Infrastructure
{
    public sealed class CezihMsgSenderException
    {
        public Exception Exception { get; private set; }
        public ICezihMessageEntity Message { get; private set; }

        public CezihMsgSenderException(ICezihMessageEntity msg, Exception e)
        {
            Message = msg;
            Exception = e;
        }
    }

    public sealed class CezihMsgSenderAnswerReceived
    {
        public ICezihMessageEntity Message { get; private set; }
        public IAnswerTransferData Answer { get; private set; }
        public string AnswerType { get; private set; }

        public CezihMsgSenderAnswerReceived(ICezihMessageEntity msg, IAnswerTransferData answer, string answerType)
        {
            Message = msg;
            Answer = answer;
            AnswerType = answerType;
        }
    }
}
