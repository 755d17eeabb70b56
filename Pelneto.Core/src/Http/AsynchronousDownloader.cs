/*
 * Downloads a URI with HttpWebRequest's asynchronous calls but blocks the calling thread until the
 * download is done. Get resets per-download state and calls StartDownload, which builds the
 * request, lets PreRequest veto it, starts BeginGetResponse and waits on _allDone.
 * StartDownloadCallback reads the headers once, prepares an optional text decoder and the target
 * file, and starts a chain of reads. NextBlockToReadCallBack then writes each block to the file or
 * to RequestData and raises DownloadStatus. Finishing, failures and the response timeout set
 * _allDone to release the caller. The callbacks share _readCallbackNo, _retries and the file
 * stream and writer fields.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

using Pelneto.Extensions;
using Pelneto.Html;

namespace Pelneto.Http
{
  /// <summary>
  /// Generic download class.
  /// </summary>
  public class AsynchronousDownloader : IDisposable
  {
    private const int DefaultBufferSize = 1024;
    private const int DefaultTimeout = 60000;
    private const int DefaultMaxRetries = 1;

    #region public events

    /// <summary>
    /// Event koji se izaziva kako se download procedira
    /// </summary>
    public event EventHandler<DownloadEventArgs> DownloadStatus;

    public event EventHandler<DownloadEventArgs> DownloadStarted;

    public event EventHandler<DownloadEventArgs> DownloadEnded;
    #endregion


    #region Constructor...
    /// <summary>
    /// Starts with a 1024-byte buffer, a 60000 ms response timeout and one allowed attempt.
    /// </summary>
    public AsynchronousDownloader()
    {
      _bufferSize = DefaultBufferSize;
      Timeout = DefaultTimeout;
      ThroughProxy = new Proxy();

      MaxRetries = DefaultMaxRetries;
      _retries = MaxRetries;

      _allDone = new ManualResetEvent(false);

      // dummy handlers da se ne treba NULL check-ati za svaki put
      DownloadStatus += (downloader, e) => { };
      DownloadStarted += (downloader, e) => { };
      DownloadEnded += (downloader, e) => { };
    }

    /// <summary>
    /// A bufferSize or timeout of zero or less keeps the default set by the parameterless
    /// constructor.
    /// </summary>
    public AsynchronousDownloader(int bufferSize, int timeout)
      : this()
    {
      if (bufferSize > 0)
      {
        _bufferSize = bufferSize;
      }

      if (timeout > 0)
      {
        Timeout = timeout;
      }
    }
    #endregion

    #region Public properties
    public Proxy ThroughProxy { get; private set; }

    /// <summary>
    /// Path to folder to save downloaded contents
    ///  ako se koristi DefaultDownloader.Execute FileName treba napuniti sa kompletnim puteom do zeljenog filea  
    /// </summary>
    public String SavePath { get; private set; }

    public string FileName { get; set; }

    /// <summary>
    /// MAX_RETRIES
    /// </summary>
    public int MaxRetries { get; private set; }

    /// <summary>
    /// Download timeout
    /// </summary>
    public int Timeout { get; private set; }

    #endregion

    /// <summary>
    /// Metoda za izvr코avanje download-a.
    /// </summary>
    /// <param name="uri">URI</param>
    /// <param name="savePath">Dowloads folder</param>
    public void Get(System.Uri uri, string savePath)
    {
      _uri = uri;
      SavePath = savePath;
      _readCallbackNo = 0;
      _downloadStream = null;
      _downloadStreamWriter = null;
      // A name derived from a previous response is cleared so this download derives its own. A
      // name set by the caller is kept and reused.
      if (FileName == _fileNameFromResponse)
      {
        FileName = null;
      }
      // Returns only after the download ends, fails or times out, because StartDownload waits on
      // _allDone.
      StartDownload();
    }

    private void StartDownload()
    {
      // Reset before each attempt, so the wait below blocks until this request's callbacks or the
      // timeout set the event. A 502 retry calls this method again from the callback thread.
      _allDone.Reset();

      RequestState requestState = new RequestState();

      try
      {
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_uri);
        ThroughProxy.SetProxy(request);

        // PreRequest can adjust the request or veto it. If it returns false, the method returns
        // without sending the request or waiting.
        if (PreRequest != null)
        {
          if (!PreRequest(request))
            return;
        }
        requestState.Request = request;

        IAsyncResult opaque = request.BeginGetResponse(StartDownloadCallback, requestState);

        // fire download started event
        DownloadStarted(this, new DownloadEventArgs(requestState.Request.Address, 0, 0));

        // The wait handle belongs to BeginGetResponse, so Timeout limits only the wait for the
        // response. If Timeout elapses first, TimeoutCallback aborts the request and releases the
        // wait.
        ThreadPool.RegisterWaitForSingleObject(opaque.AsyncWaitHandle, TimeoutCallback, request, Timeout, true);

        _allDone.WaitOne();
      }
      finally
      {
        // Runs after the wait is released, closing the response and the file writer however the
        // download ended.
        requestState.Response?.Close();
        _downloadStreamWriter?.Close();
      }
    }

    private void StartDownloadCallback(IAsyncResult asynchronousResult)
    {
      RequestState requestState = (RequestState)asynchronousResult.AsyncState;
      HttpWebRequest request = requestState.Request;
      HttpWebResponse httpWebResponse = null;
      try
      {
        httpWebResponse = (HttpWebResponse)request.EndGetResponse(asynchronousResult);

        requestState.Response = httpWebResponse;

        Stream currentStream = httpWebResponse.GetResponseStream();

        requestState.ResponseStream = currentStream;

        // ukoliko je prvi poziv NextBlockToReadCallBack metode napuni foljne atribute
        if (_readCallbackNo == 0)
        {
          requestState.MimeType = httpWebResponse.ContentType;
          requestState.LastModified = httpWebResponse.LastModified;
          // ContentLength is -1 when the server sends no length; NextBlockToReadCallBack then
          // reports the bytes read so far as the size.
          requestState.FileSize = httpWebResponse.ContentLength;
          requestState.AcceptRanges = string.Compare(httpWebResponse.Headers["Accept-Ranges"], "bytes", StringComparison.OrdinalIgnoreCase) == 0;
          requestState.IsHtml = HtmlHelper.IsHtmlContent(requestState.MimeType);

          if (requestState.IsHtml)
            // ukoliko je html content pripremi decoder, je se prvo cita data a onda upisuju (ukoliko se definise)
          {
            Encoding contentEncoding;

            // The Content-Encoding header is tried as an encoding name first, and the charset is
            // tried only when that header is blank. If neither gives a known encoding, the ASCII
            // decoder set by RequestState stays.
            if (!string.IsNullOrWhiteSpace(httpWebResponse.ContentEncoding))
            {
              // An unknown ContentEncoding name is ignored, as in the charset branch.
              try
              {
                contentEncoding = Encoding.GetEncoding(httpWebResponse.ContentEncoding);
                requestState.DataDecoder = contentEncoding.GetDecoder();
              }
              catch (ArgumentException) //ignore
              {
              }
            }
            else
            {
              string charSet = httpWebResponse.CharacterSet;

              if (!string.IsNullOrWhiteSpace(charSet))
              {
                try
                {
                  contentEncoding = Encoding.GetEncoding(charSet);

                  requestState.DataDecoder = contentEncoding.GetDecoder();
                }
                catch (ArgumentException) //ignore
                {
                }
              }
            }
          }

          // Without a caller-supplied name, the name comes from Content-Disposition or from the
          // URI and is joined to SavePath.
          if (string.IsNullOrWhiteSpace(FileName))
          {
            GetDownloadedFilename(httpWebResponse.Headers["Content-Disposition"]);
          }

          if (!String.IsNullOrWhiteSpace(FileName) && _downloadStream == null)
          {
            // Create truncates an existing file, so no old data remains after the download.
            _downloadStream = new FileStream(FileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            _downloadStreamWriter = new StreamWriter(_downloadStream);
          }
        }

        // Starts the read chain, in which each completed read schedules the next one in
        // NextBlockToReadCallBack.
        currentStream.BeginRead(requestState.ReadBuffer, 0, _bufferSize, NextBlockToReadCallBack, requestState);
      }
      catch (WebException ex)
      {
        // With the default MaxRetries of 1, _retries falls from 1 to 0 on the first WebException,
        // so no retry is made and the wait is released. Only the 502 message can lead to a retry.
        _retries--;

        if (ex.Message == "The remote server returned an error: (502) Bad Gateway.")
        {
          if (_retries > 0)
          {
            // The failed request is aborted and StartDownload runs again on this thread, blocking
            // it until the new attempt's own wait ends.
            requestState.Request.Abort();
            StartDownload();
          }
        }

        if (_retries < 1)
        {
          _allDone.Set();
        }
      }
      catch (IOException)
      {
        // Other failures only release the waiting caller; DownloadEnded is not raised.
        _allDone.Set();
      }
      catch (Exception)
      {
        _allDone.Set();
      }
    }

    private void NextBlockToReadCallBack(IAsyncResult asynchronousResult)
    {
      // Counts completed reads, which tells StartDownloadCallback that header setup is done.
      _readCallbackNo++;

      RequestState requestState = (RequestState)asynchronousResult.AsyncState;
      Stream responseStream = requestState.ResponseStream;
      int readBytes;
      try
      {
        // A failed EndRead closes the response and releases the caller. The file writer is then
        // closed by StartDownload's finally block.
        readBytes = responseStream.EndRead(asynchronousResult);
      }
      catch (Exception)
      {
        requestState.Response.Close();
        _allDone.Set();
        return;
      }

      if (readBytes > 0)
      {
        requestState.ReadBufferProgress += readBytes;

        var charactersCount = readBytes;

        if (requestState.IsHtml)
        {
          // The Decoder keeps state between calls, so a multi-byte character split across two
          // blocks is still decoded whole. charactersCount then counts characters, not bytes.
          charactersCount = requestState.DataDecoder.GetChars(requestState.ReadBuffer, 0, readBytes, requestState.CharBuffer, 0);
        }

        long fileSize = -1;

        // Example: with no Content-Length and 3000 bytes read so far, 3000 is reported as the
        // size.
        if (requestState.FileSize == -1)
        {
          fileSize = requestState.ReadBufferProgress;
        }
        else
        {
          fileSize = requestState.FileSize;
        }

        // fire download status event
        DownloadStatus(this, new DownloadEventArgs(_uri, requestState.ReadBufferProgress, fileSize,
          FileName));

        // Without a target file, the characters in CharBuffer are appended to RequestData instead.
        if (_downloadStreamWriter != null)
        {
          // upisi u _downloadStream
          if (requestState.IsHtml)
            lock (_downloadStreamLock)
            {
              _downloadStreamWriter.Write(requestState.CharBuffer, 0, charactersCount);
              _downloadStreamWriter.Flush();
            }
          else
            lock (_downloadStreamLock)
            {
              // For content that is not HTML, charactersCount still equals readBytes, so exactly
              // the bytes read are written.
              _downloadStream.Write(requestState.ReadBuffer, 0, charactersCount);
              _downloadStream.Flush();
            }
        }
        else
        {
          // dodaj u RequestState.Request.RequestData string builder
          requestState.RequestData.Append(new string(requestState.CharBuffer, 0, charactersCount));
        }

        try
        {
          // Requests the next block. An IOException from BeginRead ends the download here.
          responseStream.BeginRead(requestState.ReadBuffer, 0, _bufferSize, NextBlockToReadCallBack, requestState);
        }
        catch (IOException)
        {
          requestState.Response.Close();
          _allDone.Set();
        }
      }
      else
      // finished 
      {
        // A zero-byte read means the stream is finished. The response and file are closed before
        // DownloadEnded is raised.
        requestState.Response.Close();
        _downloadStreamWriter?.Close();
        _downloadStream?.Close();

        // fire download ended event
        DownloadEnded(this, new DownloadEventArgs(_uri, 0, requestState.ReadBufferProgress));

        _allDone.Set();
      }
    }

    /// <summary>
    /// The thread pool calls this with timedOut true only when no response arrived within Timeout.
    /// Aborting makes EndGetResponse throw a WebException in StartDownloadCallback.
    /// </summary>
    private void TimeoutCallback(object state, bool timedOut)
    {
      if (timedOut)
      {
        HttpWebRequest request = state as HttpWebRequest;
        if (request != null)
        {
          request.Abort();
          _allDone.Set();
        }
      }
    }

    protected string GetDownloadedFilename(string contentDisposition)
    {
      string filename;

      if (!String.IsNullOrWhiteSpace(contentDisposition))
      {
        // Takes the text after the first '=', dropping a leading quote if present.
        // Example: `attachment; filename="a.zip"` gives `a.zip"`, then TrimEnd gives "a.zip".
        filename = contentDisposition.Substring(contentDisposition.IndexOf('=') + 1).TrimStart('"');
        filename = filename.TrimEnd('"', ';');
      }
      else
      {
        // Without the header, the last segment of the URI path is used, so /files/a.zip gives
        // a.zip.
        int index = _uri.LocalPath.LastIndexOf("/", StringComparison.Ordinal);
        filename = _uri.LocalPath.Substring(index + 1);
      }

      // Drops any folder part carried by the header or the URI, so the file is created directly in
      // SavePath.
      filename = Path.GetFileName(filename);

      // Remembering the derived name lets Get tell it apart from a name the caller set.
      FileName = _fileNameFromResponse = Path.Combine(SavePath, filename);

      return FileName;
    }

    #region Dispose Pattern implementation

    /// <summary>
    /// PreRequest sees each request before it is sent, including a 502 retry. Returning false
    /// cancels it.
    /// </summary>
    public delegate bool PreRequestHandler(HttpWebRequest request);
    public PreRequestHandler PreRequest { get; set; }

    /// <summary>
    /// _disposed makes repeated calls do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        _downloadStreamWriter.GuardedDispose();
        _downloadStreamWriter = null;

        _downloadStream.GuardedDispose();
        _downloadStream = null;

        _allDone.GuardedDispose();
        _allDone = null;

        _disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region Private field...
    /// <summary>
    /// Signalled to release the thread that is blocked in StartDownload.
    /// </summary>
    private ManualResetEvent _allDone;
    private readonly int _bufferSize;

    private int _retries;
    private long _readCallbackNo = 0;

    private Uri _uri;
    private FileStream _downloadStream;
    private readonly Object _downloadStreamLock = new Object();
    private StreamWriter _downloadStreamWriter;
    /// <summary>
    /// The full path built by GetDownloadedFilename. Get compares FileName with it.
    /// </summary>
    private string _fileNameFromResponse;

    private bool _disposed = false;
    #endregion

  }
}
