/*
 * Creates LinkDevice objects and decides where they may be inserted: only under device objects
 * that have an RT Ethernet connector, the same rule LinkDevice checks itself. After a new object
 * is stored, ObjectCreated reads it back and, when its capabilities report standalone download
 * mode, opens it for modification, sets Enabled and writes it back. The other members supply a
 * display name and base name and return no icons, wizard page, name control or description.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using FenveZa.OfflineCyclicData;

namespace FenveZa.OfflineCyclicData.Devices
{
    [TypeGuid("{CF679ACA-5A77-4A95-A9A8-BDB00C8BBA54}"), StorageVersion("1.1.90.2")]
    internal class LinkDeviceFactory : IObjectFactory
    {
        // Methods
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Non-device parents and devices without an RtEthernet connector are rejected; the
            // first matching connector ends the search.
            IDeviceObject deviceObject = parentObject as IDeviceObject;
            if (deviceObject != null)
            {
                foreach (IConnector connector in deviceObject.Connectors)
                {
                    if (connector.ModuleType == ModuleTypes.RtEthernet)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Batch arguments are ignored; batch creation builds the same default object.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return this.Create();
        }

        public IObject Create()
        {
            return new LinkDevice();
        }

        // Properties
        public string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                return null;
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return null;
            }
        }

        public string Name
        {
            get
            {
                return "RT Ethernet";
            }
        }

        public Guid Namespace
        {
            get
            {
                return Guid.Empty;
            }
        }

        public string ObjectBaseName
        {
            get
            {
                return "LinkDevice";
            }
        }

        /// <summary>
        /// Reads the object first and asks for a modifiable copy only when the download mode is
        /// standalone, so in other modes nothing is written back.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            IMetaObject metaObject = null;
            try
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, guidObject);
                var linkDevice = metaObject.Object as ILinkDevice;
                if (linkDevice != null
                    && linkDevice.DeviceCapabilities.DownloadMode == DownloadMode.StandaloneSml)
                {
                    // The device is cast again from the modifiable meta object so Enabled is set
                    // on the instance that is then saved.
                    metaObject = SystemInstances.ObjectMgr.GetObjectToModify(metaObject);
                    linkDevice = metaObject.Object as ILinkDevice;
                    if (linkDevice != null)
                    {
                        linkDevice.Enabled = true;
                    }
                }
            }
            finally
            {
                // Saves only when a modifiable copy was obtained, and also saves it if a later
                // step throws.
                if (metaObject != null && metaObject.IsToModify)
                {
                    SystemInstances.ObjectMgr.SetObject(metaObject, true, this);
                }
            }
        }

        public Control ObjectNameControl
        {
            get
            {
                return null;
            }
        }

        public Type ObjectType
        {
            get
            {
                return typeof(LinkDevice);
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return null;
            }
        }

        public Control WizardPage
        {
            get
            {
                return null;
            }
        }
    }
}
