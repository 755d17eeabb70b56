/*
 * Builds a read-only description of a health care provider from an IUser, an application id and a
 * medical team id, taking the provider identifier and phone prefix from IEntIkConventions. The
 * phone number is normalised on assignment, so the stored value always starts with the prefix.
 */
using System;
using Pelneto.Extensions;
namespace CezihContracts.EntIk;
public class ProviderConfig : IProviderConfig
{
    private readonly string _telecommunicationAddressPrefix = null!;
    private string _telecommunicationAddress = null!;
    public IAddress Address { get; private set; }
    public string FirstName { get; private set; }
    public string LastName { get; private set; }
    public string MedicalTeamId { get; private set; }
    public string InstanceIdentifier { get; private set; }
    public string UniqueIdentifier { get; private set; }
    public string ApplicationID { get; private set; }
    public string TelecommunicationAddress {
        get { return _telecommunicationAddress;}
        private set
        {
            // With the prefix "tel:+": "tel:+123" is kept as is, "+123" drops its plus and becomes
            // "tel:+123", and "123" becomes "tel:+123". The test is ordinal and case-sensitive,
            // and a null value throws.
            if (value.StartsWith(_telecommunicationAddressPrefix, StringComparison.Ordinal))
                _telecommunicationAddress = value;
            else if (value.StartsWith("+", StringComparison.Ordinal))
                _telecommunicationAddress = _telecommunicationAddressPrefix + value.Substring(1);
            else
                _telecommunicationAddress = _telecommunicationAddressPrefix + value; 
        }
    }

    public ProviderConfig(IEntIkConventions entIkConventions, IUser user, string aid, string medicalTeamId)
    {
        Preconditions.CheckNotNull(entIkConventions, nameof(entIkConventions));
        UniqueIdentifier = entIkConventions.ProviderUniqueIdentifier;
        // This must run before TelecommunicationAddress is assigned, because the setter reads the
        // prefix; a null prefix would make StartsWith throw ArgumentNullException.
        _telecommunicationAddressPrefix = entIkConventions.TelecommunicationAddressPrefix;
        FirstName = user.ime;
        LastName = user.prezime;
        Address = new Address(user.grad, user.drzava, user.kbr, user.ptt, user.ulica);
        TelecommunicationAddress = user.tel;
        MedicalTeamId = medicalTeamId;
        InstanceIdentifier = user.mbo;
        ApplicationID = aid;
    }
}
