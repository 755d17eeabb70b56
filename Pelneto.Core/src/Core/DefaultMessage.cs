/*
 * Fixed message texts, mostly Croatian, with some single-word English values shaped like
 * identifiers such as CancellationRequested and RetryCount.
 */
using Pelneto.FailureHandling;

namespace Pelneto.Core
{
    public static class DefaultMessage
    {
        public const string CannotConnectRmq = "ne mogu se spojiti na Rmq";
        public const string CannotLoginRmq = "ne mogu se logirati na oe";
        /// <summary>
        /// Same text as the member name CytaviaExitStatus.CancellationRequested.
        /// </summary>
        public const string CancellationRequestedMessage = "CancellationRequested";
        public const string RetryCountMessage = "RetryCount";
        public const string AlmConnectionProblemMessage = "AlmConnectionProblem";
        public const string MessageIsNull = "Message is null";
        public const string StopRequested = "StopRequested";
        public const string MessageAlreadySent = "Message already sent";
        /// <summary>
        /// MessageArrived and MessageFinished form a start/finish pair even though their names
        /// differ from their texts.
        /// </summary>
        public const string MessageArrived = "start message handling";
        public const string MessageFinished = "finish message handling";
        public const string CannotAccessFolder = "Ne mogu pristupiti do foldera";
        public const string MissingPingAnswer = "Nema odgovora na ping";
        public const string QuitProgram = "Prekidam rad";
        public const string SmartcardProblemMessage = "SmartcardProblem";
        public const string SmartcardNotDetectedMessage = "Smartcard nije dostupan";
        public const string SmartcardDetectedMessage = "Radim sa smartcard-om";
        /// <summary>
        /// Refers to the same -M switch as MissingCliParamUserId below.
        /// </summary>
        public const string MissingCertificateForUserId = "Certificate problem: ne postoji certifikat za navedeni userId (-M parametar).";
        public const string FailAfterMaxRetriesMessage = "fail after max retries";

        /// <summary>
        /// Each CLI text names the switch whose value is missing: -s for station, -m for the
        /// manager address, -a for the program address and -M for the user id; the data folder text
        /// names no switch.
        /// </summary>
        public const string MissingCliParamStation = "CLI: nije naveden naziv stanice (-s parametar).";
        public const string MissingCliParamManagerAddress = "CLI: nije navedena adresa SyreLia programa (-m managerAddress).";
        public const string MissingCliParamAppAddress = "CLI: nije navedena adresa na kojoj treba raditi program (-a myNetMqAddress).";
        public const string MissingCliParamDataFolder = "CLI: nije poznat path do data foldera";
        public const string MissingCliParamUserId = "CLI: nije naveden userId korisnika (-M parametar).";

        /// <summary>
        /// Every text here starts with the same SECRET STORAGE: prefix, one per missing item. The
        /// items are the user info config, the card PIN and the RabbitMQ address, user, password,
        /// vhost, certificate path and certificate password. These match the
        /// IRabbitConnectionParams members apart from port and the TLS flag.
        /// </summary>
        public const string SecretsStorageMissingConfig = "SECRET STORAGE: ne postoji konfiguracija za UserInfo";
        public const string SecretsStorageMissingPin = "SECRET STORAGE: nije upisan pin kartice.";
        public const string SecretsStorageMissingRmqAddress = "SECRET STORAGE: nije upisana adresa RabbitMq servera.";
        public const string SecretsStorageMissingRmqUser = "SECRET STORAGE: nije upisan Username za RabbitMq server.";
        public const string SecretsStorageMissingRmqPassword = "SECRET STORAGE: nije upisan Password za RabbitMq server.";
        public const string SecretsStorageMissingRmqVHost = "SECRET STORAGE: nije upisan vhost za RabbitMq server.";
        public const string SecretsStorageMissingRmqCertPath = "SECRET STORAGE: nije upisan path do certifikata (za pristup do RabbitMq servera).";
        public const string SecretsStorageMissingRmqCertPassword = "SECRET STORAGE: nije upisana lozinka certifikata (za pristup do RabbitMq servera).";
    }
}
