/*
 * Declares a mutable data-transfer class made only of public auto-properties.
 */
using System;

namespace Pelneto.Cezdlih
{
    public class CijepiSeZainteresiranDTO
    {
        public DateTime DatumRodjenja { get; set; }
        public string Mbo { get; set; }
        public string Oib { get; set; }
        public string Email { get; set; }
        public string MobTel { get; set; }
        public string FiksniTel { get; set; }
        public int KanalKomunikacije { get; set; }
        public int SifraOpcine { get; set; }
        public int BrojPrijave { get; set; }
        /// <summary>
        /// Each Specified flag pairs with the value-type property before it, using the naming
        /// XmlSerializer recognises. When serialized that way, a false flag leaves the paired
        /// element out.
        /// </summary>
        public bool BrojPrijaveSpecified { get; set; }
        public bool KronicniBolesnik { get; set; }
        public bool Aktivan { get; set; }
        public DateTime DatumPrijave { get; set; }
        public bool DatumPrijaveSpecified { get; set; }
        public string DozaSlijedCijepljenja { get; set; }
    }
}
