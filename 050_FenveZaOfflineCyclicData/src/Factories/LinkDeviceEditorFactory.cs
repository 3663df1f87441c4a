/*
 * Supplies the modal editor for link devices and cyclic links, wrapping a LinkDeviceEditorView in
 * a hosted view, and picks each tree icon from the object's state. The enabled icon appears only
 * when the stub is a link device whose Enabled flag is set. A null stub, any other object type or
 * a disabled device gets the disabled icon.
 */
using System;
using System.Drawing;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Editors;
using FenveZa.OfflineCyclicData.Editors.WinformsHost;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Properties;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using Resources = FenveZa.OfflineCyclicData.Properties.CommonResources;

namespace FenveZa.OfflineCyclicData.Factories
{
    [TypeGuid("{D260B70B-8F55-40C9-88F8-A3B3899311CA}")]
    [StorageVersion("1.1.90.2")]
    class LinkDeviceEditorFactory : IModalEditorViewFactory, IHasDynamicIcons
    {
        /// <summary>
        /// Must stay equal to the GUID in the TypeGuid attribute above.
        /// </summary>
        internal static Guid TypeGuid => new Guid("{D260B70B-8F55-40C9-88F8-A3B3899311CA}");
        
        public IModalEditorView Create()
        {
            return new HostedModelEditorView(new LinkDeviceEditorView(), FenveZa.OfflineCyclicData.Properties.Resources.RTEthernet);
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Accepts either a link device or a cyclic link type; the embedded types are not
            // consulted.
            return typeof(ILinkDevice).IsAssignableFrom(objectType) 
                || typeof(ICyclicLink).IsAssignableFrom(objectType);
        }

        public string Description => "RT Ethernet";

        public Icon LargeIcon => Resources.RTEthernet;
        
        public string Name => "RT Ethernet";

        public Icon SmallIcon => Resources.RTEthernet;

        // from IHasDynamicIcons
        // Indicates whether a device has the ethernet enabled or disabled
        public Icon GetLargeIcon(IMetaObjectStub mos)
        {
            // Both icon sizes come from one image, so a change to the small icon logic also
            // changes the large one.
            return GetSmallIcon(mos);
        }

        public Icon GetSmallIcon(IMetaObjectStub mos)
        {
            if (mos != null && typeof(ILinkDevice).IsAssignableFrom(mos.ObjectType))
            {
                // The object is loaded only after the stub type is known to be a link device, so
                // other objects cost no read.
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
                if (meta.Object is ILinkDevice device)
                {
                    if (device.Enabled)
                    {
                        return FenveZa.OfflineCyclicData.Properties.Resources.RTEthernet;
                    }
                }
            }
            
            // Fallback for every case that did not return the enabled icon above.
            return FenveZa.OfflineCyclicData.Properties.Resources.RTEthernet_disable;
        }
    }
}
