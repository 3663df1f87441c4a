/*
 * Customizes a standard command by overriding OriginalCommandGuid with a fixed GUID and inherits
 * the rule that hides it for certain CT devices.
 */
using _3S.ElreVia.Core.Components;
using System;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands
{
    [TypeGuid("{9DD5714D-F8ED-4500-A059-E6FA727470A0}")]
    internal class EditIOMappingsCommand : HideCommandForCtDeviceBase
    {
        public override Guid OriginalCommandGuid
        {
            get { return new Guid("{778be21d-a863-415b-a19b-cb8c432980db}"); }
        }
    }
}
