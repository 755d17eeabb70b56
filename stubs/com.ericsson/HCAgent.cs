// Stand-in for the CEZIH integration component (HCAgent). It holds what is sent in its message
// storage, a file per instance next to the program (hcagent/<InstanceIdentifier>.json), as the
// component keeps its own: a send is accepted with a new message id; it is delivered when message
// handling runs and the service address it goes to (from the EntIk config) takes a connection,
// or no address is set; otherwise it waits in storage (with a communication-error alarm) until
// StartHandlingFailedMessages delivers it. The agent's poll raises each delivered message's result
// event carrying that id, then reports the poll with an alarm. No CEZIH protocol is spoken.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using com.ericsson.healthcare.security;
using com.ericsson.security;
using Newtonsoft.Json;

namespace com.ericsson.healthcare
{
    /// <summary>
    /// Each Send* call stores its XML under a new id. Deliver then marks the message
    /// SentWithoutResponse or leaves it Waiting, and Save rewrites the file with every entry that
    /// has an event. Accept returns the id in an acknowledgement, or the thrown error as
    /// ThrownException. The takeover and retrieve calls answer at once through Immediate. Create*
    /// calls take two steps: the message is stored with no event and its SHA-256 hash is returned,
    /// the event name waits in _pendingEvents, and SendMessage attaches that name only after the
    /// signed hash verifies. StartMessageHandling must run first, because it loads the file and
    /// enables delivery and polling.
    /// </summary>
    public interface IHCAgent
    {
        IHCProvider HCProvider { get; }
        IPrescriptionHRVAcceptAcknowledge SendPrescriptionHRV_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string pharmacistId, string pharmacyId, string medicalActivity);
        IPZZReferral2AcceptAcknowledge SendPZZReferral2_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity);
        IPZZReferral2AcceptAcknowledge SendPZZReferral2SampleInformation_NMW(XmlDocument xml, string medicalActivity);
        ISKZZAndHOSReferral2AcceptAcknowledge SendSKZZAndHOSReferral2_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity);
        ITakeoverSKZZAndHOSReferral2Result_NMW SendTakeoverSKZZAndHOSReferral2_NMW(XmlDocument xml, string medicalActivity);
        IRetrieveSKZZAndHOSReferral2RequestResult_NMW SendRetrieveSKZZAndHOSReferral2_NMW(XmlDocument xml);
        ITakeoverPrescriptionHRVResult_NMW SendTakeoverPrescriptionHRV_NMW(XmlDocument xml);
        string SendSickleaveReport_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity);
        string SendGPInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity);
        string SendGynecologistInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity);
        string SendDentistInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity);
        string SendPediatricianInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity);
        string SendSKZZAndHOSReferral2Response_NMW(XmlDocument xml, string a, string b, string c, string d, string e);
        string SendPrescriptionHRVResponse_NMW(XmlDocument xml, string a, string b, string c, string d, string e);
        string SendPZZReferral2Response_NMW(XmlDocument xml, string a, string b, string c, string d, string e);
        string SendCommunicationMessage(XmlDocument xml, IInformationRecipientData[] recipients, string medicalActivity);
        string SendRefferalToMedicalCommitteeReport_NMW(XmlDocument xml);
        string SendPatientCareProvisionReport_NMW(XmlDocument xml);
        string SendPompidouReport_NMW(XmlDocument xml);
        string SendInjuryAndIllnessReport_NMW(XmlDocument xml);
        string SendSeriousInfectionEventReport_NMW(XmlDocument xml);
        string SendStornoMessage_NMW(XmlDocument xml);
        string SendMalignousIllnessReport_NMW(XmlDocument xml, string medicalActivity);
        string SendUnwantedImmunizationSideEffectsReport_NMW(XmlDocument xml, string telephone);
        string SendInvoice_NMW(XmlDocument xml, object invoiceData, IGuardian guardian);
        ICreateMessageResponse CreateMedicalAidRequest(XmlDocument xml, string prescriberCode, string medicalActivity);
        ICreateMessageResponse CreateRetrieveMedicalAidRequestMessage(XmlDocument xml);
        ICreateMessageResponse CreateTakeoverMedicalAidRequestMessage(XmlDocument xml, string medicalActivity);
        ICreateMessageResponse CreateMedicalAidDeliveryMessage(XmlDocument xml, string medicalActivity);
        ICreateMessageResponse CreatePhysicalTherapyRequestMessage(XmlDocument xml);
        ICreateMessageResponse CreatePhysicalTherapyRetrieveMessage(XmlDocument xml);
        ICreateMessageResponse CreatePhysicalTherapyResultMessage(XmlDocument xml);
        ICreateMessageResponse CreateHomeHealthCareRequestMessage(XmlDocument xml);
        ICreateMessageResponse CreateHomeHealthCareRetrieveMessage(XmlDocument xml);
        ICreateMessageResponse CreateHomeHealthCareTakeoverMessage(XmlDocument xml);
        ICreateMessageResponse CreateHomeHealthCareResultMessage(XmlDocument xml);
        dynamic SendMessage(string messageId, string signedHash, X509Certificate2 certificate);
    }

    public partial class HCAgent : IHCAgent
    {
        /// <summary>
        /// Hash and Answer are not written to the storage file, so an entry read back by
        /// StartMessageHandling has neither of them.
        /// </summary>
        private class Message
        {
            public string Id; public DateTime Created = DateTime.Now; public string Event; public string Xml; public string Url;
            [JsonIgnore] public byte[] Hash; [JsonIgnore] public Func<Message, object> Answer; public MessageStorageType Storage;
        }

        private readonly ConcurrentDictionary<string, Message> _storage = new ConcurrentDictionary<string, Message>();
        private volatile bool _handling;

        public string InstanceIdentifier { get; set; }
        public IHCProvider HCProvider { get; } = new HCProvider();
        public ApplicationInfo SendingApplication { get; } = new ApplicationInfo();
        public ApplicationInfo ReceivingApplication { get; } = new ApplicationInfo();
        public PollServiceType PollService { get; set; }
        public ISSLCertificateProviderExt SSLCertificateProviderExt { get; set; }
        public IXmlDigitalSignatureProviderExt XmlDigitalSignatureProviderExt { get; set; }

        public event EventHandler OnHCAgentAlarm;

        private string StorageFile => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "hcagent", InstanceIdentifier + ".json");

        public void StartMessageHandling()
        {
            // Saved entries overwrite in-memory ones with the same id. A send made before this
            // call is kept, but it stays Waiting because _handling is still false.
            if (File.Exists(StorageFile))
                foreach (var m in JsonConvert.DeserializeObject<List<Message>>(File.ReadAllText(StorageFile)))
                    _storage[m.Id] = m;
            _handling = true;
        }

        public void StopMessageHandling() => _handling = false;

        /// <summary>Delivers again the messages that wait in storage.</summary>
        public void StartHandlingFailedMessages()
        {
            foreach (var m in _storage.Values.Where(m => m.Storage == MessageStorageType.Waiting && m.Event != null).ToList())
                Deliver(m);
        }

        private void Deliver(Message m)
        {
            if (m.Event == null) return;
            // With handling stopped, or with the address unreachable, the send still returns its
            // id; the message only stays Waiting and an alarm is raised.
            if (_handling && Reachable(m.Url))
                m.Storage = MessageStorageType.SentWithoutResponse;
            else
                Alarm(HCAgentAlarmCode.Er_CommunicationError, $"Message {m.Id} waits: {m.Url} cannot be reached", "StartHandlingFailedMessages");
            Save();
        }

        private static bool Reachable(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return true;
            var uri = new Uri(url);
            using (var client = new TcpClient())
            {
                // Only a TCP connection to the address's host and port is tried, for at most two
                // seconds, and nothing is sent over it. Any URL without an explicit port uses its
                // scheme's default, for example 443 for https.
                try { return client.ConnectAsync(uri.Host, uri.Port).Wait(2000) && client.Connected; }
                catch (AggregateException) { return false; }
            }
        }

        private void Save()
        {
            lock (_storage)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(StorageFile));
                File.WriteAllText(StorageFile, JsonConvert.SerializeObject(_storage.Values.Where(m => m.Event != null).ToList()));
            }
        }

        public StorageInfo GetStorageInfo(MessageStorageType type) => new StorageInfo
        {
            MessageList = _storage.Values.Where(m => m.Storage == type).OrderBy(m => m.Created)
                .Select(m => new StoredMessage { MessageId = m.Id, CreatedTime = m.Created }).ToArray()
        };

        /// <summary>
        /// Raises the result event of every sent message (with that message's id), takes it out of
        /// storage and reports the completed poll with an alarm.
        /// </summary>
        public void SendPollRequest(string applicationInstanceIdentifier, string hcProviderInstanceIdentifier, string hcOrganizationInstanceIdentifier)
        {
            if (!_handling)
            {
                Alarm(HCAgentAlarmCode.Er_CommunicationError, "Poll requested while message handling is stopped", "StartMessageHandling");
                return;
            }
            int count = 0;
            foreach (var m in _storage.Values.Where(m => m.Storage == MessageStorageType.SentWithoutResponse && m.Event != null).OrderBy(m => m.Created).ToList())
            {
                // TryRemove lets only one of two polls running at once take a message, so its
                // event is raised once. Saving before the handler runs means a handler that throws
                // leaves the message already gone from the file.
                if (!_storage.TryRemove(m.Id, out _)) continue;
                Save();
                var handler = (EventHandler)GetType().GetField(m.Event, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)?.GetValue(this);
                handler?.Invoke(this, Result(m, AckCode.AA));
                count++;
            }
            Alarm(HCAgentAlarmCode.Ok_PollRequestCompleteMessageStorageTransaction,
                $"{PollService} poll for {applicationInstanceIdentifier}: {count} answers", null);
        }

        private void Alarm(HCAgentAlarmCode code, string reason, string action) =>
            OnHCAgentAlarm?.Invoke(this, new HCAgentAlarm { Code = code, Reason = reason, RecommendedAction = action });

        private HCResult Result(Message m, AckCode ack) => new HCResult
        {
            RequestId = m.Id, AckCode = ack, Author = HCProvider, AuthorMedicalActivity = string.Empty,
            RecipientID = HCProvider.InstanceIdentifier, RecipientFirstName = HCProvider.FirstName, RecipientLastName = HCProvider.LastName,
            RecipientHealthcareOrganizationId = HCProvider.HCOrganization.InstanceIdentifier,
            RecipientMedicalInstitutionId = HCProvider.HCOrganization.InstanceIdentifier,
            MedicalInstitutionId = HCProvider.HCOrganization.InstanceIdentifier, MedicalDoctorId = HCProvider.InstanceIdentifier,
            ResponseTime = DateTime.Now.ToString("s"), ResponseSendingTime = DateTime.Now.ToString("s"), AcknowledgeTime = DateTime.Now.ToString("s"),
            ResponsePayload = m.Xml, ResultPayload = m.Xml, Payload = m.Xml, Result = m.Xml,
            Text = ack == AckCode.AA ? "OK" : "Error"
        };

        private Message Store(XmlDocument xml, string resultEvent, Func<Message, object> answer = null, string url = null)
        {
            if (xml?.DocumentElement == null) throw new ArgumentException("The message has no XML document");
            var m = new Message
            {
                Id = Guid.NewGuid().ToString(), Event = resultEvent, Xml = xml.OuterXml, Answer = answer,
                Hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(xml.OuterXml)),
                Url = url, Storage = MessageStorageType.Waiting
            };
            _storage[m.Id] = m;
            Deliver(m);
            return m;
        }

        private string Send(XmlDocument xml, string resultEvent, string url) => Store(xml, resultEvent, null, url).Id;

        private AcceptAcknowledge Accept(XmlDocument xml, string resultEvent, string url)
        {
            try { var id = Send(xml, resultEvent, url); return new AcceptAcknowledge { RequestId = id, Response = new HCResult { RequestId = id, AckCode = AckCode.AA, ReasonCode = ReasonCode.OK, Text = "Accepted" } }; }
            catch (Exception ex) { return new AcceptAcknowledge { ThrownException = ex }; }
        }

        /// <summary>An answer given at once: the message is not kept for a poll.</summary>
        private HCResult Immediate(XmlDocument xml)
        {
            var m = Store(xml, null);
            // Store gave the message a null Event, so Deliver returned without saving. Removing
            // the message here keeps it out of GetStorageInfo as well.
            _storage.TryRemove(m.Id, out _);
            return Result(m, AckCode.AA);
        }

        public IPrescriptionHRVAcceptAcknowledge SendPrescriptionHRV_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string pharmacistId, string pharmacyId, string medicalActivity) => Accept(xml, nameof(OnPrescriptionHRVResult_NMW), PrescriptionHRV_NMW_Url);
        public IPZZReferral2AcceptAcknowledge SendPZZReferral2_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity) => Accept(xml, nameof(OnPZZReferral2Result_NMW), PZZReferral2_NMW_Url);
        public IPZZReferral2AcceptAcknowledge SendPZZReferral2SampleInformation_NMW(XmlDocument xml, string medicalActivity) => Accept(xml, nameof(OnPZZReferral2Result_NMW), PZZReferral2SampleInformation_NMW_Url);
        public ISKZZAndHOSReferral2AcceptAcknowledge SendSKZZAndHOSReferral2_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity) => Accept(xml, nameof(OnSKZZAndHOSReferral2Result_NMW), SKZZAndHOSReferral2_NMW_Url);
        public ITakeoverSKZZAndHOSReferral2Result_NMW SendTakeoverSKZZAndHOSReferral2_NMW(XmlDocument xml, string medicalActivity) => Immediate(xml);
        public IRetrieveSKZZAndHOSReferral2RequestResult_NMW SendRetrieveSKZZAndHOSReferral2_NMW(XmlDocument xml) => Immediate(xml);
        public ITakeoverPrescriptionHRVResult_NMW SendTakeoverPrescriptionHRV_NMW(XmlDocument xml) => Immediate(xml);
        public string SendSickleaveReport_NMW(XmlDocument xml, OverseerType overseerType, string overseerId, string medicalActivity) => Send(xml, nameof(OnSickleaveReportResult_NMW), SickleaveReport_NMW_Url);
        public string SendGPInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity) => Send(xml, nameof(OnGPInsuranceCompanyEncounterResult_NMW), GPInsuranceCompanyEncounterReport_NMW_Url);
        public string SendGynecologistInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity) => Send(xml, nameof(OnGynecologistInsuranceCompanyEncounterResult_NMW), GynecologistInsuranceCompanyEncounterReport_NMW_Url);
        public string SendDentistInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity) => Send(xml, nameof(OnDentistInsuranceCompanyEncounterResult_NMW), DentistInsuranceCompanyEncounterReport_NMW_Url);
        public string SendPediatricianInsuranceCompanyEncounterReport_NMW(XmlDocument xml, string medicalActivity) => Send(xml, nameof(OnPediatricianInsuranceCompanyEncounterResult_NMW), PediatricianInsuranceCompanyEncounterReport_NMW_Url);
        public string SendSKZZAndHOSReferral2Response_NMW(XmlDocument xml, string a, string b, string c, string d, string e) => Send(xml, nameof(OnEndSendRequest), SKZZAndHOSReferral2Response_NMW_Url);
        public string SendPrescriptionHRVResponse_NMW(XmlDocument xml, string a, string b, string c, string d, string e) => Send(xml, nameof(OnEndSendRequest), PrescriptionHRVResponse_NMW_Url);
        public string SendPZZReferral2Response_NMW(XmlDocument xml, string a, string b, string c, string d, string e) => Send(xml, nameof(OnEndSendRequest), PZZReferral2Response_NMW_Url);
        public string SendCommunicationMessage(XmlDocument xml, IInformationRecipientData[] recipients, string medicalActivity) => Send(xml, nameof(OnCommunicationMessageResult), CommunicationMessageUrl);
        public string SendRefferalToMedicalCommitteeReport_NMW(XmlDocument xml) => Send(xml, nameof(OnRefferalToMedicalCommitteeReportPromise_NMW), RefferalToMedicalCommitteeReport_NMW_Url);
        public string SendPatientCareProvisionReport_NMW(XmlDocument xml) => Send(xml, nameof(OnPatientCareProvisionPromise_NMW), PatientCareProvisionReport_NMW_Url);
        public string SendPompidouReport_NMW(XmlDocument xml) => Send(xml, nameof(OnPompidouReportResult_NMW), PompidouReport_NMW_Url);
        public string SendInjuryAndIllnessReport_NMW(XmlDocument xml) => Send(xml, nameof(OnInjuryAndIllnessReportResult_NMW), InjuryAndIllnessReport_NMW_Url);
        public string SendSeriousInfectionEventReport_NMW(XmlDocument xml) => Send(xml, nameof(OnSeriousInfectionEventReportResult_NMW), SeriousInfectionNotification_NMW_Url);
        public string SendStornoMessage_NMW(XmlDocument xml) => Send(xml, nameof(OnStornoMessageResult_NMW), StornoMessage_NMW_Url);
        public string SendMalignousIllnessReport_NMW(XmlDocument xml, string medicalActivity) => Send(xml, nameof(OnMalignousIllnessReportResult_NMW), MalignousIllnessReport_NMW_Url);
        public string SendUnwantedImmunizationSideEffectsReport_NMW(XmlDocument xml, string telephone) => Send(xml, nameof(OnUnwantedImmunizationSideEffectsReportResult_NMW), UnwantedImmunizationSideEffectsReport_NMW_Url);
        public string SendInvoice_NMW(XmlDocument xml, object invoiceData, IGuardian guardian) => Send(xml, nameof(OnSendInvoiceResult_NMW), AccountingWebService_NMW_Url);

        // Messages built first and sent with SendMessage once their hash is signed.
        private ICreateMessageResponse Create(XmlDocument xml, string resultEvent, Func<Message, object> answer)
        {
            // With Event null, Deliver returns at once, so the message is not saved and
            // StartHandlingFailedMessages skips it. GetStorageInfo(Waiting) still lists it until
            // SendMessage runs.
            var m = Store(xml, null, answer); // not sent until SendMessage
            _pendingEvents[m.Id] = resultEvent;
            return new CreateMessageResponse { MessageId = m.Id, MessageHash = m.Hash };
        }
        private readonly ConcurrentDictionary<string, string> _pendingEvents = new ConcurrentDictionary<string, string>();
        private object EndSend(Message m) => Result(m, AckCode.AA);

        public ICreateMessageResponse CreateMedicalAidRequest(XmlDocument xml, string prescriberCode, string medicalActivity) => Create(xml, nameof(OnMedicalAidApproval), EndSend);
        public ICreateMessageResponse CreateRetrieveMedicalAidRequestMessage(XmlDocument xml) => Create(xml, null, EndSend);
        public ICreateMessageResponse CreateTakeoverMedicalAidRequestMessage(XmlDocument xml, string medicalActivity) => Create(xml, nameof(OnEndSendRequest), EndSend);
        public ICreateMessageResponse CreateMedicalAidDeliveryMessage(XmlDocument xml, string medicalActivity) => Create(xml, nameof(OnMedicalAidDelivery), EndSend);
        public ICreateMessageResponse CreatePhysicalTherapyRequestMessage(XmlDocument xml) => Create(xml, nameof(OnPhysicalTherapyApproval), EndSend);
        public ICreateMessageResponse CreatePhysicalTherapyRetrieveMessage(XmlDocument xml) => Create(xml, null, EndSend);
        public ICreateMessageResponse CreatePhysicalTherapyResultMessage(XmlDocument xml) => Create(xml, nameof(OnPhysicalTherapyResult), m => m.Id);
        public ICreateMessageResponse CreateHomeHealthCareRequestMessage(XmlDocument xml) => Create(xml, nameof(OnHomeHealthCareResult), EndSend);
        public ICreateMessageResponse CreateHomeHealthCareRetrieveMessage(XmlDocument xml) => Create(xml, null, EndSend);
        public ICreateMessageResponse CreateHomeHealthCareTakeoverMessage(XmlDocument xml) => Create(xml, nameof(OnEndSendRequest), EndSend);
        public ICreateMessageResponse CreateHomeHealthCareResultMessage(XmlDocument xml) => Create(xml, null, m => m.Id);

        /// <summary>
        /// Sends a message made by one of the Create* calls: the signed hash is checked against the
        /// certificate; a bad signature is answered with INVALID_APPLICATION_SIGNATURE.
        /// </summary>
        public dynamic SendMessage(string messageId, string signedHash, X509Certificate2 certificate)
        {
            if (!_storage.TryGetValue(messageId, out var m)) throw new ArgumentException("Unknown message id " + messageId);
            bool valid;
            try
            {
                valid = XmlDigitalSignatureProviderExtImpl.VerifyHash(m.Hash, signedHash, certificate);
            }
            catch (Exception) { valid = false; }
            if (!valid)
            {
                var bad = Result(m, AckCode.AE);
                bad.ErrorDetails = new IErrorDetails[] { new ErrorDetails { MessageTypeCode = MessageTypeCode.Error, ReasonCode = ReasonCode.INVALID_APPLICATION_SIGNATURE, Text = "Invalid application signature" } };
                return bad;
            }
            // Any Create* call given a null event ends here: the message leaves storage and only
            // Answer's value returns. Otherwise Deliver queues it for the next poll, and Answer's
            // value is returned as well.
            _pendingEvents.TryRemove(messageId, out var resultEvent);
            m.Event = resultEvent;
            if (resultEvent == null) _storage.TryRemove(messageId, out _);
            else Deliver(m);
            return m.Answer(m);
        }
    }
}

namespace com.ericsson.security
{
    /// <summary>Signs a message hash with the certificate's private key (RSA, SHA-256, PKCS#1), as base64.</summary>
    public static class XmlDigitalSignatureProviderExtImpl
    {
        /// <summary>
        /// The hash is signed as given, so the caller passes the 32-byte SHA-256 hash that Store
        /// computed for the message.
        /// </summary>
        public static string SignHash(byte[] messageHash, X509Certificate2 certificate)
        {
            using (var rsa = certificate.GetRSAPrivateKey())
                return Convert.ToBase64String(rsa.SignHash(messageHash, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        public static bool VerifyHash(byte[] messageHash, string signedHash, X509Certificate2 certificate)
        {
            using (var rsa = certificate.GetRSAPublicKey())
                return rsa.VerifyHash(messageHash, Convert.FromBase64String(signedHash), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }
}
