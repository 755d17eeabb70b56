// Stand-in for the CEZIH integration component (HCAgent): the enums Pelneto.CezihIk uses.
namespace com.ericsson.healthcare
{
    /// <summary>
    /// Lists only the members the callers name; each is numbered in declaration order from zero.
    /// </summary>
    public enum HCAgentAlarmCode
    {
        Ok_PollRequestCompleteMessageStorageTransaction, Er_InternalError, Er_CommunicationError,
        Oi_ServiceAvailability, Oi_SecurityConfiguration, Oi_ConceptConfiguration, Oi_PollingInformation
    }
    public enum MessageStorageType { Waiting, SentWithoutResponse }
    public enum PollServiceType { G1_NMW, CIT_2011a }
    public enum OverseerType { PAT, PROXY }
    public enum ReasonCode { OK, NOT_OK, INVALID_APPLICATION_SIGNATURE }
    public enum AckCode { AA, AE, AR }
    public enum MessageTypeCode { Info, Warning, Error }
    public enum RoleCode { Doctor, Nurse, Other }
}
