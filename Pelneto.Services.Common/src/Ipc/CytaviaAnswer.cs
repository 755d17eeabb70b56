/*
 * Reply sent back over IPC: an answer type plus string key/value content, stamped with the current
 * UTC time when constructed.
 */
using System;
using System.Collections.Generic;

namespace Pelneto.Ipc
{
    public class CytaviaAnswer
    {
        /// <summary>
        /// The type of answer
        /// </summary>
        public string AnswerType { get; set; }
        /// <summary>
        /// Answer content
        /// </summary>
        public Dictionary<string, string> Content { get; set; }
        public DateTime UtcCreated { get; set; }
        public CytaviaAnswer(string answerType, Dictionary<string, string> content)
        {
            AnswerType = answerType;
            Content = content;
            UtcCreated = DateTime.UtcNow;
        }
    }
}
