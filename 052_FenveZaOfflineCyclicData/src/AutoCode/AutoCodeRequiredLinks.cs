/*
 * Collects the link objects for code generation, with flags telling whether the input, IO or
 * output global variable lists are needed.
 */
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.AutoCode
{
    class AutoCodeRequiredLinks
    {
        public List<AutoCodeLinkObject> Links { get; set; } = new List<AutoCodeLinkObject>();

        public bool RequiresInGvl { get; set; }

        public bool RequiresIoGvl { get; set; }

        public bool RequiresOutGvl { get; set; }
    }
}
