// Stand-in for the host platform: an object that a PLCopen XML export writes.
namespace _3S.ElreVia.PLCopenXML
{
    public interface IPLCopenXMLExportObject
    {
        bool MarkedForExport { get; set; }

        /// <summary>The nodes of the objects below (null: none).</summary>
        IPLCopenXMLExportObject[] Children { get; }
    }
}
