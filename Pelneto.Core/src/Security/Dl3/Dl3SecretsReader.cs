/*
 * Combines Dl3FileHandler.DecryptFromFile and Dl3SecretContent.Deserialize into one call that
 * returns Dl3Secrets tagged with the file path, and logs the outcome through the injected logger.
 */
using System;
using Pelneto.FailureHandling;
using Pelneto.Log;

namespace Pelneto.Security.Dl3
{
    /// <summary>
    /// Čita kriptiranu dl3 datoteku sa tajnim podatcima
    /// </summary>
    public class Dl3SecretsReader
    {
        private readonly ILogger _logger;

        public Dl3SecretsReader(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Očitava kriptiranu dl3 datoteku i vraća tajne podatke
        /// </summary>
        public Result<Dl3Secrets> Read(string encryptedFullName)
        {
            var fnName = $"{nameof(Dl3SecretsReader)}.{nameof(Read)} {encryptedFullName}";

            // Exceptions from decrypting or parsing are logged and returned as a failed Result
            // rather than thrown.
            try
            {
                var decrypted =  Dl3FileHandler.DecryptFromFile(encryptedFullName);
                if(decrypted.Failure)
                {
                    _logger.LogError($"{fnName} {decrypted.Error}");
                    return Result.Fail<Dl3Secrets>(decrypted.Error);
                }

                _logger.LogInfo($"{fnName} OK");


                var dictionary = Dl3SecretContent.Deserialize(decrypted.Value);
                // The full path is kept on the result as SecretsFileName.
                return Result.Ok(new Dl3Secrets(dictionary, encryptedFullName));
            }
            catch(Exception ex)
            {
                _logger.LogException(fnName, ex);
                return Result.Fail<Dl3Secrets>(ex.Message);
            }
        }
    }
}
