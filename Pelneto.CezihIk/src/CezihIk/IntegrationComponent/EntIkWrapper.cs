/*
 * Wraps one HCAgent from the com.ericsson.healthcare library. The private constructor, reached
 * through GetInstance, creates the agent, copies endpoint URLs and the organization, provider and
 * application settings onto it, installs the SSL and XML-signature providers, and subscribes the
 * answer receivers to its result events. After that, callers start and stop message handling, send
 * poll requests and read the waiting or sent-without-response storage through thin methods, most
 * of which log agent exceptions instead of rethrowing them. Agent alarms arrive in
 * HCAgentOnHCAgentAlarm, which throttles poll-completion and communication-error alarms using
 * timestamps kept as interlocked tick counts, logs the rest and publishes an EntIkAlarm on the
 * message hub. A poll-completion alarm is what triggers StartHandlingFailedMessages, which a
 * counter guards so that concurrent calls skip instead of running twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Pelneto.Util;
using com.ericsson.healthcare;
using Pelneto.Extensions;
using Pelneto.Log;
using CezihContracts.EntIk;
using com.ericsson.healthcare.security;
using CezihContracts.Infrastructure;
using CezihIk.Answers;
using Easy.MessageHub;

namespace CezihIk.IntegrationComponent
{
    // ReSharper disable once InconsistentNaming
    public partial class EntIkWrapper : IEntIk, IDisposable, IEntIkInternals
    {
        /// <summary>
        /// Time failed-message handling was last started, stored as DateTime ticks so that
        /// LastFailedMessages can read and write it atomically with Interlocked from the agent's
        /// alarm callbacks.
        /// </summary>
        private long _lastFailedMessages;
        /// <summary>
        /// Time of the most recent Er_InternalError or Er_CommunicationError alarm, whether or not
        /// it was reported, also kept as ticks; it drives the quiet window in
        /// HCAgentOnHCAgentAlarm.
        /// </summary>
        private long _lastCommunicationErrorReported;
        private readonly HCAgent _hcAgent;

        /// <summary>
        /// Instance handed out by GetInstance; once set, it is returned for every later call and
        /// the arguments of those calls are ignored.
        /// </summary>
        private static EntIkWrapper s_singleInstance;
        private bool _disposed;
        private readonly ILogger _logger;
        private readonly IEntIkConventions _entIkConventions;
        /// <summary>
        /// Number of StartHandlingFailedMessages calls currently inside the method; only a call
        /// that raises it from 0 to 1 does the work.
        /// </summary>
        private int _startHandlingFailedMessagesCounter;

        private readonly IMessageHub _messageHub;



        /// <summary>
        /// Wraps an alarm in an EntIkAlarm and publishes it on the hub; any exception from Publish
        /// is logged with the alarm's values instead of propagating back into the alarm handler.
        /// </summary>
        private void SendAlarm(string alarmName, string message, bool mustQuit)
        {
            try
            {
                _messageHub.Publish(new EntIkAlarm(alarmName, message, mustQuit));
            }
            catch (Exception exception)
            {
                _logger.LogException($"{nameof(SendAlarm)} alarmName={alarmName} message={message} mustQuit={mustQuit}", exception);
            }
        }

        #region "Handle exceptions"

        /// <summary>
        /// The getter rebuilds a DateTime from the stored ticks, so the Kind of the assigned value
        /// is not kept; callers only subtract it from DateTime.UtcNow, and subtraction ignores
        /// Kind.
        /// </summary>
        private DateTime LastFailedMessages
        {
            get { return new DateTime(Interlocked.Read(ref _lastFailedMessages)); }
            set { Interlocked.Exchange(ref _lastFailedMessages, value.Ticks); }
        }


        private DateTime LastCommunicationErrorReported
        {
            get { return new DateTime(Interlocked.Read(ref _lastCommunicationErrorReported)); }
            set { Interlocked.Exchange(ref _lastCommunicationErrorReported, value.Ticks); }
        }

        /// <summary>
        /// Handler attached to the agent's OnHCAgentAlarm. Poll-completion alarms never reach the
        /// hub; their only effect is that they may start failed-message handling. Every other code
        /// is logged and published, with mustQuit true only for the four Oi_ codes listed. Codes
        /// not in the switch go through with mustQuit false.
        /// </summary>
        public void HCAgentOnHCAgentAlarm(object sender, EventArgs e)
        {
            bool mustQuit = false;

            try
            {
                // An EventArgs that is not an alarm makes this cast throw InvalidCastException,
                // which the outer catch logs.
                var alarm = (IHCAgentAlarm)e;
                switch (alarm.Code)
                {
                    case HCAgentAlarmCode.Ok_PollRequestCompleteMessageStorageTransaction:
                        // On the first alarm, LastFailedMessages is DateTime.MinValue, so the
                        // difference exceeds any configured span and handling starts at once.
                        // Example with a 5-minute span: alarms at 10:00 and 10:03 start handling
                        // only at 10:00; a third alarm at 10:06 starts it again.
                        var diff = DateTime.UtcNow - LastFailedMessages;
                        if (diff > _entIkConventions.FailedMessagesHandlingTimeSpan)
                        {
                            // The stamp is written before the call, so alarms that arrive while
                            // StartHandlingFailedMessages is still running are measured from this
                            // start and ignored if they fall within the span.
                            LastFailedMessages = DateTime.UtcNow;
                            _logger.LogInfo("Radi " + alarm.Reason + " pozivam StartHandlingFailedMessages()");
                            StartHandlingFailedMessages();
                        }
                        else
                        {
                            _logger.LogInfo(string.Format("Ignoriram {0} jer je prošlo samo {1}ms od prethodnog alarma.",
                                                          alarm.Reason, diff.TotalMilliseconds));
                        }

                        // Returning here skips the logging and publishing below, so this code
                        // never reaches the message hub.
                        return;
                    case HCAgentAlarmCode.Er_InternalError:
                    case HCAgentAlarmCode.Er_CommunicationError:
                        // The gap is measured from the previous error of either code, and the
                        // stamp moves on every error, reported or not. With a 60 s span, errors at
                        // 0 s, 30 s and 100 s: the first is reported (its gap is from MinValue),
                        // the second is suppressed (30 s) and the third is reported (70 s after
                        // the second). A gap exactly equal to the span is reported, and a steady
                        // stream of errors closer together than the span stays silent.
                        var communicationErrorTimeSpanToReport =
                            DateTime.UtcNow - LastCommunicationErrorReported;
                        LastCommunicationErrorReported = DateTime.UtcNow;
                        if (communicationErrorTimeSpanToReport <
                            _entIkConventions.IgnoreCommunicationErrorTimeSpan)
                        {
                            return;
                        }

                        break;
                    // Each of the four Oi_ codes only sets mustQuit, which reaches hub subscribers
                    // inside the EntIkAlarm; the alarm is still logged and published like any
                    // other.
                    case HCAgentAlarmCode.Oi_ServiceAvailability:
                        mustQuit = true; // cezih neaktivan
                        break;
                    case HCAgentAlarmCode.Oi_SecurityConfiguration:
                        mustQuit = true; // problem s certifikatima
                        break;
                    case HCAgentAlarmCode.Oi_ConceptConfiguration:
                        mustQuit = true; // something is wrong with HCAgent configuration - server address
                        break;
                    case HCAgentAlarmCode.Oi_PollingInformation:
                        mustQuit = true; // network configuration
                        break;
                }

                // Only alarms not returned above get here: communication or internal errors past
                // the quiet window, the Oi_ codes, and any code the switch does not name.
                var dateTime = DateTimeHelper.HumanIsoDateTime(alarm.AlarmDateTime);
                var message = $"ALARM: {dateTime} {alarm.Code} RecommendedAction: {alarm.RecommendedAction} Reason: {alarm.Reason}";
                // When the agent attached an exception, it is logged with its details; otherwise
                // the message alone is logged at error level.
                if (alarm.OccuredException != null)
                {
                    _logger.LogException(message, alarm.OccuredException);
                }
                else
                {
                    _logger.LogError(message);
                }

                // The alarm is named after its enum member, for example Er_CommunicationError.
                var alarmName = alarm.Code.ToString();
                SendAlarm(alarmName, message, mustQuit);
            }
            catch (Exception exception)
            {
                // Any failure in the handler, including the cast above, is logged and not rethrown
                // into the agent.
                _logger.LogException("Error (HCAgent_OnHCAgentAlarm)", exception);
            }
        }

        #endregion

        /// <summary>
        /// These three are set only by the private constructor. Aid is the provider's
        /// ApplicationID; together with InstanceIdentifierPrefix, it builds both the agent's
        /// InstanceIdentifier and the file name that StartHandlingFailedMessages looks for.
        /// </summary>
        public string LicenseFor { get; private set; }
        public string Aid { get; private set; }
        public string StartupPath { get; private set; }

        public IHCAgent InternalHCAgent
        {
            get { return _hcAgent; }
        }



        /// <summary>
        /// Sets only the hub, conventions, logger and both alarm timestamps. It creates no agent,
        /// so _hcAgent, LicenseFor, Aid and StartupPath stay null and InternalHCAgent returns null.
        /// GetStorageInfo is the one member here that checks for a null agent.
        /// </summary>
        public EntIkWrapper(IMessageHub messageHub, IEntIkConventions entIkConventions, ILogger logger)
        {
            _messageHub = messageHub;
            _entIkConventions = entIkConventions;
            _logger = logger;

            LastFailedMessages = LastCommunicationErrorReported = DateTime.MinValue;
        }



        /// <summary>
        /// Reached through GetInstance; builds and configures the agent. _hcAgent must be created
        /// before the Set methods, which all write into it. Each of them checks its argument with
        /// Preconditions.CheckNotNull, except SetExternalProviders, which stores both providers as
        /// given.
        /// </summary>
        private EntIkWrapper(IMessageHub messageHub, IEntIkConventions entIkConventions, string firstName, string lastName,
                             ISSLCertificateProviderExt sslCertificateProvider,
                             IXmlDigitalSignatureProviderExt xmlDigitalSigProvider,
                             IHCAgentAnswersNMW cezihAnswer_NMW_Receiver,
            IPomagalaAnswersReceiver ePomagalaAnswersReceiver,
            ICezihFtukAnswersReceiver eFtukAnswersReceiver, INjegaAnswersReceiver eNjegaAnswersReceiver, IEntIkConfig entIkConfig, IOrganizationConfig organization,
                             IProviderConfig provider, ISendingApplicationConfig application, ILogger logger, string licenseFor,
                             string startupPath)
        {
            _messageHub = messageHub;
            _entIkConventions = entIkConventions;
            // Both timestamps start at MinValue, so neither the first poll-completion alarm nor
            // the first communication error is throttled.
            LastFailedMessages = LastCommunicationErrorReported = DateTime.MinValue;
            _logger = logger;
            LicenseFor = licenseFor;
            StartupPath = startupPath;
            Aid = provider.ApplicationID;

            // The instance identifier is InstanceIdentifierPrefix followed by ApplicationID; the
            // same pair appears in the failed-message file name.
            _hcAgent = new HCAgent { InstanceIdentifier = _entIkConventions.InstanceIdentifierPrefix + provider.ApplicationID };
            // The alarm handler is attached before any configuration is copied in.
            _hcAgent.OnHCAgentAlarm += HCAgentOnHCAgentAlarm;

            SetHCAgentWsNMW(entIkConfig);

            SetHCAgentOrganizationConfiguration(organization);

            // The first and last names come from GetInstance's loginUserName and loginUserSurname,
            // not from provider.
            SetHCAgentProviderConfiguration(provider, firstName, lastName);

            SetHCAgentSendingApplicationConfiguration(application);

            SetExternalProviders(sslCertificateProvider, xmlDigitalSigProvider);

            // Each receiver's methods are subscribed to the agent's events once, here; a null
            // receiver makes the precondition check throw.
            SetEventHandlingMethods_NMW(cezihAnswer_NMW_Receiver);
            SetEventHandlingMethodsEPomagala(ePomagalaAnswersReceiver);
            SetEventHandlingMethodsEFTUK(eFtukAnswersReceiver);
            SetEventHandlingMethodsENjega(eNjegaAnswersReceiver);
        }

        /// <summary>
        /// Returns the one shared wrapper, creating it on the first call. Arguments are mapped by
        /// position: loginUserName and loginUserSurname become the provider's names,
        /// medicalActivity becomes LicenseFor, and licenceFolder becomes StartupPath.
        /// </summary>
        internal static EntIkWrapper GetInstance(IMessageHub messageHub,
                                                 IEntIkConventions entIkConventions, string loginUserName, string loginUserSurname,
                                                 ISSLCertificateProviderExt sslCertificateProvider,
                                                 IXmlDigitalSignatureProviderExt xmlDigitalSigProvider,
                                                 IHCAgentAnswersNMW cezihAnswer_NMW_Receiver,
                                                 IPomagalaAnswersReceiver ePomagalaAnswersReceiver,
                                                 ICezihFtukAnswersReceiver eFtukAnswersReceiver,
                                                 INjegaAnswersReceiver eNjegaAnswersReceiver,
                                                 IEntIkConfig entIkConfig, IOrganizationConfig organization,
                                                 IProviderConfig provider,
                                                 ISendingApplicationConfig application, ILogger log, string medicalActivity, string licenceFolder)
        {
            return s_singleInstance ?? (s_singleInstance = new EntIkWrapper(
                messageHub, entIkConventions, loginUserName, loginUserSurname, sslCertificateProvider, xmlDigitalSigProvider, cezihAnswer_NMW_Receiver, ePomagalaAnswersReceiver, eFtukAnswersReceiver, eNjegaAnswersReceiver, entIkConfig, organization, provider, application, log,
                                        medicalActivity, licenceFolder)
                               );
        }



        /// <summary>
        /// Passes straight to the agent with no try/catch, so agent exceptions reach the caller,
        /// unlike most members here.
        /// </summary>
        public void StartMessageHandling()
        {
            _hcAgent.StartMessageHandling();
        }


        public void StopMessageHandling()
        {
            _hcAgent.StopMessageHandling();
        }


        /// <summary>
        /// Only one call runs the body at a time. Interlocked.Increment returns 1 for a call that
        /// finds no other in progress, while a concurrent call sees 2 or more and returns without
        /// waiting. The finally decrements on every path, the skipped one included, so the counter
        /// goes back to 0 when all callers leave.
        /// </summary>
        public void StartHandlingFailedMessages()
        {
            try
            {
                if (Interlocked.Increment(ref _startHandlingFailedMessagesCounter) < 2)
                {
                    // For example, a prefix "X" and an Aid "42" give "hcastX42".
                    // Directory.GetFiles treats this as a search pattern over the top level of
                    // StartupPath only; a name without * or ? matches just a file of that name. If
                    // no such file exists, the agent is not asked to handle failed messages.
                    var fileName = "hcast" + _entIkConventions.InstanceIdentifierPrefix + Aid;
                    if (Directory.GetFiles(StartupPath, fileName, SearchOption.TopDirectoryOnly).Length>0)
                    {
                        _logger.LogInfo($"Begin StartHandlingFailedMessages fileName={fileName}");
                        _hcAgent.StartHandlingFailedMessages();
                        _logger.LogInfo($"End StartHandlingFailedMessages fileName={fileName}");
                    }
                    else
                    {
                        _logger.LogInfo($"Ne postoji {fileName} u folderu {StartupPath}. Ne pozivam EntIK.StartHandlingFailedMessages");
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions, such as GetFiles failing on a missing StartupPath directory, are
                // logged and not rethrown.
                _logger.LogException("EntIk." + nameof(StartHandlingFailedMessages), exception);
            }
            finally
            {
                Interlocked.Decrement(ref _startHandlingFailedMessagesCounter);
            }
        }


        /// <summary>
        /// Picks the poll service and sends one poll request. Any value other than exactly
        /// "G1_NMW", null included, selects CIT_2011a. The choice is stored on the shared agent and
        /// stays set until the next call. Exceptions are logged, not rethrown.
        /// </summary>
        public void SendPollRequest(string applicationInstanceIdentifier, string hcProviderInstanceIdentifier,
                                    string hcOrganizationInstanceIdentifier, string pollServiceType = "G1_NMW")
        {
            try
            {
                if (pollServiceType == "G1_NMW")
                {
                    _hcAgent.PollService = PollServiceType.G1_NMW;
                }
                else
                {
                    _hcAgent.PollService = PollServiceType.CIT_2011a;
                }

                _hcAgent.SendPollRequest(applicationInstanceIdentifier, hcProviderInstanceIdentifier, hcOrganizationInstanceIdentifier);
            }
            catch (Exception ex)
            {
                _logger.LogException(nameof(SendPollRequest), ex);
            }
        }

        /// <summary>
        /// Returns the ids and creation times of messages in the agent's Waiting storage; see
        /// GetStorageInfo for when the result is empty.
        /// </summary>
        public Dictionary<string, DateTime> GetWaitingMessages()
        {
            return GetStorageInfo(MessageStorageType.Waiting);
        }

        public Dictionary<string, DateTime> GetSentMessagesWoResponse()
        {
            return GetStorageInfo(MessageStorageType.SentWithoutResponse);
        }

        /// <summary>
        /// Copies the agent's storage listing into a dictionary keyed by MessageId. The result is
        /// empty, never null, when the agent is null, when the agent's GetStorageInfo throws or
        /// returns null, or when copying fails.
        /// </summary>
        private Dictionary<string, DateTime> GetStorageInfo(MessageStorageType messageType)
        {
            var result = new Dictionary<string, DateTime>();
            if (_hcAgent == null)
            {
                _logger.LogError("Error GetStorageInfo: MyHCAgent je null !");
                return result;
            }

            StorageInfo storageInfo = null;
            try
            {
                storageInfo = _hcAgent.GetStorageInfo(messageType);
            }
            catch (Exception ex)
            {
                _logger.LogException("Error (GetStorageInfo1): " + ex.Message, ex);
            }

            if (storageInfo != null)
            {
                try
                {
                    _logger.LogError("Found GetStorageInfo: " + storageInfo.MessageCount);
                    // Capacity is preset to MessageCount. A repeated MessageId makes Add throw,
                    // and so does a MessageList shorter than MessageCount; either way, the catch
                    // below discards the partial result.
                    result = new Dictionary<string, DateTime>(storageInfo.MessageCount);
                    for (int i = 0; i < storageInfo.MessageCount; i++)
                    {
                        result.Add(storageInfo.MessageList[i].MessageId, storageInfo.MessageList[i].CreatedTime);
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogException("Error (GetStorageInfo2): " + ex.Message, ex);
                    result = new Dictionary<string, DateTime>();
                }
            }

            return result;
        }

        /// <summary>
        /// Overwrites only the MedicalTeamId of the agent's provider, with no check for a null or
        /// empty team.
        /// </summary>
        public void SetHCAgentMedicalTeam(string team)
        {
            _hcAgent.HCProvider.MedicalTeamId = team;
        }
        /// <summary>
        /// Copies the facility onto the organization: grad, drzava, kbr, ptt and ulica go to the
        /// address; sifra and matbr to the two instance identifiers; naziv to the name; and tel to
        /// the telecom address. It overwrites what SetHCAgentOrganizationConfiguration wrote,
        /// except UniqueIdentifier and UniqueIdentifierExt, which keep their earlier values.
        /// </summary>
        public void SetHCAgentMedicalFacility(IMedicalFacility mf)
        {
            Preconditions.CheckNotNull(mf, nameof(mf));

            _hcAgent.HCProvider.HCOrganization.Address.City = mf.grad;
            _hcAgent.HCProvider.HCOrganization.Address.Country = mf.drzava;
            _hcAgent.HCProvider.HCOrganization.Address.HouseNumber = mf.kbr;
            _hcAgent.HCProvider.HCOrganization.Address.PostalCode = mf.ptt;
            _hcAgent.HCProvider.HCOrganization.Address.StreetName = mf.ulica;
            _hcAgent.HCProvider.HCOrganization.InstanceIdentifier = mf.sifra;
            _hcAgent.HCProvider.HCOrganization.InstanceIdentifierExt = mf.matbr;
            _hcAgent.HCProvider.HCOrganization.OrganizationName = mf.naziv;
            _hcAgent.HCProvider.HCOrganization.TelecommunicationAddress = mf.tel;

        }
        /// <summary>
        /// Public, so it can run again after construction; it replaces every organization field,
        /// including the two unique identifiers that SetHCAgentMedicalFacility leaves alone.
        /// </summary>
        public void SetHCAgentOrganizationConfiguration(IOrganizationConfig organization)
        {
            Preconditions.CheckNotNull(organization, nameof(organization));

            _hcAgent.HCProvider.HCOrganization.Address.City = organization.Address.City;
            _hcAgent.HCProvider.HCOrganization.Address.Country = organization.Address.Country;
            _hcAgent.HCProvider.HCOrganization.Address.HouseNumber = organization.Address.HouseNumber;
            _hcAgent.HCProvider.HCOrganization.Address.PostalCode = organization.Address.PostalCode;
            _hcAgent.HCProvider.HCOrganization.Address.StreetName = organization.Address.StreetName;
            _hcAgent.HCProvider.HCOrganization.InstanceIdentifier = organization.InstanceIdentifier;
            _hcAgent.HCProvider.HCOrganization.InstanceIdentifierExt = organization.InstanceIdentifierExt;
            _hcAgent.HCProvider.HCOrganization.OrganizationName = organization.OrganizationName;
            _hcAgent.HCProvider.HCOrganization.TelecommunicationAddress = organization.TelecommunicationAddress;
            _hcAgent.HCProvider.HCOrganization.UniqueIdentifier = organization.UniqueIdentifier;
            _hcAgent.HCProvider.HCOrganization.UniqueIdentifierExt = organization.UniqueIdentifierExt;
        }

        /// <summary>
        /// Copies every endpoint URL as given. A null or empty value in entIkConfig is passed to the agent
        /// unchanged.
        /// </summary>
        private void SetHCAgentWsNMW(IEntIkConfig entIkConfig)
        {
            Preconditions.CheckNotNull(entIkConfig, nameof(entIkConfig));

            _hcAgent.AccountingWebService_NMW_Url = entIkConfig.AccountingWebService_NMW_Url;
            _hcAgent.CompletedTransactionsWebService_NMW_Url = entIkConfig.CompletedTransactionsWebService_NMW_Url;
            _hcAgent.InjuryAndIllnessReport_NMW_Url = entIkConfig.InjuryAndIllnessReport_NMW_Url;
            _hcAgent.MalignousIllnessReport_NMW_Url = entIkConfig.MalignousIllnessReport_NMW_Url;
            _hcAgent.PatientCareProvisionReport_NMW_Url = entIkConfig.PatientCareProvisionReport_NMW_Url;
            _hcAgent.PompidouReport_NMW_Url = entIkConfig.PompidouReport_NMW_Url;
            _hcAgent.RefferalToMedicalCommitteeReport_NMW_Url = entIkConfig.RefferalToMedicalCommitteeReport_NMW_Url;
            _hcAgent.SeriousInfectionNotification_NMW_Url = entIkConfig.SeriousInfectionNotification_NMW_Url;
            _hcAgent.UnwantedImmunizationSideEffectsReport_NMW_Url = entIkConfig.UnwantedImmunizationSideEffectsReport_NMW_Url;
            _hcAgent.PrescriptionHRV_NMW_Url = entIkConfig.PrescriptionHRV_NMW_Url;
            _hcAgent.StornoMessage_NMW_Url = entIkConfig.StornoMessage_NMW_Url;
            _hcAgent.PZZReferral2_NMW_Url = entIkConfig.PZZReferral2_NMW_Url;
            _hcAgent.PZZReferral2SampleInformation_NMW_Url = entIkConfig.PZZReferral2SampleInformation_NMW_Url;
            _hcAgent.SickleaveReport_NMW_Url = entIkConfig.SickleaveReport_NMW_Url;
            _hcAgent.GPInsuranceCompanyEncounterReport_NMW_Url = entIkConfig.GPInsuranceCompanyEncounterReport_NMW_Url;
            _hcAgent.DentistInsuranceCompanyEncounterReport_NMW_Url = entIkConfig.DentistInsuranceCompanyEncounterReport_NMW_Url;
            _hcAgent.PediatricianInsuranceCompanyEncounterReport_NMW_Url =
                entIkConfig.PediatricianInsuranceCompanyEncounterReport_NMW_Url;
            _hcAgent.GynecologistInsuranceCompanyEncounterReport_NMW_Url =
                entIkConfig.GynecologistInsuranceCompanyEncounterReport_NMW_Url;
            _hcAgent.SKZZAndHOSReferral2_NMW_Url = entIkConfig.SKZZAndHOSReferral2_NMW_Url;
            _hcAgent.SKZZAndHOSReferral2Response_NMW_Url = entIkConfig.SKZZAndHOSReferral2Response_NMW_Url;
            _hcAgent.TakeoverSKZZAndHOSReferral2_NMW_Url = entIkConfig.TakeoverSKZZAndHOSReferral2_NMW_Url;
            _hcAgent.RetrieveSKZZAndHOSReferral2_NMW_Url = entIkConfig.RetrieveSKZZAndHOSReferral2_NMW_Url;
            _hcAgent.TakeoverPrescriptionHRV_NMW_Url = entIkConfig.TakeoverPrescriptionHRV_NMW_Url;
            _hcAgent.PrescriptionHRVResponse_NMW_Url = entIkConfig.PrescriptionHRVResponse_NMW_Url;
            _hcAgent.PrescriptionHRV_HIReport_NMW_Url = entIkConfig.PrescriptionHRV_HIReport_NMW_Url;
            _hcAgent.PZZReferral2Response_NMW_Url = entIkConfig.PZZReferral2Response_NMW_Url;
            _hcAgent.RetrievePrescriptionHRV_NMW_Url = entIkConfig.RetrievePrescriptionHRV_NMW_Url;
            _hcAgent.RetrievePZZReferral2_NMW_Url = entIkConfig.RetrievePZZReferral2_NMW_Url;
            _hcAgent.TakeoverPZZReferral2_NMW_Url = entIkConfig.TakeoverPZZReferral2_NMW_Url;
            _hcAgent.CommunicationMessageUrl = entIkConfig.CommunicationMessageUrl;

            _hcAgent.MedicalAidRequestUrl = entIkConfig.MedicalAidRequestUrl;
            _hcAgent.RetrieveMedicalAidUrl = entIkConfig.RetrieveMedicalAidUrl;
            _hcAgent.TakeoverMedicalAidUrl = entIkConfig.TakeoverMedicalAidUrl;
            _hcAgent.MedicalAidDeliveryUrl = entIkConfig.MedicalAidDeliveryUrl;

            _hcAgent.PhysicalTherapyRequestUrl = entIkConfig.PhysicalTherapyRequestUrl;
            _hcAgent.PhysicalTherapyRetrieveUrl = entIkConfig.PhysicalTherapyRetrieveUrl;
            _hcAgent.PhysicalTherapyResultUrl = entIkConfig.PhysicalTherapyResultUrl;

            _hcAgent.HomeHealthCareRequestUrl = entIkConfig.HomeHealthCareRequestUrl;
            _hcAgent.HomeHealthCareResultUrl = entIkConfig.HomeHealthCareResultUrl;
            _hcAgent.HomeHealthCareRetrieveUrl = entIkConfig.HomeHealthCareRetrieveUrl;
            _hcAgent.HomeHealthCareTakeoverUrl = entIkConfig.HomeHealthCareTakeoverUrl;
        }

        /// <summary>
        /// Provider fields come from provider, except the names, which come from the login user
        /// passed in.
        /// </summary>
        private void SetHCAgentProviderConfiguration(IProviderConfig provider, string firstName, string lastName)
        {
            Preconditions.CheckNotNull(provider, nameof(provider));

            _hcAgent.HCProvider.Address.City = provider.Address.City;
            _hcAgent.HCProvider.Address.Country = provider.Address.Country;
            _hcAgent.HCProvider.Address.HouseNumber = provider.Address.HouseNumber;
            _hcAgent.HCProvider.Address.PostalCode = provider.Address.PostalCode;
            _hcAgent.HCProvider.Address.StreetName = provider.Address.StreetName;
            _hcAgent.HCProvider.FirstName = firstName;
            _hcAgent.HCProvider.LastName = lastName;
            _hcAgent.HCProvider.InstanceIdentifier = provider.InstanceIdentifier;
            _hcAgent.HCProvider.TelecommunicationAddress = provider.TelecommunicationAddress;
            _hcAgent.HCProvider.MedicalTeamId = provider.MedicalTeamId;
            _hcAgent.HCProvider.UniqueIdentifier = provider.UniqueIdentifier;

            // A null or blank team id still reaches MedicalTeamId through the assignment above;
            // only an id with visible characters is also passed through SetHCAgentMedicalTeam.
            if (!String.IsNullOrWhiteSpace(provider.MedicalTeamId))
            {
                SetHCAgentMedicalTeam(provider.MedicalTeamId);
            }
        }

        /// <summary>
        /// The same unique identifier and telecommunication address are written to both
        /// SendingApplication and ReceivingApplication.
        /// </summary>
        private void SetHCAgentSendingApplicationConfiguration(ISendingApplicationConfig application)
        {
            Preconditions.CheckNotNull(application, nameof(application));

            _hcAgent.SendingApplication.UniqueIdentifier = application.UniqueIdentifier;
            _hcAgent.SendingApplication.TelecommunicationAddress = application.TelecommunicationAddress;
            _hcAgent.ReceivingApplication.UniqueIdentifier = application.UniqueIdentifier;
            _hcAgent.ReceivingApplication.TelecommunicationAddress = application.TelecommunicationAddress;
        }

        private void SetExternalProviders(
            ISSLCertificateProviderExt sslCertificateProvider, IXmlDigitalSignatureProviderExt xmlDigitalSigProvider)
        {
            _hcAgent.SSLCertificateProviderExt = sslCertificateProvider;
            _hcAgent.XmlDigitalSignatureProviderExt = xmlDigitalSigProvider;
        }

        /// <summary>
        /// Each += adds one subscription, so a second call would deliver every result twice; the
        /// constructor calls this once. Besides the NMW report results, this handler also receives
        /// communication messages, end-of-send and patient-information events.
        /// </summary>
        private void SetEventHandlingMethods_NMW(IHCAgentAnswersNMW answerHandler)
        {
            Preconditions.CheckNotNull(answerHandler, nameof(answerHandler));

            _hcAgent.OnPrescriptionHRVResult_NMW += answerHandler.HCAgentOnPrescriptionHRVResultNMW;
            _hcAgent.OnPZZReferral2Result_NMW += answerHandler.HCAgentOnPZZReferral2ResultNMW;
            _hcAgent.OnSKZZAndHOSReferral2Result_NMW += answerHandler.HCAgentOnSKZZAndHOSReferral2ResultNMW;
            _hcAgent.OnDentistInsuranceCompanyEncounterResult_NMW +=
                answerHandler.HCAgentOnDentistInsuranceCompanyEncounterResultNMW;
            _hcAgent.OnGPInsuranceCompanyEncounterResult_NMW += answerHandler.HCAgentOnGPInsuranceCompanyEncounterResultNMW;
            _hcAgent.OnGynecologistInsuranceCompanyEncounterResult_NMW +=
                answerHandler.HCAgentOnGynecologistInsuranceCompanyEncounterResultNMW;
            _hcAgent.OnPediatricianInsuranceCompanyEncounterResult_NMW +=
                answerHandler.HCAgentOnPediatricianInsuranceCompanyEncounterResultNMW;
            _hcAgent.OnInjuryAndIllnessReportResult_NMW += answerHandler.HCAgentOnInjuryAndIllnessReportResultNMW;
            _hcAgent.OnMalignousIllnessReportResult_NMW += answerHandler.HCAgentOnMalignousIllnessReportResultNMW;
            _hcAgent.OnPompidouReportResult_NMW += answerHandler.HCAgentOnPompidouReportResultNMW;
            _hcAgent.OnSendInvoiceResult_NMW += answerHandler.HCAgentOnSendInvoiceResultNMW;
            _hcAgent.OnSeriousInfectionEventReportResult_NMW += answerHandler.HCAgentOnSeriousInfectionEventReportResultNMW;
            _hcAgent.OnSickleaveReportResult_NMW += answerHandler.HCAgentOnSickleaveReportResultNMW;
            _hcAgent.OnStornoMessageResult_NMW += answerHandler.HCAgentOnStornoMessageResultNMW;
            _hcAgent.OnUnwantedImmunizationSideEffectsReportResult_NMW +=
                answerHandler.HCAgentOnUnwantedImmunizationSideEffectsReportResultNMW;
            _hcAgent.OnCommunicationMessageResult += answerHandler.HCAgentOnCommunicationMessageResult;
            _hcAgent.OnRefferalToMedicalCommitteeReportPromise_NMW +=
                answerHandler.HCAgentOnRefferalToMedicalCommitteeReportPromiseNMW;
            _hcAgent.OnRefferalToMedicalCommitteeReportCompleteNotification_NMW +=
                answerHandler.HCAgentOnRefferalToMedicalCommitteeReportCompleteNotificationNMW;
            _hcAgent.OnPatientCareProvisionPromise_NMW += answerHandler.HCAgentOnPatientCareProvisionPromiseNMW;
            _hcAgent.OnPatientCareProvisionCompleteNotification_NMW +=
                answerHandler.HCAgentOnPatientCareProvisionCompleteNotificationNMW;
            _hcAgent.OnCommunicationMessageRequestFromG1 += answerHandler.HCAgentOnCommunicationMessageRequestFromG1;
            _hcAgent.OnEndSendRequest += answerHandler.HCAgentOnEndSendRequest;
            _hcAgent.OnPatientInformationResult += answerHandler.HCAgentOnPatientInformationResult;
        }

        /// <summary>
        /// Subscribes the medical-aid receiver to the approval and delivery events; like the other
        /// subscription methods, it runs once, from the constructor.
        /// </summary>
        private void SetEventHandlingMethodsEPomagala(IPomagalaAnswersReceiver answerHandler)
        {
            Preconditions.CheckNotNull(answerHandler, nameof(answerHandler));

            _hcAgent.OnMedicalAidApproval += answerHandler.HCAgentOnMedicalAidApproval;
            _hcAgent.OnMedicalAidDelivery += answerHandler.HCAgentOnMedicalAidDelivery;
        }

        /// <summary>
        /// Subscribes the physical-therapy receiver to the approval and result events.
        /// </summary>
        private void SetEventHandlingMethodsEFTUK(ICezihFtukAnswersReceiver answerHandler)
        {
            Preconditions.CheckNotNull(answerHandler, nameof(answerHandler));

            _hcAgent.OnPhysicalTherapyApproval += answerHandler.HCAgentOnPhysicalTherapyApproval;
            _hcAgent.OnPhysicalTherapyResult += answerHandler.HCAgentOnPhysicalTherapyResult;
        }

        /// <summary>
        /// Subscribes the home-care receiver to the single home-care result event.
        /// </summary>
        private void SetEventHandlingMethodsENjega(INjegaAnswersReceiver answerHandler)
        {
            Preconditions.CheckNotNull(answerHandler, nameof(answerHandler));

            _hcAgent.OnHomeHealthCareResult += answerHandler.HCAgentOnHomeHealthCareResult;
        }

        #region "Dispose"

        /// <summary>
        /// Calls Dispose(true), then GC.SuppressFinalize, which keeps the runtime from running a
        /// finalizer for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
