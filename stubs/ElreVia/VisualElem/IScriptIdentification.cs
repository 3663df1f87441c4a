// Stand-in for the host platform: the script (character set) a font is meant for.
namespace _3S.ElreVia.VisualElem
{
    public interface IScriptIdentification
    {
        int ScriptIdentification { get; set; }
    }
}
