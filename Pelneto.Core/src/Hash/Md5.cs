using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;

namespace Pelneto.Hash
{
    /// <summary>
    /// Fixes the MD5 algorithm for the AbstractHash operations. The default hash file name is
    /// "md5.hash" and the default prefix is "*".
    /// </summary>
    public class Md5 : AbstractHash
    {
        public const string AlgorithmName = "md5";

        private const string DefaultFileNamePrefix = "*";

        private const string DefaultHashFileName = "md5.hash";

        /// <summary>
        /// The MD5 instance lives only for this call and is disposed when the call returns.
        /// </summary>
        public override string GetHash(string fileName)
        {
            using (var md5 = MD5.Create())
                return GetHash(fileName, md5);
        }

        public override string GenerateDigest(string source)
        {
            using (var md5 = MD5.Create())
                return GenerateHashDigest(source, md5);
        }

        /// <summary>
        /// One MD5 instance is reused for every file in the array and disposed once all of them are
        /// hashed.
        /// </summary>
        public override Dictionary<string, string> GenerateDigest(string[] sourceFiles)
        {
            using (var md5 = MD5.Create())
                return base.GenerateFileHashes(sourceFiles, md5);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Md5"/> class using defaults: fileName, prefix.
        /// </summary>
        public Md5()
            : this(DefaultHashFileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Md5"/> class using fileName, and defaults: prefix.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        public Md5(string fileName)
            : this(fileName, DefaultFileNamePrefix)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Md5"/> class.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="prefix">The prefix.</param>
        public Md5(string fileName, string prefix)
        {
            FileName = fileName;
            Prefix = prefix;
        }
    }
}
