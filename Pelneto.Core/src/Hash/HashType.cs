namespace Pelneto.Hash
{
  /// <summary>
  /// The hash algorithm Hasher computes; the other spellings callers use name the same algorithm.
  /// </summary>
  public enum HashType
  {
    MD5,
    SHA1,
    SHA256,
    SHA384,
    SHA512,
    SHA256_B64,
    Sha1TextBase64Url,
    SHA512Mng = SHA512,
    Sha256 = SHA256,
    Sha512 = SHA512,
    sha512 = SHA512
  }
}
