/*
 * Holds a user's record as sixteen mutable string properties, filled either through the
 * parameterless constructor and the setters or through the full constructor. ProviderConfig reads
 * ime, prezime, mbo, tel and the five address fields, and takes the medical team id as its own
 * argument instead of medical_team.
 */
namespace CezihContracts.EntIk;
public class User : IUser
{
    public string card_id { get; set; } = null!;
    public string ime { get; set; } = null!;
    public string prezime { get; set; } = null!;
    public string vrsta_djelatnika { get; set; } = null!;
    public string rodjen { get; set; } = null!;
    public string spol { get; set; } = null!;
    public string mbo { get; set; } = null!;
    public string hzzo_number { get; set; } = null!;
    public string ulica { get; set; } = null!;
    public string kbr { get; set; } = null!;
    public string grad { get; set; } = null!;
    public string ptt { get; set; } = null!;
    public string tel { get; set; } = null!;
    public string drzava { get; set; } = null!;
    public string medical_activity { get; set; } = null!;
    public string medical_team { get; set; } = null!;

    /// <summary>
    /// Leaves every property at its null! initializer, which is null at run time, until a caller
    /// sets it.
    /// </summary>
    public User()
    {
        
    }
    
    /// <summary>
    /// medicalTeam is optional and defaults to an empty string. Every other argument is required
    /// and is copied without checks.
    /// </summary>
    public User(string cardId, string ime, string prezime, string vrstaDjelatnika, 
        string rodjen, string spol, string mbo, string hzzoNumber, string ulica, 
        string kbr, string grad, string ptt, string tel, string drzava, string medicalActivity, string medicalTeam = "")
    {
        card_id = cardId;
        this.ime = ime;
        this.prezime = prezime;
        vrsta_djelatnika = vrstaDjelatnika;
        this.rodjen = rodjen;
        this.spol = spol;
        this.mbo = mbo;
        hzzo_number = hzzoNumber;
        this.ulica = ulica;
        this.kbr = kbr;
        this.grad = grad;
        this.ptt = ptt;
        this.tel = tel;
        this.drzava = drzava;
        medical_activity = medicalActivity;
        medical_team = medicalTeam;
    }
    
}
