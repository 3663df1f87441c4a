using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus.Properties;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Factory class for instances of type CustomMenuCollections
    /// </summary>
    [TypeGuid("{6BAD73AF-DCFC-478E-9708-16E82602A081}")]
    [StorageVersion("1.0.0.0")]
    public class CustomMenuCollectionsFactory : IObjectFactory
    {
        private CustomMenusWizard _wizardControl = new CustomMenusWizard();

        /// <summary>
        /// Constructor
        /// </summary>
        public CustomMenuCollectionsFactory()
        {
            // The name control shows a fixed label, so the wizard does not offer a free-text
            // object name.
            this._wizardControl.NameLabel.Text = Resources.CustomMenusName;
            this._wizardControl.InfomationLabelText = "";
        }

        /// <summary>
        /// Determine if the parent object is valid for CustomMenuCollections creation
        /// - Only allowed under an application object
        /// - Only one per application
        /// </summary>
        /// <param name="parentObject">The parent object to be checked</param>
        /// <returns>Returns TRUE if the parent object is acceptable</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // Checks run cheapest first: parent type, then a scan of the project, then the device
            // query.
            if (!CustomMenuCollections.IsAcceptableParent(parentObject))
            {
                return false;
            }
            
            // Check the application does not already have a custom menu
            if (parentObject is IApplicationObject)
            {
                IApplicationObject parentApplication = parentObject as IApplicationObject;
                List<Guid> objectGuids = new List<Guid>(SystemInstances.ObjectMgr.GetAllObjects(parentApplication.MetaObject.ProjectHandle));
                foreach (Guid objectGuid in objectGuids)
                {
                    IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(parentApplication.MetaObject.ProjectHandle, objectGuid);
                    // meta may be null for objects that cannot be read, so it is checked before
                    // use.
                    if ((meta != null) && (meta.ParentObjectGuid == parentApplication.MetaObject.ObjectGuid) && (meta.Object is ICustomMenuCollections))
                    {
                        return false;
                    }
                }
            }

            // Only allow this on a device that supports Encapsulated Applications
            IDeviceObject deviceObject = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);
            if (deviceObject == null)
            {
                return false;
            }

            // Only devices with an application or Maple program image support this
            return (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) == CTProgramImageType.ApplicationProgram) ||
                   (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) == CTProgramImageType.MapleProgram);
        }

        /// <summary>
        /// The type of object this factory creates
        /// </summary>
        public Type ObjectType => typeof(CustomMenuCollections);

        /// <summary>
        /// Creation function
        /// </summary>
        /// <param name="stBatchArguments"></param>
        /// <returns></returns>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored; batch and interactive creation yield the same empty
            // collection.
            return Create();
        }

        /// <summary>
        /// Creation function
        /// </summary>
        /// <returns></returns>
        public IObject Create()
        {
            return new CustomMenuCollections();
        }

        /// <summary>
        /// Called by the object manager after the factory creates an object, but before the name is applied
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project in which the object was created</param>
        /// <param name="guidObject">The unique Guid that identifies the object</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        /// <summary>
        /// Provides the name of the factory
        /// </summary>
        public string Name => Resources.CustomMenusName;

        /// <summary>
        /// Provides a displayable object name for the factory
        /// </summary>
        public string ObjectBaseName => Resources.CustomMenusName;

        /// <summary>
        /// Provides a description of the objects this factory creates
        /// </summary>
        public string Description => Resources.CustomMenusDescription;

        /// <summary>
        /// Provides an array of supported types of embedded objects
        /// </summary>
        public Type[] EmbeddedObjectTypes => null;

        /// <summary>
        /// Provides a small icon for the CustomMenu
        /// </summary>
        public Icon SmallIcon => new Icon(Resources.CustomMenuCollection, 16, 16);

        /// <summary>
        /// Provides a large icon for the CustomMenu
        /// </summary>
        public Icon LargeIcon => new Icon(Resources.CustomMenuCollection, 32, 32);

        /// <summary>
        /// Namespace for the guids. Could be used for additional naming scheme
        /// by the workspace, but not currently used
        /// </summary>
        public Guid Namespace => Guid.Empty;

        /// <summary>
        /// Provides a textbox for the object's name in the wizard
        /// </summary>
        public Control ObjectNameControl => this._wizardControl.NameLabel;

        /// <summary>
        /// Provides a control for adding additional information for creation in the wizard
        /// </summary>
        public Control WizardPage => this._wizardControl;
    }
}
