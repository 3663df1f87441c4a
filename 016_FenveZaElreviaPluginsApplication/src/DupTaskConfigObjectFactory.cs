using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    [TypeGuid("{A169367D-B043-4B79-8640-6BC60EED7899}")]
    public class DupTaskConfigObjectFactory : IObjectFactory, IDisposable
    {
        private bool _disposed;

        /// <summary>
        /// If we use generic code / elrevia standard workflow editing, this reflects native environment.
        /// </summary>
        private static IObjectFactory StandardTaskConfigObjectFactory =>
            ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.TaskConfigObjectFactory);

        /// <summary>
        /// The same page is returned from every WizardPage call, and it is disposed with the
        /// factory.
        /// </summary>
        private readonly DescriptionOnlyWizardControl _wizardPage = new DescriptionOnlyWizardControl(
            true, true, Properties.Resources.Open, Properties.Resources.Cancel);

        public DupTaskConfigObjectFactory()
        {
            _wizardPage.NameLabel.Text = string.Empty;
            _wizardPage.InformationLabelText = "Add a task configuration object to the application";
        }

        #region IObjectFactory Interface

        public IObject Create()
        {
            return new DupTaskConfigObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // empty
        }

        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        /// <summary>
        /// Refuses a parent application that already has a DupTaskConfigObject as a direct child,
        /// which allows only one per application. The direct child is matched on the parent guid.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (!DupTaskConfigObject.IsAcceptableParent(parentObject))
            {
                return false;
            }

            if (parentObject is IApplicationObject application)
            {
                // Scans every object in the project, so the cost grows with project size and not
                // with the number of children.
                Guid[] guidObjects = ObjectMgr.GetAllObjects(application.MetaObject.ProjectHandle);

                foreach (Guid objectGuid in guidObjects)
                {
                    IMetaObject metaObject = ObjectMgr.GetObjectToRead(application.MetaObject.ProjectHandle, objectGuid);

                    if (metaObject == null)
                    {
                        continue;
                    }

                    bool isRightParent = metaObject.ParentObjectGuid == application.MetaObject.ObjectGuid;

                    if (!isRightParent)
                    {
                        continue;
                    }

                    if (metaObject.Object is IDupTaskConfigObject)
                    {
                        return false;
                    }
                }
            }

            // The object must also sit below a device whose program image type is a ELREVIA
            // application.
            IDeviceObject parentDeviceObject = parentObject.FindObjectAbove<IDeviceObject>();

            if (parentDeviceObject == null)
            {
                return false;
            }

            return (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(parentDeviceObject) == CTProgramImageType.DriveUserProgram);
        }
        #endregion

        #region IObjectFactory Properties
        /// <summary>
        /// Guid.Empty is used here, not the standard factory's namespace.
        /// </summary>
        public Guid Namespace => Guid.Empty;

        public string Name => StandardTaskConfigObjectFactory.Name;

        public string Description => StandardTaskConfigObjectFactory.Description;

        public Icon SmallIcon => StandardTaskConfigObjectFactory.SmallIcon;

        public Icon LargeIcon => StandardTaskConfigObjectFactory.SmallIcon;
        #endregion

        #region IObjectFactory Wizard Properties

        public Control WizardPage => _wizardPage;

        public Control ObjectNameControl => _wizardPage.NameLabel;

        public string ObjectBaseName => StandardTaskConfigObjectFactory.Name;

        public Type ObjectType => typeof(DupTaskConfigObject);

        public Type[] EmbeddedObjectTypes => null;
        #endregion

        #region IDispose implementation
        /// <summary>
        /// Class destructor, running only if Dispose was not called,
        /// i.e. we are being destroyed from the garbage collector
        /// </summary>
        ~DupTaskConfigObjectFactory()
        {
            Dispose(false);
        }

        /// <summary>
        /// Calls the protected void Dispose(bool disposing) method. The disposing
        /// value is set to true because disposing is coming from the public method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// For cleanup. It is called from the garbage collector with
        /// disposing = false or the public Dispose method with disposing = true.
        /// </summary>
        /// <param name="disposing">Is it called from Dispose or the garbage collector?</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes Dispose idempotent, so a second call or a finalizer run after Dispose does
            // nothing.
            if (_disposed)
            {
                return;
            }

            // If disposing equals true, dispose all managed
            // and unmanaged resources.
            if (disposing)
            {
                // Managed controls are released only when called from Dispose, because the
                // finalizer must not touch other managed objects.
                _wizardPage?.Dispose();
            }

            _disposed = true;
        }
        #endregion
    }
}
