// Stand-in for the host platform: the global variables of a test run.

namespace _3S.ElreVia.TestManager.Execution
{
    public interface IGlobalVariables
    {
        object Get(string name);
    }
}
