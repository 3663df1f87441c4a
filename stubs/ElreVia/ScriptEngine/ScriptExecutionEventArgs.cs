// Stand-in for the host platform: the event of a script run.

namespace _3S.ElreVia.ScriptEngine
{
    public class ScriptExecutionEventArgs : System.EventArgs
    {
    }
}
