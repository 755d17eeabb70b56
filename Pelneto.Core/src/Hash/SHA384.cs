using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Pelneto.Hash
{
    /// <summary>
    /// Fixes the SHA384 algorithm for the AbstractHash operations. The default hash file name is
    /// "sha384.hash" and the default prefix is "?SHA384*".
    /// </summary>
    public class Sha384 : AbstractHash
    {
        public const string AlgorithmName = "sha384";

        private const string DefaultFileNamePrefix = "?SHA384*";

        private const string DefaultHashFileName = "sha384.hash";

        /// <summary>
        /// The SHA384 instance lives only for this call and is disposed when the call returns.
        /// </summary>
        public override string GetHash(string fileName)
        {
            using (var sha384 = SHA384.Create())
                return GetHash(fileName, sha384);
        }

        public override string GenerateDigest(string source)
        {
            using (var sha384 = SHA384.Create())
                return GenerateHashDigest(source, sha384);
        }

        /// <summary>
        /// Generates the digest.
        /// </summary>
        /// <param name="sourceFiles">Svi files u sourceFolder.</param>
        /// <returns>The SHA384 hashes.</returns>
        public override Dictionary<string, string> GenerateDigest(string[] sourceFiles)
        {
            // One SHA384 instance is reused for every file in the array and disposed once all of
            // them are hashed.
            using (var sha384 = SHA384.Create())
                return GenerateFileHashes(sourceFiles, sha384);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha384"/> class using defaults: fileName, prefix.
        /// </summary>
        public Sha384()
            : this(DefaultHashFileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha384"/> class using fileName, and defaults: prefix.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public Sha384(string fileName)
            : this(fileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sha384"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="prefix">The prefix.</param>
        public Sha384(string fileName, string prefix)
        {
            FileName = fileName;
            Prefix = prefix;
        }
    }
}
