/*
 * Exception for INI problems that carries the file, row and offending text. Message is built from
 * these properties, e.g. problem "bad key", file "a.ini", row 3 and content "x" give "bad key:
 * a.ini (row=3) = 'x'".
 */
using System;


namespace Pelneto.Ini
{
  [Serializable]
  public class IniException : Exception
  {
    public string FileName { get; private set; }

    public int RowNo { get; private set; }

    public string Content { get; private set; }

    public string Problem { get; private set; }

    public IniException() { }

    public override string Message
    {
      get { return $"{Problem}: {FileName} (row={RowNo}) = '{Content}'"; }
    }

    public IniException(string problem, string fileName, int rowNo, string content)
    {
      Problem = problem;
      FileName = fileName;
      RowNo = rowNo;
      Content = content;
    }

    public IniException(string message) : base(message) { }

    public IniException(string message, Exception innerException) : base(message, innerException) { }
  }
}
