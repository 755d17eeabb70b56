using System;
using System.IO;  
using System.Net;  
using System.Text;  

namespace Pelneto.Http
{
  /// <summary>  
  /// RequestState class. This is used to pass data  
  /// for async callbacks. This is internal and  
  /// only used for holding temporary data  
  /// </summary>  
  internal class RequestState
  {
    private const int DefaultBufferSize = 1024;

    #region Public properties

    /// <summary>
    /// Velicina browsing buffera
    /// </summary>
    public int BufferSize { get; private set; }

    /// <summary>
    /// Buffer za citanje datoteke carri raw data
    /// </summary>
    public byte[] ReadBuffer { get; private set; }

    #region Buffer/Content....


    /// <summary>
    /// buffer progress for downloaded file
    /// </summary>
    public long ReadBufferProgress { get; set; }

    /// <summary>
    /// ako se procesira HTML, tekstualni buffer 
    /// </summary>
    public char[] CharBuffer { get; private set; }

    /// <summary>
    /// decoder za procesiranje html-a
    /// </summary>
    public Decoder DataDecoder { get; set; }
    #endregion


    #region Request/Response...
    public HttpWebResponse Response { get; set; }
    /// <summary>
    /// Nu쬹o za response Api se querija 
    /// </summary>
    public Stream ResponseStream { get; set; }

    public HttpWebRequest Request { get; set; }
    /// <summary>
    /// string buffer za potrebe API (kada se ne definisi putanja do filea)
    /// </summary>
    public StringBuilder RequestData { get; set; }
    #endregion


    #region Downloaded file Attributes...
    public string MimeType { get; set; }

    public DateTime LastModified { get; set; }

    public long FileSize { get; set; }

    public bool AcceptRanges { get; set; }

    public bool IsHtml { get; set; }
    #endregion

    #endregion

    #region Constructors

    /// <summary>
    /// Buffers are always 1024 long here; the downloader's _bufferSize has to stay at or below this
    /// or BeginRead overruns.
    /// </summary>
    public RequestState()
      : this(DefaultBufferSize)
    {
    }

    public RequestState(int bufferSize)
    {
      BufferSize = bufferSize;

      ReadBuffer = new byte[BufferSize];
      // The char buffer has the same length as the byte buffer, which is enough for single-byte
      // decoders; a decoder can yield at most one char per byte.
      CharBuffer = new char[BufferSize];
      RequestData = new StringBuilder("");
      // ASCII is the fallback when the response gives no usable encoding.
      DataDecoder = Encoding.ASCII.GetDecoder();
      LastModified = DateTime.MinValue;
    }

    #endregion
  }
}
