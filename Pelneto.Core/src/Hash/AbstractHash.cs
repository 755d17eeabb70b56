/*
 * Computes hashes of files and strings, and stores file hashes in a text file of lines shaped
 * "hash <Prefix>name". Subclasses supply the algorithm through the abstract GetHash and
 * GenerateDigest overloads, and they can build on the protected GenerateFileHashes. That method
 * retries each file up to MaxRetries extra times and sleeps RetryTimeout milliseconds after each
 * failure. SaveToFile writes the dictionary that ReadFromFile loads back, and both use FileName
 * when no path is given. Static helpers map a HashMethodUsed value, or its case-insensitive name,
 * to a concrete provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Pelneto.Extensions;

namespace Pelneto.Hash
{
  /// <summary>
  /// Apstraktna klasa za generisanje Digestova za razli캜ite hash algoritme.
  /// </summary>
  public abstract class AbstractHash
  {
    protected internal const string FsumComment = ";";  // fsum uvodi komentare hash-a pomo캖u ";"

    #region Public overriden methods

    public abstract string GetHash(string fileName);

    public abstract Dictionary<string, string> GenerateDigest(string[] sourceFiles);

    public abstract string GenerateDigest(string source);

    #endregion

    #region Public properties
    public string FileName { get; protected set; }

    public string Prefix { get; protected set; }

    /// <summary>
    /// Negative values are ignored and the previous value is kept. A value of zero means a single
    /// attempt per file.
    /// </summary>
    public int MaxRetries
    {
      get { return _maxRetries; }
      protected set
      {
        if (value < 0) return;
        _maxRetries = value;
      }
    }

    /// <summary>
    /// Milliseconds passed to Thread.Sleep after each failed attempt. Negative values are ignored.
    /// </summary>
    public int RetryTimeout
    {
      get { return _retryTimeout; }
      protected set
      {
        if (value < 0) return;
        _retryTimeout = value;
      }
    }
    // Max broj poku코aja 캜itanja hasha - probno 캜itanje 5 puta 
    private int _maxRetries = 5; 

    // Vreme ve캜nja za ponovni poku코aj 캜itanja digest-a - probno 1/2 seknunde
    private int _retryTimeout = 500; 

    #endregion

    /// <summary>
    /// Metoda vra캖a dictionary sastavljen od parova vrednosti: fajl i odgovaraju캖i hash
    /// </summary>
    /// <param name="fileName"></param>
    /// <returns></returns>
    public Dictionary<string, string> ReadFromFile(string fileName)
    {
      // Any failure to read the file, including a missing file, yields an empty dictionary rather
      // than an exception.
      var result = new Dictionary<string, string>();

      string[] parameters;

      try
      {
        parameters = File.ReadAllLines(fileName);
      }
      catch
      {
        return result;
      }

      // Splitting a line on a space followed by Prefix gives the hash at index 0 and the file name
      // at index 1. Each data line must contain that separator.
      string[] separator = { " " + Prefix };

      foreach (var p in parameters)
      {
        var pTrimmed = p.Trim();

        // Blank lines and lines that start with the comment mark are skipped. A later line for the
        // same name replaces an earlier one.
        if (!string.IsNullOrWhiteSpace(pTrimmed) && !pTrimmed.StartsWith(FsumComment, StringComparison.InvariantCultureIgnoreCase))
        {
          var parameterParts = p.Split(separator, StringSplitOptions.RemoveEmptyEntries);
          var key = parameterParts[1];
          result[key] = parameterParts[0];
        }
      }

      return result;
    }
    /// <summary>
    /// Metoda vra캖a dictionary sastavljen od parova vrednosti: fajl i odgovaraju캖i hash
    /// </summary>
    /// <returns></returns>
    public Dictionary<string, string> ReadFromFile()
    {
      return ReadFromFile(FileName);
    }

    /// <summary>
    /// Writes to FileName and replaces its contents.
    /// </summary>
    public void SaveToFile(Dictionary<string, string> fileHashes)
    {
      SaveToFile(FileName, fileHashes);
    }

    public void SaveToFile(string fileName, Dictionary<string, string> fileHashes)
    {
      // ReSharper disable once PossibleNullReferenceException
      fileHashes.CheckNotNull(nameof(fileHashes));

      // The file is overwritten, since append is false. Entries whose hash is blank are skipped,
      // so they are absent when ReadFromFile loads the file again.
      using (StreamWriter sw = new StreamWriter(fileName, false))
      {
        foreach (var key in fileHashes.Keys)
        {
          var line = fileHashes[key];

          // ReSharper disable once InvertIf
          if (!string.IsNullOrWhiteSpace(line))
          {
            sw.WriteLine(line + " " + Prefix + key);
          }
        }
      }
    }

    /// <summary>
    /// Keys are lower-cased file names without folders, so two paths ending in the same name share
    /// one entry and the last one wins. Blank paths are skipped.
    /// </summary>
    protected Dictionary<string, string> GenerateFileHashes(string[] sourceFiles, HashAlgorithm hashClass)
    {
      // ReSharper disable once PossibleNullReferenceException
      sourceFiles.CheckNotNull(nameof(sourceFiles));

      var result = new Dictionary<string, string>(sourceFiles.Length);

      foreach (string f in sourceFiles)
      {
        if (!String.IsNullOrWhiteSpace(f))
        {
          // With the default MaxRetries of 5, the loop condition lets the body run six times in
          // all: one attempt plus five retries. Each failure is followed by a RetryTimeout sleep.
          var attempt = MaxRetries;
          bool success;

          do
          {
            try
            {
              result[Path.GetFileName(f).ToLowerInvariant()] = GetHash(f, hashClass);
              success = true;
            }
            catch
            {
              success = false;
              Thread.Sleep(RetryTimeout);
            }

            if (success)
            {
              break;
            }
          } while (attempt-- > 0);

          // After the last failed attempt the file is reported as a HashException, and no further
          // files are hashed.
          if (!success)
          {
            throw new HashException(string.Format(CultureInfo.InvariantCulture,"Ne mogu napraviti hash za datoteku {0}",f));
          }
        }
      }

      return result;
    }

    #region Namespace private static methodes

    protected static string GetHash(string fileName, HashAlgorithm hashClass)
    {
      // ReSharper disable once PossibleNullReferenceException
      hashClass.CheckNotNull(nameof(hashClass));

      try
      {
        using (FileStream stream = File.OpenRead(fileName))
        {
          // Lower-case hex with no dashes. An IOException is passed on to the caller, so the
          // retry loop in GenerateFileHashes tries the file again.
          return BitConverter.ToString(hashClass.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
        }
      }
      catch (IOException)
      {
        throw;
      }
    }

    /// <summary>
    /// GetHash returns lower-case hex, but the digest of a string is Base64 of the hash of its
    /// UTF-8 bytes.
    /// </summary>
    protected static string GenerateHashDigest(string source, HashAlgorithm hashClass)
    {
      source.CheckNotNull(nameof (source));
      hashClass.CheckNotNull(nameof (hashClass));

      // hash calculator works with bytes, do, we must encode the string value first
      byte[] array = Encoding.UTF8.GetBytes(source);
      return Convert.ToBase64String(hashClass.ComputeHash(array));
    }
    #endregion

    #region Static public methods

    /// <summary>
    /// Only Md5, Sha1 and Sha384 have providers. Any other value, None included, throws
    /// HashException.
    /// </summary>
    public static AbstractHash MapHashAlgorithmToProvider(HashMethodUsed hash)
    {
      switch (hash)
      {
        case HashMethodUsed.Md5:
          return new Md5();

        case HashMethodUsed.Sha1:
          return new Sha1();

        case HashMethodUsed.Sha384:
          return new Sha384();

        default:
          throw new HashException(NotIMplementedMessage);
      }
    }

    /// <summary>
    /// Name matching ignores case, so "sha1" gives Sha1. Text that cannot be parsed, null included,
    /// gives None instead of an exception.
    /// </summary>
    public static HashMethodUsed MapStringToHashAlgorithm(string hashAlgorithmValue)
    {
      try
      {
        return (HashMethodUsed)Enum.Parse(typeof(HashMethodUsed), hashAlgorithmValue, true);
      }
      catch
      {
        return HashMethodUsed.None;
      }
    }

    #endregion

    #region Static private members

    private const string NotIMplementedMessage = "Not implemented";
    #endregion
  }
}
