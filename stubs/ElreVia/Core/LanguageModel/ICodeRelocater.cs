// Stand-in for the host platform: a back end that patches the addresses of its code when the
// application's data areas are placed (the code's relocations).
using System.IO;

namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ICodeRelocater
    {
        /// <summary>Patches the relocation at nCodeOffset of the code for the area starting at nDataBaseAddress.</summary>
        void DoRelocation(Stream bytestream, int nCodeOffset, int nDataBaseAddress);
    }
}
