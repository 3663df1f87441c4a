/*
 * Editor factory registered under a fixed type GUID that yields DeviceEditorPage instances;
 * matching and link node lookup come from EditorFactoryBase, so only page construction is defined
 * here.
 */
namespace FenveZa.OfflineCyclicData.EditorPages
{
    using System;
    using System.Diagnostics.CodeAnalysis;

    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.OfflineCyclicData.Devices;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceEditor;
    using _3S.ElreVia.DeviceObject;

    [TypeGuid("{4B457CDE-2D38-4F41-BDF8-CEF963E6E6A9}")]
    public class DeviceEditorFactory : EditorFactoryBase
    {
        public override IConnectorEditor CreatePage(Guid objectGuid, int index)
        {
            return new DeviceEditorPage(objectGuid, index);
        }
    }

}
