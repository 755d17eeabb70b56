/*
 * Holds the status record for each managed service and the builders that create their starting
 * values. Each builder returns a new instance with its own empty MenuOptions list, so callers
 * never share a menu list. Every builder sets Enabled to false and Status to Unknown, and differs
 * only in the fixed name and the two balloon texts.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace SyreLia.Manager
{
    /// <summary>
    /// All properties have public setters, so the builders' values are only starting values that
    /// callers can change.
    /// </summary>
    public class CytaviaServiceStatus
    {
        public string Name { get; set; }
        /// <summary>
        /// Holds WinForms ToolStripItem entries, which ties this type to System.Windows.Forms.
        /// </summary>
        public List<ToolStripItem> MenuOptions { get; set; }
        /// <summary>
        /// This text is shown when the service starts, and StopBallonMessage when it stops; both
        /// keep the spelling "Ballon" from the property names.
        /// </summary>
        public string StartBallonMessage { get; set; }
        public string StopBallonMessage { get; set; }
        /// <summary>
        /// The builders start every service disabled, and callers must set this to true to enable
        /// it.
        /// </summary>
        public bool Enabled { get; set; }
        public CytaviaProgramStatus Status { get; set; }
    }

    public static class CytaviaServiceStatusBuilder
    {
        /// <summary>
        /// Each builder call allocates a new object, so repeated calls return separate instances
        /// that can be changed independently.
        /// </summary>
        public static CytaviaServiceStatus BuildCytaviaHzzoWsClientServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "CytaviaHzzoWsClient",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "pristup do HzzoWs OK",
                StopBallonMessage = "pristup do HzzoWs ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        /// <summary>
        /// The balloon texts here use "CezihWs", while the CalraVex builder uses "Ceziha".
        /// </summary>
        public static CytaviaServiceStatus BuildTaldaRioServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "TaldaRio",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "pristup do CezihWs OK",
                StopBallonMessage = "pristup do CezihWs ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        public static CytaviaServiceStatus BuildSolriVikServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "SolriVik",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "pristup do eCezdlih OK",
                StopBallonMessage = "pristup do eCezdlih ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        public static CytaviaServiceStatus BuildTelriViaServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "TelriVia",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "pristup do NAJSa OK",
                StopBallonMessage = "pristup do NAJSa ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        public static CytaviaServiceStatus BuildCalraVexServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "CalraVex",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "pristup do Ceziha OK",
                StopBallonMessage = "pristup do Ceziha ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        /// <summary>
        /// This builder's balloon texts cover print services in general rather than access to one
        /// named service.
        /// </summary>
        public static CytaviaServiceStatus BuildCytaviaPrintServiceStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "CytaviaPrint",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "print servisi spremni",
                StopBallonMessage = "print servisi ne rade",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }

        /// <summary>
        /// This builder's method name has no "Service" suffix, but it returns the same shape as the
        /// others.
        /// </summary>
        public static CytaviaServiceStatus BuildSolteVexStatus()
        {
            return new CytaviaServiceStatus
            {
                Name = "SolteVex",
                MenuOptions = new List<ToolStripItem>(),
                StartBallonMessage = "potpisivanje datoteka spremno",
                StopBallonMessage = "potpisivanje datoteka ne radi",
                Enabled = false,
                Status = CytaviaProgramStatus.Unknown
            };
        }
    }
}
