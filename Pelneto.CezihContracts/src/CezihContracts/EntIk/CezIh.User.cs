/*
 * Declares a mutable user record whose members are all strings with getters and setters. It covers
 * card and identity data, address and contact fields, and a medical activity.
 */
using CezihContracts.Metadata;

namespace CezihContracts.EntIk
{
    public interface IUser
    {
        string card_id { get; set; }
        string ime { get; set; }
        string prezime { get; set; }
        string vrsta_djelatnika { get; set; }
        string rodjen { get; set; }
        string spol { get; set; }
        string mbo { get; set; }
        string hzzo_number { get; set; }

        string ulica { get; set; }
        string kbr { get; set; }
        string grad { get; set; }
        string ptt { get; set; }
        string tel { get; set; }
        string drzava { get; set; }

        string medical_activity { get; set; }

    }
}
