// Stand-in for the host platform: the kinds of objects of a PLCopen XML file.
namespace _3S.ElreVia.PLCopenXML
{
    public enum PLCopenXMLObjectType
    {
        eOther,
        ePou,
        eTask,
    }
}
