/*
 * Concrete editor page hosting a DeviceEditorControl; EditorPageBase calls InitializeEditorControl
 * while building its host, before it initializes the control, so the control exists by then.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms.Integration;

    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;
    using FenveZa.MachineControlStudio.Common;

    public class DeviceEditorPage : EditorPageBase
    {
        public DeviceEditorPage(Guid objectGuid, int index)
            : base(objectGuid, index)
        {
        }

        public override string PageIdentifier { get; } = "RtEthernetDevice";

        public override string PageName { get; } = "General";

        protected override void InitializeEditorControl()
        {
            this.EditorControl = new DeviceEditorControl();
        }
    }

}
