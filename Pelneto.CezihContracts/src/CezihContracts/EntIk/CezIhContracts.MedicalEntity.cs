/*
 * Declares configuration contracts for the provider, the organization and the sending application.
 */
namespace CezihContracts.EntIk;

    /// <summary>
    /// The provider and the organization each nest an IAddress. Only the organization adds Ext
    /// variants of its instance and unique identifiers.
    /// </summary>
    public interface IProviderConfig
    {
        IAddress Address { get; }
        string FirstName { get; }
        string LastName { get; }
        string MedicalTeamId { get; }
        string TelecommunicationAddress { get; }
        string InstanceIdentifier { get; }
        string UniqueIdentifier { get; }
        string ApplicationID { get; }
    }

    public interface IOrganizationConfig
    {
        IAddress Address { get; }
        string InstanceIdentifier { get; }
        string InstanceIdentifierExt { get; }
        string OrganizationName { get; }
        string TelecommunicationAddress { get; }
        string UniqueIdentifier { get; }
        string UniqueIdentifierExt { get; }
    }

    /// <summary>
    /// Unlike the two contracts above, both members have setters, so the values can change after
    /// the object is created.
    /// </summary>
    public interface ISendingApplicationConfig
    {
        string UniqueIdentifier { get; set; }
        string TelecommunicationAddress { get; set; }
    }
