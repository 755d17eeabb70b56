/*
 * Two immutable notification payloads for received answers. One pairs an answer with its type
 * label. The other records an exception together with the answer type and the request and response
 * ids it belongs to. Both are sealed and set every property only in the constructor.
 */
using System;
using CezihContracts.EntIk;

namespace CezihContracts.Infrastructure
{
    public sealed class CezihAnswerReceiverAnswerReceived
    {
        public IAnswerTransferData Answer { get; private set; }
        public string AnswerType { get; private set; }

        public CezihAnswerReceiverAnswerReceived(IAnswerTransferData answer, string answerType)
        {
            Answer = answer;
            AnswerType = answerType;
        }
    }

    public sealed class CezihAnswerReceiverException
    {
        public string AnswerType { get; private set; }
        public string RequestId { get; private set; }
        public string ResponseId { get; private set; }
        public Exception Exception { get; private set; }

        public CezihAnswerReceiverException(string answerType, string requestId, string responseId, Exception e)
        {
            AnswerType = answerType;
            RequestId = requestId;
            ResponseId = responseId;
            Exception = e;
        }
    }
}
