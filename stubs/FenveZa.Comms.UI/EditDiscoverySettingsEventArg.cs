// Stand-in for the maker's comms UI library: the user asks to edit the discovery settings; the
// owner gives the settings to use and whether to scan again.
using System;
using FenveZa.Comms.Discovery;

namespace FenveZa.Comms.UI
{
    public class EditDiscoverySettingsEventArg : EventArgs
    {
        public DiscoverySettings Settings { get; set; }

        public bool Rescan { get; set; }
    }
}
