/*
 * Wraps the CezihWs SOAP proxy so that each remote operation returns a Result<ICezihWsResult>
 * rather than throwing. Each public method asks GetCezihWs for a new proxy configured with the
 * smart-card certificate and a timeout, makes one remote call inside a using block, and wraps what
 * comes back in a CezihWsResult. Downloaded payloads are written either to the folder returned by
 * PrepareDataFolder or to a "news" folder under AnswerFolder. Local file names come from
 * convention prefixes plus the server-side name, unless the caller passes its own name. Most SOAP
 * faults have their message looked up in the convention's error table so the log gets a readable
 * description.
 */
using Pelneto.Core;
using Pelneto.FailureHandling;
using Pelneto.FileSystem;
using Pelneto.Log;
using Pelneto.Util;
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services.Protocols;

namespace Pelneto.CezihWebServices
{
    /// <summary>
    /// Each method builds its own proxy and disposes it before returning, so no connection state is
    /// carried from one call to the next. The only state this class adds to the base is the news
    /// folder path.
    /// </summary>
    public class CezihWsClient : WsClientBase, ICezihWsClient
    {
        /// <summary>
        /// Set once in the constructor and never reassigned. GetObavijest creates the folder on
        /// demand just before it writes notice files into it.
        /// </summary>
        private readonly string _newsFolder;

        public CezihWsClient(
            string answerFolder,
            ILogger logger,
            Uri cezihWsUri,
            int cezihWsTimeout,
            X509Certificate certificate,
            string certIssuer = null,
            string certSubject = null,
            ICezihWsClientConvention cezihWsClientConvention = null,
            int internetTransferSpeed = 256
            )
            : base(answerFolder, logger, cezihWsUri, cezihWsTimeout, certificate, certIssuer, certSubject, cezihWsClientConvention, internetTransferSpeed)
        {
            // AnswerFolder is provided by the base class, which receives answerFolder in the
            // constructor above. The "news" subfolder is only computed here; nothing is created on
            // disk at construction.
            _newsFolder = Path.Combine(AnswerFolder, "news");
        }



        /// <summary>
        /// Sends the message to the service and returns the reply as the third value of the result,
        /// which makes this a cheap connectivity check. The proxy uses the plain timeout branch of
        /// GetCezihWs. There is no SoapException handler here, so a fault reaches the general catch
        /// and is logged with LogException, without the error-table lookup.
        /// </summary>
        public Result<ICezihWsResult> Echo(string message)
        {
            string op = $"CezihWsClientEcho('{message}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    string echoResponse = client.echo(message);
                    var result = new CezihWsResult("Echo", message, echoResponse);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }


        public Result<ICezihWsResult> UploadFile(string fullPath)
        {
            var op = $"CezihWsClientUploadFile('{fullPath}')";
            try
            {

                // The whole file is read into memory before any connection is made. A missing or
                // unreadable file therefore fails in the general catch without touching the
                // service.
                var uploadRequest = new UploadRequest
                {
                    imeDatoteke = Path.GetFileName(fullPath),
                    datoteka = FileEx.ReadAllBytes(fullPath),
                };

                // The payload length drives the timeout. For example, a 1048576-byte file at a
                // speed of 256 gives 170000 ms in GetCezihWs. An empty file gives 0 and falls
                // through to the fixed timeout branch.
                int fileSizeInBytes = uploadRequest.datoteka.Length;

                using (var client = GetCezihWs(op, fileSizeInBytes))
                {
                    Logger.LogDebug2($"{op} start");
                    client.upload(uploadRequest);

                    // The upload call's return value is not read. Success here only means no
                    // exception was thrown, and the result records the local path with an empty
                    // answer.
                    var result = new CezihWsResult("UploadFile", fullPath, "");
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                // For a SOAP fault, the fault message itself is the key into the convention's
                // CezihWsErrors table.
                var cezihError = se.Message;
                // TryGetValue leaves the description null for an unknown code, so it is replaced
                // by an empty string to keep the log line well formed. For example, an unknown
                // code X logs "error=X, ''".
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                // Only the raw fault message goes back to the caller. The looked-up description
                // appears only in the log.
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Asks the service for the list of processing-result names that match the request string,
        /// where the empty default is passed as is. No file is written: the returned names go into
        /// the result's fourth argument for the caller to fetch one by one with GetResult.
        /// </summary>
        public Result<ICezihWsResult> GetResultsList(
            string listaRezultataListRequest = ""
            )
        {
            var op = $"CezihWsClientGetResultsList('{listaRezultataListRequest}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaRezultataObradeList(listaRezultataListRequest);
                    // A response without a name list is a failure, even though no exception was
                    // thrown.
                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var result = new CezihWsResult("GetResultsList", listaRezultataListRequest, "", response.imeDatoteke);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                // Unlike the sibling methods, this catch returns the failure without writing the
                // exception to the log.
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Downloads one processing result by name and writes its bytes to disk. The path is chosen
        /// by GetRezultatObradeFileFullPath, and the full path is returned as the third value of
        /// the result.
        /// </summary>
        public Result<ICezihWsResult> GetResult(
            string resultName,
            string fileName = ""
            )
        {
            var op = $"CezihWsClientGetResult('{resultName}')";
            try
            {
                // The proxy timeout is sized for a 1 MiB transfer: 1048576 bytes at speed 256
                // gives 170000 ms. The real size of the response is not known before the call.
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchRezultatObrade(resultName);
                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    // A non-blank fileName is used exactly as given, even if relative. Otherwise
                    // the file goes to the data folder as the result prefix plus the bare server
                    // file name.
                    fileName = GetRezultatObradeFileFullPath(response.imeDatoteke, fileName);
                    // WriteAllBytes is reached only after the null check on imeDatoteke; datoteka
                    // itself is not checked. An existing file at that path is overwritten.
                    FileEx.WriteAllBytes(fileName, response.datoteka);
                    var result = new CezihWsResult("GetResult", resultName, fileName);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Asks the service to archive the named processing result, normally after GetResult has
        /// saved it. Nothing local is touched, and success only means the call did not throw.
        /// </summary>
        public Result<ICezihWsResult> ArchiveResult(
            string resultName
            )
        {
            var op = $"CezihWsClientArchiveResult('{resultName}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    client.arhivirajRezultatObrade(resultName);
                    var result = new CezihWsResult("ArchiveResult", resultName, "");
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Lists patient-list names matching the request. Unlike the other list calls, this
        /// response carries the names in imeMape, and that value is passed through as the result's
        /// fourth argument.
        /// </summary>
        public Result<ICezihWsResult> GetPatientsList(
            string listaPacijenataListRequest = ""
            )
        {
            var op = $"CezihWsClientGetPatientsList('{listaPacijenataListRequest}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaPacijenataList(listaPacijenataListRequest);
                    if (response.imeMape == null)
                    {
                        var message = $"{op} response.imeMape == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var result = new CezihWsResult("GetPatientsList", listaPacijenataListRequest, "", response.imeMape);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Downloads a zipped patient list by name into the path from GetPatientsFileFullPath. A
        /// blank or whitespace-only name from the server counts as failure, which is a stricter
        /// check than the plain null test used for results.
        /// </summary>
        public Result<ICezihWsResult> GetPatients(
            string name,
            string fileName = ""
            )
        {
            var op = $"CezihWsClientGetPatients('{name}')";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaPacijenataZip(name);
                    if (string.IsNullOrWhiteSpace(response.imeDatoteke))
                    {
                        // The log text says null, but this branch is also taken for an empty or
                        // whitespace-only name.
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    fileName = GetPatientsFileFullPath(response.imeDatoteke, fileName);
                    FileEx.WriteAllBytes(fileName, response.datoteka);
                    var result = new CezihWsResult("GetPatients", name, fileName);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Fetches the latest zipped patient list without naming it and stores it the same way as
        /// GetPatients. The saved path is returned as both the second and the third value of the
        /// result.
        /// </summary>
        public Result<ICezihWsResult> GetLastPatients(
            string fileName = ""
            )
        {
            var op = $"CezihWsClientGetLastPatients('{fileName}')";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    // A new, empty object is the only argument passed to the proxy call below.
                    var length = new object();
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaPacijenataLastZip(length);
                    if (string.IsNullOrWhiteSpace(response.imeDatoteke))
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    fileName = GetPatientsFileFullPath(response.imeDatoteke, fileName);
                    FileEx.WriteAllBytes(fileName, response.datoteka);
                    var result = new CezihWsResult("ArchiveResult", fileName, fileName);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Lists the names of departed-patient files matching the request. Start and end of the
        /// remote call are both logged, so the log shows how long the call took.
        /// </summary>
        public Result<ICezihWsResult> GetOtisliPacijentiList(
            string request = ""
            )
        {
            var op = $"CezihWsClient.GetOtisliPacijentiList('{request}')";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchOtisliPacijentiList(request);
                    Logger.LogDebug2($"{op} end");

                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var result = new CezihWsResult("GetOtisliPacijentiList", request, "", response.imeDatoteke);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Downloads one departed-patient file. Unlike the other downloads, this checks datoteka
        /// rather than imeDatoteke, and the server's file name is not used for the local name.
        /// </summary>
        public Result<ICezihWsResult> GetOtisliPacijenti(
            string otisliPacijentiRequest,
            string fileName = ""
            )
        {
            var op = $"CezihWsClient.GetOtisliPacijenti('{otisliPacijentiRequest}')";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchOtisliPacijenti(otisliPacijentiRequest);
                    Logger.LogDebug2($"{op} end");

                    if (response.datoteka == null)
                    {
                        var message = $"{op} response.datoteka == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    // With no name given, the request string becomes the file name plus ".unl".
                    // For example, a request of abc is saved as abc.unl.
                    if (string.IsNullOrWhiteSpace(fileName))
                    {
                        fileName = $"{otisliPacijentiRequest}.unl";
                    }

                    var dataFolder = PrepareDataFolder();
                    // Here even a caller-supplied fileName is combined with the data folder. If
                    // fileName is an absolute path, Path.Combine returns it unchanged.
                    var fullPath = Path.Combine(dataFolder, fileName);
                    FileEx.WriteAllBytes(fullPath, response.datoteka);

                    var result = new CezihWsResult("GetOtisliPacijenti", otisliPacijentiRequest, fullPath);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }
        /// <summary>
        /// Asks the service to archive one departed-patient file by its server name, the
        /// counterpart of GetOtisliPacijenti. No local file is touched.
        /// </summary>
        public Result<ICezihWsResult> ArchiveOtisliPacijenti(
            string imeDatoteke
            )
        {
            var op = $"CezihWsClient.ArchiveOtisliPacijenti('{imeDatoteke}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    client.arhivirajOtisliPacijenti(imeDatoteke);

                    Logger.LogDebug2($"{op} end");

                    var result = new CezihWsResult("ArchiveOtisliPacijenti", imeDatoteke, "");
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }
        /// <summary>
        /// Lists e-record names matching the request. The name array is joined with commas into the
        /// third value of the result, and the fourth is null, so a caller can split that string and
        /// pass a single entry to GetEKarton.
        /// </summary>
        public Result<ICezihWsResult> GetListaEKartona(
            string request = ""
            )
        {
            var op = $"CezihWsClient.GetListaEKartona('{request}')";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaEKartonaList(request);
                    Logger.LogDebug2($"{op} end");

                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var result = new CezihWsResult("GetListaEKartona", request, string.Join(",", response.imeDatoteke), null);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Downloads every file of one e-record into the data folder and returns their full paths
        /// joined with commas.
        /// </summary>
        public Result<ICezihWsResult> GetEKarton(
            string eKartonRequest
            )
        {
            var op = $"CezihWsClient.GetEKarton('{eKartonRequest}')";
            try
            {
                // The timeout is sized for 10 MiB: 10485760 bytes at speed 256 gives 1610000 ms.
                // The long cast in GetCezihWs keeps the multiply by 1000 from overflowing int at
                // this size.
                using (var client = GetCezihWs(op, 10485760))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchEKarton(eKartonRequest);
                    Logger.LogDebug2($"{op} end");

                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var dataFolder = PrepareDataFolder();
                    // imeDatoteke and datoteka are parallel arrays matched by index. If datoteka
                    // is shorter, the index error ends in the general catch, and files already
                    // written stay on disk.
                    var names = new string[response.imeDatoteke.Length];
                    for (var i = 0; i < response.imeDatoteke.Length; i++)
                    {
                        // Only the last path segment of the server name is kept, so every file
                        // lands directly in the data folder. Two entries with the same bare name
                        // leave only the later file's bytes.
                        var name = Path.GetFileName(response.imeDatoteke[i]);
                        var dat = response.datoteka[i];
                        var fullPath = Path.Combine(dataFolder, name);
                        names[i] = fullPath;
                        FileEx.WriteAllBytes(fullPath, dat);
                    }

                    var result = new CezihWsResult("GetEKarton", eKartonRequest, string.Join(",", names), null);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        public Result<ICezihWsResult> ArchiveEKarton(
            string eKarton
            )
        {
            var op = $"CezihWsClient.ArchiveEKarton('{eKarton}')";
            try
            {
                using (var client = GetCezihWs(op))
                {
                    Logger.LogDebug2($"{op} start");
                    client.arhivirajEKarton(eKarton);

                    Logger.LogDebug2($"{op} end");

                    var result = new CezihWsResult("ArchiveEKarton", eKarton, "");
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }
        /// <summary>
        /// Exports the invoices that failed processing between two ISO dates as a delimited text
        /// file. It returns the path, with both input strings echoed in the second value of the
        /// result.
        /// </summary>
        public Result<ICezihWsResult> GetNeuspjesnoObradjeniRacuni(
            string datumOdIsoStr,
            string datumDoIsoStr,
            string fileName = "",
            string delimiter = ","
            )
        {
            var op = $"CezihWsClient.GetNeuspjesnoObradjeniRacuni" +
                $"('{datumOdIsoStr}','{datumDoIsoStr}')";
            // Both dates are parsed before the try block, so anything the parser throws reaches
            // the caller instead of becoming a failed Result.
            var datumOd = DateTimeHelper.IsoStringToDateTime(datumOdIsoStr, true);
            var datumDo = DateTimeHelper.IsoStringToDateTime(datumDoIsoStr, true);
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    var request = new NeuspjesnoObradjeniRacuniRequest()
                    {
                        datumOd = datumOd,
                        datumDo = datumDo,
                    };

                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchNeuspjesnoObradjeniRacuni(request);
                    Logger.LogDebug2($"{op} end");

                    if (response.file == null)
                    {
                        var message = $"{op} response.file == null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    // The default file name is the convention prefix plus the interval text built
                    // with a "--" separator plus ".csv". That name is used only when the caller
                    // passes no fileName.
                    var fileSuffix = DateTimeHelper.FormatIsoInterval(datumOdIsoStr, datumDoIsoStr, "--", false) + ".csv";
                    fileName = GetNeuspjesnoObradjeniRacuniFullPath(fileSuffix, fileName);
                    var files = response.file;
                    // The StreamWriter creates or overwrites the file. Its using block closes the
                    // file before the result is built, including when an exception leaves the loop
                    // early.
                    using (var sw = new StreamWriter(fileName))
                    {
                        foreach (var _file in files)
                        {
                            // Each response file holds parallel arrays, one per column. ordinal's
                            // length sets the row count, so every other array must be at least
                            // that long or the general catch ends the export part-way.
                            for (int i = 0; i < _file.ordinal.Length; i++)
                            {
                                var ordinal = $"'{_file.ordinal[i]}'";
                                var fileType = $"'{_file.fileType[i]}'";
                                var institutionNumber = $"'{_file.institutionNumber[i]}'";
                                var mbo = $"'{_file.mbo[i]}'";
                                var status = $"'{_file.status[i]}'";
                                var statusDescription = $"'{_file.statusDescription[i]}'";
                                var uploadDate = $"'{_file.uploadDate[i]}'";
                                // Every value is wrapped in single quotes and joined with the
                                // chosen delimiter. For example, with ";" the values 1 and OK
                                // become '1';'OK'. No header row is written.
                                var row = ordinal + delimiter +
                                fileType + delimiter +
                                institutionNumber + delimiter +
                                mbo + delimiter +
                                status + delimiter +
                                statusDescription + delimiter +
                                uploadDate;
                                sw.WriteLine(row);
                            }
                        }
                    }

                    var result = new CezihWsResult("GetNeuspjesnoObradjeniRacuni", $"datumOdIsoStr={datumOdIsoStr}," +
                        $"datumDoIsoStr={datumDoIsoStr}", fileName);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Lists notice files whose names match the request, where the default ".+" is passed as
        /// is. The log line and the null message here use Croatian wording, unlike the English
        /// messages in the list methods above.
        /// </summary>
        public Result<ICezihWsResult> GetObavijestiList(
            string listaObavijestiListRequest = ".+"
            )
        {
            var op = $"CezihWsClient.GetObavijestiList({listaObavijestiListRequest})";
            try
            {
                using (var client = GetCezihWs(op, 1048576))
                {
                    Logger.LogDebug2($"{op} start");
                    var response = client.fetchListaObavijestiList(listaObavijestiListRequest);
                    Logger.LogDebug2($"{op} end");
                    if (response.imeDatoteke == null)
                    {
                        var message = $"{op} response.imeDatoteke je null";
                        Logger.LogError(message);

                        return Result.Fail<ICezihWsResult>(message);
                    }

                    var result = new CezihWsResult("ObavijestiList", listaObavijestiListRequest, "", response.imeDatoteke);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Downloads the named notices into the news folder. The result's fourth value lists the
        /// bare file names written, not full paths as in GetEKarton.
        /// </summary>
        public Result<ICezihWsResult> GetObavijest(
            string imenaDatoteka
            )
        {
            var op = $"CezihWsClient.GetObavijest({imenaDatoteka})";
            // This initial result is replaced on every successful return.
            var result = new CezihWsResult("Obavijesti", imenaDatoteka, "");

            // A blank argument is rejected before any proxy is created, so no remote call is made.
            if (string.IsNullOrWhiteSpace(imenaDatoteka))
            {
                var message = $"{op} parametar (imenaDatoteka) nije naveden";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(message);
            }

            try
            {
                // The argument is a comma-separated list. For example, "a.xml,b.xml" becomes a
                // two-element request. Spaces around the commas are kept as part of the names.
                var files = imenaDatoteka.Split(',');
                using (var client = GetCezihWs(op))
                {
                    var request = new ObavijestRequest()
                    {
                        imeDatoteke = files,
                    };
                    var response = client.fetchObavijest(request);
                    var obavijestDatoteka = response.obavijestDatoteka;
                    var count = obavijestDatoteka.Length;
                    // No notices is not an error: the method returns success with no names and
                    // without creating the news folder.
                    if (count < 1)
                    {
                        result = new CezihWsResult("Obavijesti", imenaDatoteka, "");
                        return Result.Ok<ICezihWsResult>(result);
                    }

                    // The folder is created only when there is something to write. If creation
                    // fails, the method returns a failure before writing any file.
                    var createNewsFolderResult = FileSystemWrapper.DirectoryCreate(_newsFolder);
                    if (createNewsFolderResult.Failure)
                    {
                        var message = $"{op} ne mogu napraviti {_newsFolder}";
                        Logger.LogError(message);
                        return Result.Fail<ICezihWsResult>(message);
                    }
                    var names = new string[count];
                    for (int i = 0; i < count; i++)
                    {
                        // Only the last segment of the server-side name is used, so each notice is
                        // written directly into the news folder. File.WriteAllBytes overwrites a
                        // notice saved earlier under the same name.
                        var name = Path.GetFileName(obavijestDatoteka[i].imeDatoteke);
                        var path = Path.Combine(_newsFolder, name);
                        File.WriteAllBytes(path, obavijestDatoteka[i].datoteka);
                        Logger.LogDebug2($"{op} snimljena datoteka {path}");
                        names[i] = name;
                    }

                    result = new CezihWsResult("Obavijesti", imenaDatoteka, "", names);
                    return Result.Ok<ICezihWsResult>(result);
                }
            }
            catch (SoapException se)
            {
                var cezihError = se.Message;
                if (!MyCezihWsClientConvention.CezihWsErrors.TryGetValue(cezihError, out string cezihErrorDescription))
                {
                    cezihErrorDescription = string.Empty;
                }

                var message = $"{op} error={cezihError}, '{cezihErrorDescription}'";
                Logger.LogError(message);
                return Result.Fail<ICezihWsResult>(se.Message);

            }
            catch (Exception e)
            {
                Logger.LogException(op, e);
                return Result.Fail<ICezihWsResult>(e.Message);
            }
        }

        /// <summary>
        /// Picks the output path for the failed-invoice export. A non-blank fileName wins and is
        /// returned unchanged. Otherwise the path is the data folder plus the convention prefix
        /// plus the given suffix.
        /// </summary>
        private string GetNeuspjesnoObradjeniRacuniFullPath(
            string fileSuffix,
            string fileName = null
            )
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                return fileName;
            }

            var dataFolder = PrepareDataFolder();
            fileName = MyCezihWsClientConvention.NeuspjesnoObradjeniRacuniFilePrefix + fileSuffix;
            return Path.Combine(dataFolder, fileName);
        }

        /// <summary>
        /// Picks the local path for a patient zip. A non-blank fileName is returned as given.
        /// Otherwise it is the data folder plus PatientsFilePrefix plus the bare server name, so a
        /// server name like dir/p.zip becomes prefix + "p.zip".
        /// </summary>
        private string GetPatientsFileFullPath(
            string cezihName,
            string fileName = null
            )
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                return fileName;
            }

            // PrepareDataFolder is called only when a default path is needed, so a caller-supplied
            // name skips it.
            var dataFolder = PrepareDataFolder();
            var fileNameWithTime = MyCezihWsClientConvention.PatientsFilePrefix + Path.GetFileName(cezihName);
            return Path.Combine(dataFolder, fileNameWithTime);
        }

        /// <summary>
        /// Same rule as GetPatientsFileFullPath, but with RezultatObradeFilePrefix, for results
        /// saved by GetResult.
        /// </summary>
        private string GetRezultatObradeFileFullPath(
            string cezihName,
            string fileName = null
            )
        {
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                return fileName;
            }

            var dataFolder = PrepareDataFolder();
            var fileNameWithTime = MyCezihWsClientConvention.RezultatObradeFilePrefix + Path.GetFileName(cezihName);
            return Path.Combine(dataFolder, fileNameWithTime);
        }

        /// <summary>
        /// Builds a new proxy on every call, with its URL, certificate and timeout set. Callers
        /// dispose it through using. The op label only tags the debug log lines, and a negative
        /// fileSizeInBytes means the transfer size is unknown.
        /// </summary>
        private CezihWs GetCezihWs(string op = "", int fileSizeInBytes = -1)
        {
            if (string.IsNullOrWhiteSpace(op))
            {
                op = "GetCezihWs";
            }

            // WsUrl comes from the base class, where cezihWsUri is handed over in the constructor.
            var client = new CezihWs
            {
                Url = WsUrl.ToString(),
            };

            // The smart-card certificate is attached as a client certificate so the server can
            // authenticate the caller.
            client.ClientCertificates.Add(SmartCardCertificate);
            client.PreAuthenticate = true;

            // Size-based timeouts apply only when both the size and the speed are positive.
            // Otherwise one of the fixed branches below is taken.
            if (fileSizeInBytes > 0 && MinInternetTransferSpeed > 0)
            {
                // Bytes divided by 128 equals kilobits (bytes times 8 over 1024). Dividing by the
                // speed and multiplying by 1000 gives milliseconds when the speed is read as
                // kilobits per second. For example, 1048576 bytes at 256 gives 32000. The long
                // cast keeps the product from overflowing before the divisions.
                var expectedKiloBytesPerSecond = (int)((long)fileSizeInBytes * 1000 / 128 / MinInternetTransferSpeed);
                // Five times the expected transfer time allows for slow links. For example, 32000
                // becomes 160000.
                var timeout = expectedKiloBytesPerSecond * 5;
                // A fixed 10000 ms is added for connection setup, so 160000 becomes 170000 ms,
                // which is the value set on the proxy.
                timeout += 10000;
                Logger.LogDebug($"{op} fileSizeInBytes={fileSizeInBytes} MinInternetTransferSpeed={MinInternetTransferSpeed} expectedUploadTime={expectedKiloBytesPerSecond} Timeout={timeout}");
                client.Timeout = timeout;
            }
            else if (CezihWsTimeout < 100000)
            {
                // Any configured timeout below 100000 ms is raised to 100000, including zero and
                // negative values. For example, 30000 becomes 100000.
                var minimalTimeout = 100000;
                Logger.LogDebug($"{op} Timeout={minimalTimeout}");
                client.Timeout = minimalTimeout;
            }
            else if (CezihWsTimeout > -2)
            {
                // This branch is reached only when CezihWsTimeout is at least 100000, and that
                // value is used as is.
                Logger.LogDebug($"{op} Timeout={CezihWsTimeout}");
                client.Timeout = CezihWsTimeout;
            }
            else
            {
                Logger.LogDebug($"{op} using default timeout={client.Timeout}");
            }

            return client;
        }
    }
}
