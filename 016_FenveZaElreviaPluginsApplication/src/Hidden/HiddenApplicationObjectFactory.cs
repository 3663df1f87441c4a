/*
 * Supplies hidden application objects to the object framework by borrowing almost everything from
 * the standard application factory. Names, icons, wizard page, embedded types and the
 * post-creation hook are forwarded. Create builds a HiddenApplicationObject, and the parent check
 * and name control are adjusted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using _3S.ElreVia.Core.Components;
// using _3S.ElreVia.Core.SystemInstances.ObjectMgr; (a property of a class, no namespace: the call below names it in full)

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.Hidden
{
    [TypeGuid("{E53A33BC-9206-4966-8104-DD3674C650B2}")]
    class HiddenApplicationObjectFactory : IHiddenApplicationObjectFactory
    {

        /// <summary>
        /// Looked up from the factory manager by the standard application factory GUID on every
        /// access, not cached.
        /// </summary>
        private static IObjectFactory BaseObjectFactory
        {
           get { return _3S.ElreVia.Core.SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.ApplicationObjectFactory); }
        }


        #region IObjectFactory

        public Guid Namespace => BaseObjectFactory.Namespace;

        public string Name => BaseObjectFactory.Name;

        public string Description => BaseObjectFactory.Description;

        public Icon SmallIcon => BaseObjectFactory.SmallIcon;

        public Icon LargeIcon => BaseObjectFactory.LargeIcon;

        public Control WizardPage => BaseObjectFactory.WizardPage;

        /// <summary>
        /// When the base name control is a TextBox, it is disabled before being returned, so no
        /// name can be typed; any other control is returned unchanged.
        /// </summary>
        public Control ObjectNameControl
        {   
            get
            {
                if (BaseObjectFactory.ObjectNameControl is TextBox nameControl)
                {
                    nameControl.Enabled = false;
                    return nameControl;
                }

                return BaseObjectFactory.ObjectNameControl;
            }
        }

        public string ObjectBaseName => Name;

        public IObject Create()
        {
            return new HiddenApplicationObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            BaseObjectFactory.ObjectCreated(nProjectHandle, guidObject);
        }

        /// <summary>
        /// Batch arguments are ignored; the result is the same as the parameterless Create.
        /// </summary>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        public Type ObjectType => typeof(HiddenApplicationObject);

        public Type[] EmbeddedObjectTypes => BaseObjectFactory.EmbeddedObjectTypes;

        #endregion IObjectFactory

        #region ISubObjectFactory

        /// <summary>
        /// Only device objects qualify. For those, either the base factory's acceptance or the
        /// coupler check is enough, so a coupler the base factory rejects is still accepted.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (  parentObject is IDeviceObject deviceObject )
            {
                return BaseObjectFactory.AcceptsParentObject(parentObject) || DeviceTypeHelper.IsCoupler(deviceObject);
            }

            return false;
        }

        #endregion ISubObjectFactory
    }
}
