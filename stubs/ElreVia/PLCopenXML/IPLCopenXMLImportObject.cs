// Stand-in for the host platform: an object of a PLCopen XML file, to import.
namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLImportObject
    {
        PLCopenXMLObjectType Type { get; }

        IPLCopenXMLImportObject[] Children { get; }
    }
}
