/*
 * Factory for the wrapper application object. It creates DupApplicationObject instances and takes
 * its name, description, icons, wizard page and embedded types from the standard application
 * factory, which is looked up by GUID on each access. It disables the name text box, so new
 * objects keep the base name. Creation is allowed only when the base factory accepts the parent, a
 * device of DriveUserProgram image type lies above it, and the parent has no application child
 * yet.
 */
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuidAttribute("{D749C383-F337-4917-B80D-6919633843CA}")]
    public class DupApplicationObjectFactory : IObjectFactory
    {
        #region Backup Object

        /// <summary>
        /// Resolved through the factory manager every time it is read, not cached.
        /// </summary>
        private static IObjectFactory BaseObjectFactory => SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.ApplicationObjectFactory);

        #endregion

        #region IObjectFactory
        public Guid Namespace => BaseObjectFactory.Namespace;

        public string Name => BaseObjectFactory.Name;

        public string Description => BaseObjectFactory.Description;

        public Icon SmallIcon => BaseObjectFactory.SmallIcon;

        public Icon LargeIcon => BaseObjectFactory.LargeIcon;

        public Control WizardPage => BaseObjectFactory.WizardPage;

        public Control ObjectNameControl
        {
            get
            {
                // A TextBox is disabled so the user cannot change the name; any other control type
                // is returned as it is.
                TextBox textBoxControl = BaseObjectFactory.ObjectNameControl as TextBox;
                if (textBoxControl != null)
                {
                    textBoxControl.Enabled = false;
                    return textBoxControl;
                }
                return BaseObjectFactory.ObjectNameControl;
            }
        }

        /// <summary>
        /// Uses the base factory's display name as the default object name.
        /// </summary>
        public string ObjectBaseName => Name;

        public IObject Create()
        {
            return new DupApplicationObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            BaseObjectFactory.ObjectCreated(nProjectHandle, guidObject);
        }

        /// <summary>
        /// Batch arguments are ignored, so batch creation gives the same object as Create().
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public Type ObjectType => typeof(DupApplicationObject);

        public Type[] EmbeddedObjectTypes => BaseObjectFactory.EmbeddedObjectTypes;

        public bool AcceptsParentObject(IObject parentObject)
        {
            // The base factory's rule runs first, and the device and image-type checks follow the
            // same pattern as DupApplicationObject.AcceptsParentObject.
            if (!BaseObjectFactory.AcceptsParentObject(parentObject)) return false;

            IDeviceObject deviceObject = parentObject.FindObjectAbove<IDeviceObject>();

            if (deviceObject == null)
                return false;

            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) != CTProgramImageType.DriveUserProgram)
                return false;

            // Children are looked up by the primary project's handle. Any existing child whose
            // type is assignable to IApplicationObject blocks creation, so this factory never adds
            // a second application under the same parent.
            IProject primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            IMetaObjectStub mo = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, parentObject.MetaObject.ObjectGuid);
            foreach (Guid subObjectGuid in mo.SubObjectGuids)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, subObjectGuid).ObjectType))
                {
                    return false;
                }
            }
            return true;
        }

        #endregion
    }
}
