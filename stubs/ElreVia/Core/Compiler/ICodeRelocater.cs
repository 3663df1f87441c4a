// Stand-in for the host platform: a back end whose code the download relocates: the addresses it
// loads are moved to where the data lies on the device.
using System.IO;

namespace _3S.ElreVia.Core.Compiler
{
    public interface ICodeRelocater
    {
        /// <summary>Adds the data's base address to the address loaded at the code offset of the stream.</summary>
        void DoRelocation(Stream bytestream, int uiCodeOffset, int uiDataBaseAddress);
    }
}
