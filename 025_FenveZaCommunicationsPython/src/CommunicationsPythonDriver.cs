/*
 * Script driver that, on load, exposes a communications manager as "comms" and a file manager as
 * "file_manager" to scripts, both built around the loading executor.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.ScriptEngine;
using FenveZa.Communications.Python.Files;

namespace FenveZa.Communications.Python
{
    [TypeGuid("{20F4C4A0-5695-4244-AE67-033937EBDE31}")]
    public class CommunicationsPythonDriver : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            executor.ProvideObjectForScript("comms", new ScriptCommunicationsManager(executor));
            executor.ProvideObjectForScript("file_manager", new FileManager(executor));
        }
    }
}
