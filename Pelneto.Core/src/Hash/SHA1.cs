using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Pelneto.Hash
{
    /// <summary>
    /// Fixes the SHA1 algorithm for the AbstractHash operations. The default hash file name is
    /// "sha1.hash" and the default prefix is "?SHA1*".
    /// </summary>
    public class Sha1 : AbstractHash
    {
        public const string AlgorithmName = "sha1";

        private const string DefaultFileNamePrefix = "?SHA1*";

        private const string DefaultHashFileName = "sha1.hash";

        /// <summary>
        /// The SHA1 instance lives only for this call and is disposed when the call returns.
        /// </summary>
        public override string GetHash(string fileName)
        {
            using (var sha1 = SHA1.Create())
                return GetHash(fileName, sha1);
        }

        public override string GenerateDigest(string source)
        {
            using (var sha1 = SHA1.Create())
                return GenerateHashDigest(source, sha1);
        }

        /// <summary>
        /// Generates the digest.
        /// </summary>
        /// <param name="sourceFiles">Svi files u sourceFolder.</param>
        /// <returns>The SHA1 hashes.</returns>
        public override Dictionary<string, string> GenerateDigest(string[] sourceFiles)
        {
            // One SHA1 instance is reused for every file in the array and disposed once all of
            // them are hashed.
            using (var sha1 = SHA1.Create())
                return GenerateFileHashes(sourceFiles, sha1);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha1"/> class using defaults: fileName, prefix.
        /// </summary>
        public Sha1()
            : this(DefaultHashFileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha1"/> class using fileName, and defaults: prefix.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public Sha1(string fileName)
            : this(fileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha1"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="prefix">The prefix.</param>
        public Sha1(string fileName, string prefix)
        {
            FileName = fileName;
            Prefix = prefix;
        }
    }
}
