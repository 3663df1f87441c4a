// Stand-in for the host platform: a script object that extenders add members to.

namespace _3S.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IBaseObject<T>
    {
    }
}
