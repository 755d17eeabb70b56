/*
 * Holds one medical facility record as ten strings set once by the constructor. OrganizationConfig
 * reads every field except mf_id from it.
 */
namespace CezihContracts.EntIk;
public class MedicalFacility : IMedicalFacility
{
    /// <summary>
    /// The null! initializers only silence nullable warnings. The constructor overwrites every
    /// property, and the private setters prevent later changes.
    /// </summary>
    public string mf_id { get; private set; } = null!;
    public string naziv { get; private set; } = null!;
    public string sifra { get; private set; } = null!;
    public string matbr { get; private set; } = null!;
    public string ulica { get; private set; } = null!;
    public string kbr { get; private set; } = null!;
    public string grad { get; private set; } = null!;
    public string ptt { get; private set; } = null!;
    public string tel { get; private set; } = null!;
    public string drzava { get; private set; } = null!;
    
    public MedicalFacility(string mf_id, string naziv, string sifra, string matbr, 
        string ulica, string kbr, string grad, string ptt, string tel, string drzava)
    {
        this.mf_id = mf_id;
        this.naziv = naziv;
        this.sifra = sifra;
        this.matbr = matbr;
        this.ulica = ulica;
        this.kbr = kbr;
        this.grad = grad;
        this.ptt = ptt;
        this.tel = tel;
        this.drzava = drzava;
    }
}
