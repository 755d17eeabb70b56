/*
 * Immutable record of one reported problem: a description, a message id, message XML and message
 * parameters, each stored as given and read by the reporter when it builds its form payload.
 */
using System;

namespace Pelneto.ProblemReporter
{
    [Obsolete("Use AlmReportHandler")]

    public class Problem : IProblem
    {
        public string Description { get; private set; }

        public string IkMsgId { get; private set; }

        public string MessageXml { get; private set; }

        public string MessageParams { get; private set; }

        public Problem(string description, string ikMsgId, string messageXml, string messageParams)
        {
            this.Description = description;
            this.IkMsgId = ikMsgId;
            this.MessageParams = messageParams;
            this.MessageXml = messageXml;
        }
    }
}
