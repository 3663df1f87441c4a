/*
 * Installed PLC binding for the task manager, adding Id, installation name and the managed period.
 * Id is not a constructor argument, and ManagedUntil is nullable so it can be left without a
 * value.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using System;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class InstalledPLCModelBindingForTaskManager : AbstractInstalledPLCModelBinding
    {
        public InstalledPLCModelBindingForTaskManager(
            string name,
            string serial,
            long installationId,
            DeviceIdentification deviceId) : base(name, serial, installationId, deviceId)
        {
        }

        public long Id { get; set; }

        public string InstallationName { get; set; }

        public DateTime ManagedSince { get; set; }

        public DateTime? ManagedUntil { get; set; }
    }
}
