// Stand-in for the host platform: the licence dongle. No dongle is found here, ever: every search
// refuses.
using System;
using System.Collections.Generic;

namespace _3S.ElreVia.CodeMeter
{
    public sealed class CodeMeterDongle : IDisposable
    {
        private CodeMeterDongle()
        {
        }

        public static CodeMeterDongle FindByProductCode(IList<uint> productCodes, uint featureMap, bool allowNetwork, bool showDialog)
        {
            throw new InvalidOperationException("No licence dongle was found.");
        }

        public void Dispose()
        {
        }
    }
}
