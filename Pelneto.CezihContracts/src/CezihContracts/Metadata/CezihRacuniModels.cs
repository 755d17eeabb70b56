/*
 * Declares two enums: UserRole with fixed values 1 to 13, and RacIzvRequestType with implicit
 * values from 0.
 */
namespace CezihContracts.Metadata
{
    /// <summary>
    /// No role has value 0, so default(UserRole) matches no named member.
    /// </summary>
    public enum UserRole
    {
        Doktor = 1,
        Sestra = 2,
        Stomatolog = 3,
        Ginekolog = 4,
        Pedijatar = 5,
        SkzzSpecialist = 6,
        SkolskaSpecialist = 7,
        SkzzTehnicarSestra = 8,
        HitnaDr = 9,
        EPomagalaIsporucitelj = 10,
        EPomagalaPropisivacIsporucitelj = 11,
        KucniNjegovatelj = 12,
        KucniTerapeut = 13
    }

    public enum RacIzvRequestType
    {
        /// <summary>
        /// Unknown takes value 0, so an unset RacIzvRequestType reads as Unknown.
        /// </summary>
        Unknown,
        ZaprimanjeRacuna,
        ZaprimanjeIzvjestaja,
        PromjenaIzvjestaja,
        StatusRacuna,
        StatusIzvjestaja,
    }
}
