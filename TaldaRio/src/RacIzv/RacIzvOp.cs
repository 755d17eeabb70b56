/*
 * None is 0, the default value; the other members are implicitly numbered 1 to 5.
 */
namespace TaldaRio.RacIzv
{
    public enum RacIzvOp
    {
        None = 0,
        ZaprimanjeRacuna,
        StatusRacuna,
        ZaprimanjeIzvjestaja,
        StatusIzvjestaja,
        PromjenaPostojecegIzvjestaja,
    }
}
