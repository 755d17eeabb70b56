using Pelneto.Core;
using System;

namespace SyreLia.Restart
{
    public class NewUpdatePacketInstalledMessage
    {
        // Lokalna poruka koja govori da je novi update paket instaliran
        public CytaviaUpdatePacket UpdatePacket { get; set; }
        /// <summary>
        /// False unless set, so an installed packet does not go live by default.
        /// </summary>
        public bool GoLiveImidiatelly { get; set; } = false;
        /// <summary>
        /// Time at which the installed packet is meant to go live.
        /// </summary>
        public DateTimeOffset GoLiveTs { get; set; }
        public string NewVersion { get; set; }
        public DateTimeOffset When { get; set; }
    }
}
