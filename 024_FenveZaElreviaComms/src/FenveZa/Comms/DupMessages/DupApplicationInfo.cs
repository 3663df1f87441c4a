using System;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Comms.DupMessages
{
    /// <summary>The information strings of a drive's user program, as the online application reports them.</summary>
    public class DupApplicationInfo : IOnlineApplicationInfo
    {
        public string Author { get; set; }

        public string Version { get; set; }

        public string Description { get; set; }

        public string Profile { get; set; }

        public string ProjectName { get; set; }

        public DateTime LastModification { get; set; }
    }
}
