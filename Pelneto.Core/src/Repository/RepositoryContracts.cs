using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace Pelneto.Repository
{
  /// <summary>
  /// A folder of content files with a folder for the removed ones (FilesystemRepository).
  /// </summary>
  public interface IFileRepository
  {
  }


  public interface IFilenameComparer
  {
    int Compare(string x, string y);
  }


  public interface IFileCompressor
  {
    bool Compress(string fileName);
  }


  /// <summary>
  /// Reads a date out of a file name: Disclose says whether it found one, Date holds it.
  /// </summary>
  public interface IDateDiscloser
  {
    bool Disclose(string fileName);
    DateTime Date { get; }
  }


  public delegate bool ExcludeContentFilter(string fileName);
}
