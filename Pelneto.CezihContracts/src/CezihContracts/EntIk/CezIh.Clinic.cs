/*
 * Declares a read-only view of a medical facility: its identifier, name, codes, postal address,
 * phone and country, all as strings.
 */
namespace CezihContracts.EntIk
{
    public interface IMedicalFacility
    {
        string mf_id { get; }
        string naziv { get; }
        string sifra { get; }
        string matbr { get; }
        string ulica { get; }
        string kbr { get; }
        string grad { get; }
        string ptt { get; }
        string tel { get; }
        string drzava { get; }
    }
}
