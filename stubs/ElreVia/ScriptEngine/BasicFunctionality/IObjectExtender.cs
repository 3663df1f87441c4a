// Stand-in for the host platform: adds members to script objects.

namespace _3S.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IObjectExtender
    {
    }
}
