// Stand-in for the host platform: a script object that an extender adds members to.

namespace _3S.ElreVia.ScriptEngine.BasicFunctionality
{
    public interface IExtendedObject<T>
    {
        T BaseObject { get; }
    }
}
