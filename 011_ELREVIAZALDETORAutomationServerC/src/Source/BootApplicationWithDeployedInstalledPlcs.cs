/*
 * Pairs a boot application with a device identification and the installed PLCs it is deployed to.
 * All three are nullable, so consumers must handle any of them being absent.
 */
using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Source
{
    public class BootApplicationWithDeployedInstalledPlcs
    {
        /// <summary>
        /// May be null; read its fields only after a check.
        /// </summary>
        public BootApplicationInfo? BootApplication { get; set; }
        public DeviceIdentification? DeviceIdentification { get; set; }

        //using InstalledPLCModelBindingForBootApp since we don't want anything but the ID for our deployed PLCs.
        //older installations of zaldetor however store some PLC information in the ProjectApplication column.
        //When deleting/modifying records, entity framework will attempt to delete corresponding PLC information
        //upon deletion of the ProjectApplication although InstalledPLC already holds a foreign key for that information.
        public List<InstalledPLCModelBindingForBootApp>? InstalledPlcs { get; set; }

    }
}
