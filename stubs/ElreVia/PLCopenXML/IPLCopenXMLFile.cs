// Stand-in for the host platform: a PLCopen XML file opened for import.
namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLFile
    {
        IPLCopenXMLImportObject[] Objects { get; }
    }
}
