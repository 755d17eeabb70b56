namespace Pelneto.Hash
{
  /// <summary>
  /// The algorithm an AbstractHash works with, read from its name.
  /// </summary>
  public enum HashMethodUsed
  {
    None,
    Md5,
    Sha1,
    Sha384
  }
}
