/*
 * Combines the two fixed organization identifiers from IEntIkConventions with one facility's
 * naziv, sifra, matbr, tel and address fields to form a read-only organization description.
 */
using Pelneto.Extensions;
namespace CezihContracts.EntIk;
public class OrganizationConfig : IOrganizationConfig
{
    public IAddress Address { get; private set; }
    public string InstanceIdentifier { get; private set; }
    public string InstanceIdentifierExt { get; private set; }
    public string OrganizationName { get; private set; }
    public string TelecommunicationAddress { get; private set; }
    public string UniqueIdentifier { get; private set; }
    public string UniqueIdentifierExt { get; private set; }

    public OrganizationConfig(IEntIkConventions entIkConventions, IMedicalFacility mfConfig)
    {
        Preconditions.CheckNotNull(entIkConventions, nameof(entIkConventions));
        UniqueIdentifier = entIkConventions.HCOrganizationUniqueIdentifier;
        UniqueIdentifierExt = entIkConventions.HCOrganizationUniqueIdentifierExt;
        // Address receives grad, drzava, kbr, ptt, ulica in that order, the same order
        // ProviderConfig uses for an IUser.
        Address = new Address(mfConfig.grad, mfConfig.drzava, mfConfig.kbr, mfConfig.ptt, mfConfig.ulica);
        OrganizationName = mfConfig.naziv;
        TelecommunicationAddress = mfConfig.tel;
        // sifra and matbr become the instance identifier pair, alongside the unique identifier
        // pair taken from the conventions.
        InstanceIdentifier = mfConfig.sifra;
        InstanceIdentifierExt = mfConfig.matbr;
    }
}
