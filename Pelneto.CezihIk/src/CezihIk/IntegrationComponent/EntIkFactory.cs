/*
 * Builds, on first demand, one CEZIH integration wrapper and the four message senders that work
 * through it, then hands out that same wrapper on later calls. The constructor only stores its
 * dependencies and works out the application's startup folder. Create takes the user's name from
 * the smart card or the provider config, builds the answer receivers, and copies the licence file
 * chosen by the medical activity or HZZO code. It then creates the wrapper and gives it, viewed as
 * IEntIkInternals, to each sender together with one shared signature provider. Dispose releases
 * the wrapper once.
 */
using System;
using System.IO;
using System.Reflection;

using CezihContracts;
using Pelneto.CezihSupport;

using CezihContracts.EntIk;
using CezihContracts.Metadata;

using CezihIk.Answers;
using Pelneto.Log;
using Pelneto.Extensions;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Pelneto.FileSystem;
using CezihIk.Security;
using Easy.MessageHub;
using CezihIk.Messages;

namespace CezihIk.IntegrationComponent {
    /// <summary>
    /// Acts as both the factory for the integration object and the holder of the senders, so the
    /// sender properties are only usable after Create.
    /// </summary>
    public class EntIkFactory : IEntIkFactory, IDisposable, ICezihMessageSenders {
        private bool _disposed = false;
        private readonly ILogger _logger;
        private readonly IEntIkAnswerAdapter _entIkAnswerAdapter;
        private readonly IMessageHub _messageHub;

        /// <summary>
        /// Stays null until Create succeeds and also serves as the "already built" flag checked by
        /// Create.
        /// </summary>
        private IEntIk _entIK;
        /// <summary>
        /// This property and the three below stay null until the first successful Create call.
        /// </summary>
        public ICezihTraditionalMessageSender CezihTraditionalMessageSender { get; private set; }
        public ICezihPomagalaMessageSender PomagalaMessageSender { get; private set; }
        public ICezihFtukMessageSender FtukMessageSender { get; private set; }
        public ICezihNjegaMessageSender NjegaMessageSender { get; private set; }

        private readonly IAdvancedSecurityProvider _smartCard;
        private readonly X509Certificate2 _userCertificate;
        private readonly SmartCardType _smartCardType;
        private readonly string _hzzoCode;
        private readonly string _medicalActivity;
        private readonly string _startupPath;
        private readonly IEntIkConventions _entIkConventions;

        #region EntIkConfig

        private readonly IEntIkConfig _entIkConfig;
        private readonly IOrganizationConfig _organizationConfig;
        private readonly IProviderConfig _providerConfig;
        private readonly ISendingApplicationConfig _sendingApplicationConfig;
        #endregion

        public EntIkFactory(IMessageHub messageHub,
            IAdvancedSecurityProvider smartCard,
            string medicalActivity,
            string hzzoCode,
            IEntIkConventions entIkConventions,

            IEntIkConfig entIkConfig,
            IOrganizationConfig organizationConfig,
            IProviderConfig providerConfig,
            ISendingApplicationConfig sendingApplicationConfig,

            X509Certificate2 userCertificate,
            SmartCardType smartCardType,
            ILogger logger) {

            _messageHub = messageHub;
            _smartCard = smartCard;
            _medicalActivity = medicalActivity;
            _hzzoCode = hzzoCode;
            _entIkConventions = entIkConventions;
            _entIkConfig = entIkConfig;
            _organizationConfig = organizationConfig;
            _providerConfig = providerConfig;
            _sendingApplicationConfig = sendingApplicationConfig;
            _logger = logger;
            _userCertificate = userCertificate;
            _smartCardType = smartCardType;
            _entIkAnswerAdapter = new CezihIk.Answers.EntIkAnswerAdapter(_entIkConventions);
            // Falls back to the executing assembly when there is no entry assembly; the folder is
            // both the wrapper's licence folder and the root of the licence copy paths.
            _startupPath = Path.GetDirectoryName((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location);
        }

        public IEntIk Create() {
            // Later calls skip the whole block and return the cached wrapper, so the senders are
            // built only once.
            if(_entIK == null) {
                // Uses the provider config when there is no smart card or when the card gives a
                // null name; each name falls back on its own.
                string userFirstName = _smartCard?.UserName ?? _providerConfig.FirstName;
                string userLastName = _smartCard?.UserSurname ?? _providerConfig.LastName;

                var cezihAnswerReceiver = new CezihIk.Answers.CezihAnswerReceiverNMW(_messageHub, _entIkAnswerAdapter, _logger);
                var cezihPomagalaAnswersReceiver = new CezihIk.Answers.CezihPomagalaAnswersReceiver(_messageHub, _entIkAnswerAdapter, _logger);
                var cezihFtukAnswerReceiver = new CezihIk.Answers.CezihFtukAnswersReceiver(_messageHub, _entIkAnswerAdapter, _logger);
                var cezihNjegaAnswersReceiver = new CezihIk.Answers.CezihNjegaAnswerReceiver(_messageHub, _entIkAnswerAdapter, _logger);

                // Runs before the wrapper is created, so the licence is already in the startup
                // folder passed below as licenceFolder. If it throws, _entIK stays null and a
                // later Create tries again.
                PrepareLicenceFile();

                // One signature provider instance is shared by the wrapper and every sender.
                var digSig = new XmlDigitalSignatureProviderExt(_userCertificate, _logger);

                _entIK = CezihIk.IntegrationComponent.EntIkWrapper.GetInstance(
                    _messageHub,
                    _entIkConventions,

                    loginUserName: userFirstName,
                    loginUserSurname: userLastName,

                    new SSLCertificateProviderExt(_userCertificate, _logger),
                    digSig,

                    cezihAnswerReceiver,
                    cezihPomagalaAnswersReceiver,
                    cezihFtukAnswerReceiver,
                    cezihNjegaAnswersReceiver,

                    _entIkConfig,
                    _organizationConfig,
                    _providerConfig,
                    _sendingApplicationConfig,

                    _logger,
                    medicalActivity: _medicalActivity,
                    licenceFolder: _startupPath
                    );

                // The traditional sender gets the same receiver object the wrapper was given, seen
                // through its helper interface.
                var answerHelper = cezihAnswerReceiver as CezihIk.Answers.ICezihAnswerHelperNMW;
                CezihTraditionalMessageSender = new CezihIk.Messages.CezihMessageSenderNMW(
                    _messageHub,
                    _entIkConventions,
                    _entIK as IEntIkInternals,
                    _hzzoCode,
                    answerHelper,
                    _entIkAnswerAdapter,
                    digSig,
                    _logger);

                // The Pomagala, Ftuk and Njega senders take the same arguments, including the
                // smart card, certificate and card type. The traditional sender instead takes the
                // HZZO code and the answer helper.
                PomagalaMessageSender = new CezihIk.Messages.CezihPomagalaMessageSender(
                    _messageHub,
                    _smartCard,
                    _entIkConventions,
                    _entIK as IEntIkInternals,
                    _entIkAnswerAdapter,
                    digSig,
                    _userCertificate,
                    _smartCardType,
                    _logger);

                FtukMessageSender = new CezihIk.Messages.CezihFtukMessageSender(
                         _messageHub,
                         _smartCard,
                         _entIkConventions,
                         _entIK as IEntIkInternals,
                         _entIkAnswerAdapter,
                         digSig,
                         _userCertificate,
                         _smartCardType,
                         _logger);

                NjegaMessageSender = new CezihIk.Messages.CezihNjegaMessageSender(
                    _messageHub,
                    _smartCard,
                    _entIkConventions,
                    _entIK as IEntIkInternals,
                    _entIkAnswerAdapter,
                    digSig,
                    _userCertificate,
                    _smartCardType,
                    _logger);
            }
            return _entIK;
        }

        /// <summary>
        /// Picks the licence subfolder and copies its licence file to the startup folder. A
        /// non-blank medical activity takes precedence over the HZZO code, and if both are blank it
        /// throws.
        /// </summary>
        private void PrepareLicenceFile() {
            string logPrefix = $"{nameof(EntIkFactory)}.{nameof(PrepareLicenceFile)}";
            var ml = new MedicalActivityLicense();
            string licenseFolder = String.Empty;
            if(!String.IsNullOrWhiteSpace(_medicalActivity)) {
                // Enum.TryParse also accepts numeric text, so a value such as "3" parses even if
                // no member has that number; any other unknown name throws here.
                if(!Enum.TryParse<MedicalActivity>(_medicalActivity, out MedicalActivity medicalActivity)) {
                    _logger.LogError($"{logPrefix} nepoznat medicalActivity={_medicalActivity}");
                    throw new CytaviaException($"ne znam odrediti licencu za djelatnost {_medicalActivity}");
                }
                // The HZZO code is not used on this path; only the parsed activity picks the
                // folder.
                var r = ml.GetLicenseFolderName(string.Empty, medicalActivity);
                if(r.Failure) {
                    _logger.LogError($"{logPrefix} nemam licencu za medicalActivity={_medicalActivity}");
                    throw new CytaviaException($"nema licence za djelatnost {_medicalActivity}");
                }
                licenseFolder = r.Value;
            } else if(!String.IsNullOrWhiteSpace(_hzzoCode)) {
                // Without an activity, the HZZO code is looked up with OpciPodaci as the activity.
                var r = ml.GetLicenseFolderName(_hzzoCode, MedicalActivity.OpciPodaci);
                if(r.Failure) {
                    throw new CytaviaException($"ne znam odrediti licencu za djelatnost {_hzzoCode}");
                }
                licenseFolder = r.Value;
            } else {
                throw new CytaviaException("nije navedena djelatnost niti hzzo kod");
            }
            _logger.LogInfo($"{logPrefix} Radim s {licenseFolder} licencom");
            // With storage folder "Licences", subfolder "A" and file name "lic.xml", this copies
            // startup\Licences\A\lic.xml to startup\lic.xml.
            string sourceFile = Path.Combine(_startupPath, _entIkConventions.LicenseStorageFolder, licenseFolder, _entIkConventions.LicenceFileName);
            string destFile = Path.Combine(_startupPath, _entIkConventions.LicenceFileName);

            // A failed copy is logged and thrown, so Create never builds the wrapper without the
            // licence file in place.
            if(FileSystemWrapper.FileCopy(sourceFile, destFile).Failure) {
                string m = $"{logPrefix} NE MOGU KOPIRATI LICENCU: {sourceFile} ==> {destFile}";
                _logger.LogError(m);
                throw new CytaviaException(m);
            }
            _logger.LogDebug($"{logPrefix} kopirana licenca {sourceFile} ==> {destFile}");
        }

        /// <summary>
        /// Standard dispose pattern; suppressing finalization leaves any GC work to the wrapper's
        /// own disposal.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The flag makes calls after the first do nothing. It is set only after the wrapper's
        /// disposal returns, so if that throws, a later call tries again.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(!_disposed) {
                ((IDisposable)_entIK).GuardedDispose();
                _disposed = true;
            }
        }
    }
}
