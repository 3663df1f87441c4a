// Stand-in for the host platform: the symbol configuration of an application.

namespace _3S.ElreVia.SymbolConfigObject
{
    public interface ISymbolConfigObject7
    {
        /// <summary>Writes the symbol configuration's XML file to the folder.</summary>
        void GenerateXML(string stFolder);
    }
}
