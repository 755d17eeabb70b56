/*
 * Links a certificate in the current user's personal store to its private key on a smart card.
 * FixCertificateRegistry writes a temporary INF-style properties file that names the key container
 * and the CSP. It passes that file and the certificate serial to certutil -repairstore, then
 * deletes the file. It reports success only when certutil's output contains its completion
 * message. The CSP name is fixed in the constructor from the card type, so one instance serves one
 * card type and one certificate serial.
 */
using System;
using System.IO;
using TorneVan.RunConsoleApp;
using Pelneto.FileSystem;
using Pelneto.Log;

namespace Pelneto.CezihSupport
{
    public class CezihCardFix : ICezihCardFix
    {
        private readonly ILogger _logger;
        private readonly string _certificateSerialNo;
        private readonly string _cspProviderName;

        /// <summary>
        /// Any card type other than Akd, including None, falls back to the CezihCard CSP name.
        /// </summary>
        public CezihCardFix(ILogger logger, string serialNo, SmartCardType smartCardType)
        {
            _logger = logger;
            _certificateSerialNo = serialNo;
            if (smartCardType == SmartCardType.Akd)
            {
                _cspProviderName = "AKDSHCard CSP";
            }
            else
            {
                _cspProviderName = "CezihCard CSP";
            }
            
        }

        public bool FixCertificateRegistry(string cardId)
        {
            // A blank card id would produce an empty Container entry, so it is rejected before any
            // file is created.
            if (string.IsNullOrWhiteSpace(cardId))
            {
                return false;
            }

            const string fn = "CezihCardFix.FixCertificateRegistry";

            var propertyContainerFileName = string.Empty;
            try
            {
                propertyContainerFileName = CreatePropertiesFile(cardId);
            }
            catch (Exception e)
            {
                _logger.LogException(fn + " CreatePropertiesFile", e);
            }

            // Empty means the properties file could not be written, and certutil is not run in
            // that case.
            if (string.IsNullOrWhiteSpace(propertyContainerFileName))
            {
                return false;
            }
            // Double quotes are stripped because the serial is wrapped in quotes on the certutil
            // command line; a null serial becomes an empty argument.
            var sn = (_certificateSerialNo ?? string.Empty).Replace("\"", string.Empty);

            ConsoleAppResult result = null;
            try
            {
                result = ConsoleApp.Run(@"certutil", @"-repairstore -user my """ + sn + "\" \"" + propertyContainerFileName + "\"");
            }
            catch (Exception e)
            {
                _logger.LogError(fn + " certutil -repairstore -user my " + sn + " \"" + propertyContainerFileName + "\" error: " + e.Message);
            }

            // The temporary file is deleted whether certutil succeeded, failed or threw.
            try
            {
                FileEx.Delete(propertyContainerFileName);
            }
            catch (Exception e)
            {
                _logger.LogException(fn + " Delete(" + propertyContainerFileName + ")", e);
            }

            // Success is judged only from certutil's output text; a null result (the run threw) or
            // any other output returns false.
            if (result != null && result.Output != null && result.Output.Contains(@"repairstore command completed successfully"))
            {
                return true;
            }
            return false;
        }

        private string CreatePropertiesFile(string keyContainer)
        {
            try
            {
                // GetTempFileName creates an empty file, so AppendText writes the properties from
                // its start.
                string fileName = Path.GetTempFileName();
                using (StreamWriter sw = File.AppendText(fileName))
                {
                    sw.WriteLine("[Version]");
                    sw.WriteLine("Signature = \"$Windows NT$\"");
                    sw.WriteLine("[Properties]");
                    sw.WriteLine("2 = \"{text}CezihCertificate&\"");
                    // The _continue_ lines continue the value of property 2, joining container,
                    // provider, type, flags and key spec into one &-separated string.
                    sw.WriteLine("_continue_=\"Container=" + keyContainer + "&\"");
                    sw.WriteLine("_continue_=\"Provider=" + _cspProviderName + "&\"");
                    sw.WriteLine("_continue_=\"ProviderType=1&\"");
                    sw.WriteLine("_continue_=\"Flags=0&\"");
                    sw.WriteLine("_continue_=\"KeySpec=1\"");
                    sw.Flush();
                }

                return fileName;
            }
            catch (Exception e)
            {
                const string fn = "CezihCardFix.CreatePropertiesFile";
                _logger.LogException(fn, e);
                // Callers see a failure only as an empty file name; the exception is logged here.
                return string.Empty;
            }
        }

    }


}
