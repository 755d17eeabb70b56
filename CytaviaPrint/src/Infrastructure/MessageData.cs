using Pelneto.FileSystem;
using Pelneto.Log;
using Easy.MessageHub;
using System;

namespace CytaviaPrint.Infrastructure
{
    /// <summary>
    /// želim znati da li se ne možeprjvatiti neke promjene u direktoriju
    /// </summary>
    public class FsWatcherMessage
    {
        public string FsObject { get; set; }

        public FileSystem.FsEvent FsEventType { get; set; }

        public FsWatcherMessage(FileSystem.FsEvent eventType, string fsObject)
        {
            FsObject = fsObject;
            FsEventType = eventType;
        }
    }

    /// <summary>
    /// želim znati da li neki direktorij postoji
    /// </summary>
    public class PathExistsMessage
    {
        public string Path { get; set; }
        public bool PathExists { get; set; }
    }

    /// <summary>
    /// obavještavam da je završen job
    /// </summary>
    public class PrintResultMessage
    {
        public string FileName { get; set; }
        public DateTime CreationTimeUtc { get; set; }
        public int Result { get; set; }
        public string QueueName { get; set; }
    }

    /// <summary>
    /// obavještavam da je obrisana datoteka sa file systema
    /// </summary>
    public class FileDeleteMessage
    {
        /// <summary>
        /// FsCleaner.DeleteFileIf publishes this with the full path, and only after a successful
        /// delete; DeleteOldFiles deletes without publishing it.
        /// </summary>
        public string FileName { get; set; }
    }

    public class UnknownPrintQueueMessage
    {
        public string FileName { get; set; }
    }
}
