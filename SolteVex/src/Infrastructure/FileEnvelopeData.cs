/*
 * Two same-shaped records, one for sent and one for received files, each holding an id, file name,
 * user id and a TimeSpan.
 */
using System;

namespace SolteVex.Infrastructure
{
    public class SentFileToOdoo
    {
        public string Id { get; set; }
        public string FileName { get; set; }
        public TimeSpan Last { get; set; }
        public string UserId { get; set; }

    }

    public class ReceivedFileFromOdoo
    {
        public string Id { get; set; }
        public string FileName { get; set; }

        public TimeSpan Last { get; set; }
        public string UserId { get; set; }
    }
}
