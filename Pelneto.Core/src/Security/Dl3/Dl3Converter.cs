/*
 * Converts an encrypted DL2 secrets file into a DL3 file and checks the result by reading it back.
 * SecretsReader.ReadFrom supplies the DL2 dictionary, ConvertDl2ContentToDl3 renames its keys into
 * the DL3 set, Dl3SecretsWriter writes the file and Dl3SecretsReader reads it for comparison.
 * Failures come back as a failed Result carrying the context text rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pelneto.FailureHandling;
using Pelneto.Log;
using Pelneto.Security.Dl2;

namespace Pelneto.Security.Dl3
{
    public class Dl3Converter
    {
        private readonly ILogger _logger;

        public Dl3Converter(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns the written path on success. Each step that can fail, including the read-back
        /// comparison, ends in a failed Result.
        /// </summary>
        public Result<string> Dl2ToDl3(string inFileName, string outFileName = "")
        {
            var context = "Dl3Converter.Dl2ToDl3 inFileName=" + inFileName;
            if (string.IsNullOrWhiteSpace(inFileName)) {
                return Result.Fail<string>(context + " nije naveden inFileName");
            }
            // Without an output name, the input's folder and base name are kept with a .dl3
            // extension: C:\cfg\ana123.dl2 gives C:\cfg\ana123.dl3.
            if (string.IsNullOrWhiteSpace(outFileName)) {
                var dirName = Path.GetDirectoryName(inFileName);
                var fileName = Path.GetFileNameWithoutExtension(inFileName);
                outFileName = Path.Combine(dirName, fileName + ".dl3");
            }
            var reader = new SecretsReader(_logger);
            try
            {
                // Throws if the file cannot be decrypted; the catch below turns that into a failed
                // Result.
                var dl2Content = reader.ReadFrom(inFileName);

                var dl3Content = ConvertDl2ContentToDl3(dl2Content);
                var dl3Secrets = new Dl3Secrets(dl3Content, "");

                var writeResult = Dl3SecretsWriter.WriteTo(outFileName, dl3Secrets);
                if (writeResult.Failure)
                {
                    return Result.Fail<string>(context + " " + writeResult.Error);
                }
                //provjeriti da se moze procitati i da bude dobro
                var dl3Reader = new Dl3SecretsReader(_logger);
                // The file is read back from disk rather than trusted from the write result, so
                // anything the round trip does not preserve shows up here.
                var readResult = dl3Reader.Read(outFileName);
                if (readResult.Failure)
                {
                    return Result.Fail<string>(context + " " + readResult.Error);
                }

                if (!dl3Secrets.Equal(readResult.Value)) {
                    return Result.Fail<string>(context + " outFileName=" + outFileName + " nije OK");
                }

                return Result.Ok(outFileName);
            }
            catch (Exception ex)
            {
                // Every exception raised inside the try, including those from reading and writing,
                // is logged and returned as a failure message.
                _logger.LogException(context, ex);
                return Result.Fail<string>(context + " " +ex.Message);
            }
        }

        /// <summary>
        /// Always returns all 17 DL3 keys listed below. A DL2 key outside the table, such as
        /// SERVERNAME, PROGRAMNAME or CREATEDWITH, is not carried over.
        /// </summary>
        private static Dictionary<string, string> ConvertDl2ContentToDl3(Dictionary<string, string> dl2Content)
        {
            // The left side holds DL2 keys and the right side holds DL3 keys. SERVER, PORT and
            // CYTAVIA_VHOST are renamed and the rest keep their names.
            var convertID = new Dictionary<string, string>
            {
                { "SERVER"        , "RMQ_SERVER" },
                { "PORT"          , "RMQ_PORT"},
                { "AMQPS"         , "AMQPS"},
                { "CERTPATH"      , "CERTPATH"},
                { "CERTPASSPHRASE", "CERTPASSPHRASE"},
                { "CA_CERTPATH"   , "CA_CERTPATH"},
                { "CYTAVIA_VHOST"    , "CEZIH_VHOST"},
                { "HZZOWS_VHOST"  , "HZZOWS_VHOST"},
                { "SIGNER_VHOST"  , "SIGNER_VHOST"},
                { "CEZIHWS_VHOST" , "CEZIHWS_VHOST"},
                { "CEZDLIH_VHOST" , "CEZDLIH_VHOST"},
                { "JALDENO_VHOST"    , "JALDENO_VHOST"},
                { "USER"          , "USER"},
                { "PASSWORD"      , "PASSWORD"},
                { "PIN"           , "PIN"},
                { "CARDID"        , "CARDID"},
                { "OWNER"         , "OWNER"},
            };
            var dl3Content = new Dictionary<string, string>();
            foreach (var kv in convertID)
            {
                // The lookup is case-sensitive, but SecretsReader.ReadFrom returns uppercased
                // keys, so they match the uppercase names here.
                if (dl2Content.TryGetValue(kv.Key, out var item))
                {
                    dl3Content[kv.Value] = item;
                }
                else
                {
                    // A missing key becomes an empty string rather than being left out, so the DL3
                    // content always has the same key set.
                    dl3Content[kv.Value] = string.Empty;
                }
            }
            return dl3Content;
        }
    }
}
