// Stand-in for the host platform: one piece of the web visualization's XML (e.g. one token of an expression in reverse Polish notation).
namespace _3S.ElreVia.VisuGenerated
{
    public interface IXmlSnippet
    {
        void AppendXmlSnippet(System.Xml.XmlTextWriter xmlWriter);
    }
}
