/*
 * Reports an unexpected message-processing problem in two ways. It sends an ALM report through the
 * context's reporter, with the message id, parameters and a payload built from the server id. It
 * also writes one error log line. That log text joins only the non-blank parts with newlines. For
 * example, description "timeout", id "42" and blank parameters give "Problem: timeout\n42".
 */
using System;
using Pelneto.Core.Alm;
using Pelneto.Extensions;
using CezihClient.Infrastructure;

namespace CezihClient
{
    public class UnexpectedProblemHandler : IUnexpectedProblemHandler
    {
        private readonly IFenmeNexContext _context;

        public UnexpectedProblemHandler(IFenmeNexContext context)
        {
            _context = context;
        }

        public void MessageProcessor_UnexpectedProblem(UnexpectedProblem problem)
        {
            Preconditions.CheckNotNull(problem, nameof(problem));

            var ikMsgId = problem.IkMsgId;
            var description = problem.Description;
            var messageParams = problem.MessageParams;

            // The ALM report is written before the log line and includes the id and parameters
            // even when they are blank.
            _context.AlmReporter.WriteAlmReport($"Id={ikMsgId}\r\nMessageParams={messageParams}\r\nPostPayload={FenmeNexHelper.MakePayload(problem.ServerId)}", AlmCategory.CezihMessageProcessor, "", "", description, default(DateTimeOffset), null, AlmReportEnum.ErrorAll);

            var builder = new System.Collections.Generic.List<string>();

            if (!string.IsNullOrWhiteSpace(description))
                builder.Add("Problem: " + description);

            if (!string.IsNullOrWhiteSpace(ikMsgId))
                builder.Add(ikMsgId);

            if (!string.IsNullOrWhiteSpace(messageParams))
                builder.Add("messageParams:\n" + messageParams);

            var detail = string.Join("\n", builder);

            _context.Logger.LogError($"{nameof(UnexpectedProblemHandler)} Error:" + "\n" + detail);
        }
    }
}
