/*
 * Category that groups the plugin's commands, with texts from resources. TypeGuid repeats the
 * attribute's GUID as a static field, which AbstractZALDETORCommand.Category returns.
 */
using System;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Components;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands {
    [TypeGuid("{995C85DC-D0BD-4621-8ABE-563BD3F451B1}")]
    public class ZALDETORCommandCategory : ICommandCategory {
        public static readonly Guid TypeGuid = new Guid("{995C85DC-D0BD-4621-8ABE-563BD3F451B1}");
        public string Description => Properties.Resources.ZALDETORCommandCategoryDescription;

        public string Text => Properties.Resources.ZALDETORCommandCategoryName;

        public ZALDETORCommandCategory() {
        }
    }
}
