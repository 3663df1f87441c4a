using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.CodeTriCore
{
    //Interface Options for PLCOpenGenerator, JscriptEngine, ...
    internal class Options : IRiscOptions
    {
        //FPU:ENABLED/DISABLED
        private bool m_bFPU = true;
        /// <summary>
        /// FPU starts enabled, so floating-point support is assumed until a caller turns it off.
        /// </summary>
        public bool FPU
        {
            get { return m_bFPU; } 
            set { m_bFPU = value; }
        }

        //TriCore always uses little endian
        private bool m_bMotorolaByteOrder;
        /// <summary>
        /// There is no setter and the field is never assigned, so this always returns false,
        /// meaning little-endian.
        /// </summary>
        public bool MotorolaByteOrder
        {
            get { return m_bMotorolaByteOrder; }
        }
    }
}
