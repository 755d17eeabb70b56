/*
 * Immutable error entry that pairs a readable name with its error code, both fixed at
 * construction.
 */
namespace Pelneto.Cezdlih
{
    public class GreskaDTO
    {
        public string NazivGreske { get; }
        public string SifraGreske { get; }
        public GreskaDTO(string nazivGreske, string sifraGreske)
        {
            NazivGreske = nazivGreske;
            SifraGreske = sifraGreske;
        }
    }
}
