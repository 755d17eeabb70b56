using System;

namespace Pelneto.Http
{
  /// <summary>
  /// Event argumenti za downloader
  /// </summary>
  public class DownloadEventArgs : EventArgs
  {
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="downloadUri">Download path</param>
    /// <param name="fileSize">Veli캜ina filea</param>
    /// <param name="downloadedSize">Veli캜ina downloada filea koji smo do sada pro캜itali</param>
    public DownloadEventArgs(Uri downloadUri, long fileSize, long downloadedSize) : 
      this(downloadUri, fileSize, downloadedSize, "")
    {
    }

    /// <summary>
    /// fileSize and downloadedSize are passed through as given; the downloader does not always put
    /// them in the same order.
    /// </summary>
    public DownloadEventArgs(Uri downloadUri, long fileSize, long downloadedSize, string fileName)
    {
      DownloadUri = downloadUri;
      FileSize = fileSize;
      DownloadedSize = downloadedSize;
      FileName = fileName;
    }

    #region Public properties...
    public Uri DownloadUri { get; private set; }

    public long FileSize { get; private set; }

    public long DownloadedSize { get; private set; }
    public string FileName { get; private set; }
    #endregion
  }
}
