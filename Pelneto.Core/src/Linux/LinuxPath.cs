/*
 * String-only helpers for '/'-separated paths that mirror parts of System.IO.Path without touching
 * the file system. Blank or null inputs give an empty string or false instead of an exception.
 * Every multi-part Combine folds its arguments left through the two-argument Combine.
 */
using Pelneto.Extensions;


namespace Pelneto.Linux
{

  /// <summary>
  /// Linux priprema za cross platform primjenu
  /// </summary>
  public static class LinuxPath
  {
    public const string RootDirectory = "/";
    public const char DirectorySeparatorChar = '/';
    public const char ExtensionSeparatorChar = '.';

    public static string Combine(params string[] paths)
    {
      if (paths == null) {
        return string.Empty;
      }

      var ln = paths.Length;

      switch (ln) {
        case 0:
          return string.Empty;

        case 1:
          return string.IsNullOrWhiteSpace(paths[0]) ? string.Empty : paths[0];

        case 2:
          return Combine(paths[0], paths[1]);
      }

      // Three or more parts fold left: ("a","b","c") becomes Combine(Combine("a","b"),"c"), which
      // gives "a/b/c".
      var p = Combine(paths[0], paths[1]);

      for (var i = 2; i < ln; i++) {
        p = Combine(p, paths[i]);
      }

      return p;
    }
    
    public static string Combine(string path1, string path2, string path3, string path4)
    {
      return Combine(Combine(path1, path2, path3), path4);
    }

    public static string Combine(string path1, string path2, string path3)
    {
      return Combine(Combine(path1, path2), path3);
    }

    public static string Combine(string path1, string path2)
    {
      // Blank parts are dropped, and exactly one '/' joins the two: "a/"+"/b", "a"+"/b" and
      // "a"+"b" all give "a/b". Unlike Path.Combine, a path2 that starts with '/' does not discard
      // path1.
      if (string.IsNullOrWhiteSpace(path1)) {
        return string.IsNullOrWhiteSpace(path2) ? string.Empty : path2;
      }

      if (string.IsNullOrWhiteSpace(path2)) {
        return path1;
      }

      if (path1.IsLastChar(LinuxPath.DirectorySeparatorChar)) {
        if (path2.IsFirstChar(LinuxPath.DirectorySeparatorChar)) {
          return path1 + path2.Substring(1);
        }

        return path1 + path2;
      }

      if (path2.IsFirstChar(LinuxPath.DirectorySeparatorChar)) {
        return path1 + path2;
      }

      return path1 + LinuxPath.DirectorySeparatorChar + path2;
    }

    /// <summary>
    /// Same like Windows Path.GetFileName
    /// </summary>
    public static string GetFileName(string path)
    {
      if (string.IsNullOrWhiteSpace(path)) {
        return string.Empty;
      }
      
      // A trailing '/' marks a directory, so there is no file name; "/var/log/app.txt" gives
      // "app.txt".
      if (path.IsLastChar(DirectorySeparatorChar)) {
        return string.Empty;
      }
      
      var index = path.LastIndexOf(DirectorySeparatorChar);
      
      if (index < 0) {
        return path;
      }

      return path.Substring(index + 1);
    }

    public static string GetDirectoryName(string path)
    {
      if (string.IsNullOrWhiteSpace(path)) {
        return string.Empty;
      }
      
      // "/var/log/a" gives "/var/log", "/var" gives "/", and "var" gives an empty string.
      var index = path.LastIndexOf(DirectorySeparatorChar);
      
      if (index < 0) {
        return string.Empty;
      }

      if (index == 0) {
        return DirectorySeparatorChar.ToString();
      }

      return path.Substring(0, index);
    }

    public static string GetExtension(string path)
    {
      if (string.IsNullOrWhiteSpace(path)) {
        return string.Empty;
      }

      if (path.IsLastChar(ExtensionSeparatorChar)) {
        return string.Empty;
      }

      // The last '.' decides, so "x.tar.gz" gives "gz"; a path ending in '.' gives an empty
      // string.
      var index = path.LastIndexOf(ExtensionSeparatorChar);
      
      if (index < 0) {
        return string.Empty;
      }

      return path.Substring(index + 1);
    }

    public static string GetFileNameWithoutExtension(string path)
    {
      var fileName = GetFileName(path);

      if (string.IsNullOrWhiteSpace(fileName)) {
        return string.Empty;
      }

      // A name that starts with '.', such as ".bashrc", gives an empty string. Otherwise only the
      // last extension is removed, so "a.tar.gz" gives "a.tar".
      if (fileName.IsFirstChar(ExtensionSeparatorChar)) {
        return string.Empty;
      }

      var indexOf = fileName.LastIndexOf(ExtensionSeparatorChar);
      
      if (indexOf < 0) {
        return fileName;
      }

      return fileName.Substring(0, indexOf);
    }

    public static bool IsPathRooted(string path)
    {
      if (string.IsNullOrWhiteSpace(path)) {
        return false;
      }
      
      return path.IsFirstChar(DirectorySeparatorChar);
    }
  }
}
