/*
 * Exposes a link device to scripts; all behaviour comes from ScriptBaseDevice, which receives the
 * executor and device unchanged.
 */
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using _3S.ElreVia.ScriptEngine;

namespace FenveZa.OfflineCyclicData.Python.Devices
{
    public class ScriptLinkDevice : ScriptBaseDevice, IScriptLinkDevice
    {
        public ScriptLinkDevice(IScriptExecutor executor, ILinkDevice device) : base(executor, device)
        {

        }
    }
}
