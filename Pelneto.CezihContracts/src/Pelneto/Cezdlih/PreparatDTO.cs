/*
 * Settable record of one administered preparation: vaccine codes, name, application date, dose
 * order, route, amount, manufacturer and batch. Kolicina is text, so no numeric rules apply to it.
 */
namespace Pelneto.Cezdlih
{
    public class PreparatDTO
    {
        public string HalmedSifraCjepiva { get; set; }
        public int SifraVrsteCjepivo { get; set; }
        public string ZasticenoIme { get; set; }
        public System.DateTime DatumPrimjene { get; set; }
        public string DozaSlijedCijepljenja { get; set; }
        public string NacinPrimjene { get; set; }
        public string Kolicina { get; set; }
        public string PodaciOProizvodacu { get; set; }
        public System.DateTime RokUporabe { get; set; }
        public string Serija { get; set; }

        public PreparatDTO() { }
    }
}
