namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.DeviceObject;

    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
    using FenveZa.MachineControlStudio.Common.ExtensionMethods;
    using FenveZa.MachineControlStudio.Common.Helpers;

    /// <summary>
    /// Factory class to create Fast Access Parameter List.
    /// </summary>
    [TypeGuidAttribute("{8F948E67-1392-492B-81FF-F7AB3BF20FF4}")]
    public class FastAccessParameterListObjectFactory : IObjectFactory, IDisposable
    {
        /// <summary>
        /// The wizard control.
        /// </summary>
        private readonly DescriptionOnlyWizardControl _wizardControl = new DescriptionOnlyWizardControl(true, true, Resources.Open, Resources.Cancel);

        /// <summary>
        /// Flag to check if the disposing operation has been done.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the FastAccessParameterListObjectFactory class.
        /// </summary>
        public FastAccessParameterListObjectFactory()
        {
            // The same resource string is also returned by Name and ObjectBaseName, so the wizard
            // label, the factory name and the default object name stay in step.
            _wizardControl.NameLabel.Text = Resources.FastAccessParameterList;
            _wizardControl.InformationLabelText = Resources.FastAccessListWizardInfo;
        }

        /// <summary>
        /// Determines whether the specified parent object accepts a fast access parameter object.
        /// </summary>
        /// <param name="parentObject">
        /// the parent object to check.
        /// </param>
        /// <returns>
        /// <c>true</c> if the specified parent object accepts a fast access parameter object.; otherwise, <c>false</c>.
        /// </returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            // First ensure base class check
            if (!FastAccessParameterListObject.IsAcceptableParent(parentObject))
            {
                // Rejected here before the project scan below, so parents of the wrong kind never
                // trigger a walk over every object in the project.
                return false;
            }

            // Check for parent already having a Fast Access Parameter List
            var applicationObject = parentObject as IApplicationObject;

            // Only an application parent is checked for an existing list; any other accepted
            // parent skips straight to the device check.
            if (null != applicationObject)
            {
                var mgr = SystemInstances.ObjectMgr;

                // Look for siblings which have a Fast Access Parameter List
                var objects = mgr.GetAllObjects(applicationObject.MetaObject.ProjectHandle);

                // This walks every object in the project rather than only the children of this
                // application, so its cost grows with project size on every call.
                foreach (var guidObject in objects)
                {
                    var metaObject = mgr.GetObjectToRead(applicationObject.MetaObject.ProjectHandle, guidObject);

                    // If we find a sibling which is a Fast Access Parameter List,
                    // don't accept this parent
                    if (metaObject != null)
                    {
                        // A matching parent guid alone is not enough; the child must also be a
                        // fast access list, so other children of the application do not block
                        // creation.
                        if ((metaObject.ParentObjectGuid == applicationObject.MetaObject.ObjectGuid) &&
                            (metaObject.Object is IFastAccessParameterListObject))
                        {
                            // At most one fast access list is allowed per application.
                            return false;
                        }
                    }
                }
            }

            // Finally, check for existence of Fast Access Parameters dll
            IDeviceObject device = ProjectHelper.FindObjectAbove<IDeviceObject>(parentObject);
            // Without a device above the parent there is no program image type to check, so the
            // list is refused.
            if (device == null)
            {
                return false;
            }

            var deviceInterpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
            // The list is offered only when the device keeps its program image data inside the
            // project; the page factory applies the same test.
            return deviceInterpreter.GetCTProgramImageType(device) == CTProgramImageType.DriveUserProgram;
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~FastAccessParameterListObjectFactory()
        {
            // Finalizer path: only the flag is set, because the wizard control is a managed object
            // that may already have been finalized.
            Dispose(false);
        }

        /// <summary>
        /// Gets the namespace GUID.
        /// </summary>
        /// <value>
        /// The namespace GUID.
        /// </value>
        public Guid Namespace
        {
            get
            {
                // An empty namespace guid is returned as is; this factory declares no namespace of
                // its own.
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Gets the ElreVia object type factory name.
        /// </summary>
        /// <value>
        /// The ElreVia object type factory name.
        /// </value>
        public string Name
        {
            get
            {
                return Resources.FastAccessParameterList;
            }
        }

        /// <summary>
        /// Gets the description of the created object.
        /// </summary>
        /// <value>
        /// The long description of the created object.
        /// </value>
        public string Description
        {
            get
            {
                return Resources.CreateFastAccessListWizardTitle;
            }
        }

        /// <summary>
        /// Gets the optional displayed small icon.
        /// </summary>
        /// <value>
        /// The optional displayed small icon.
        /// </value>
        public Icon SmallIcon
        {
            get
            {
                return Resources.fast16.ToIcon();
            }
        }

        /// <summary>
        /// Gets the optional displayed large icon.
        /// </summary>
        /// <value>
        /// The optional displayed large icon.
        /// </value>
        public Icon LargeIcon
        {
            get
            {
                return Resources.fast32.ToIcon();
            }
        }

        /// <summary>
        /// Gets an optional page displayed by the specified wizard.
        /// </summary>
        /// <value>
        /// An optional page displayed by the specified wizard.
        /// </value>
        public Control WizardPage
        {
            get
            {
                return _wizardControl;
            }
        }

        /// <summary>
        /// Gets an optional control displayed by the specific wizard for the object name.
        /// </summary>
        /// <value>
        /// An optional control displayed by the specific wizard for the object name.
        /// </value>
        public Control ObjectNameControl
        {
            get
            {
                return _wizardControl.NameLabel;
            }
        }

        /// <summary>
        /// Gets the standard name for newly created objects of this type.
        /// </summary>
        /// <value>
        /// The standard name for newly created objects of this type.
        /// </value>
        public string ObjectBaseName
        {
            get
            {
                return Resources.FastAccessParameterList;
            }
        }

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>
        /// The type of the stored object.
        /// </value>
        public Type ObjectType
        {
            get
            {
                return typeof(FastAccessParameterListObject);
            }
        }

        /// <summary>
        /// Gets the embedded child object types.
        /// </summary>
        /// <value>
        /// The embedded child object types.
        /// </value>
        public Type[] EmbeddedObjectTypes
        {
            get
            {
                // Null means this object type embeds no child object types.
                return null;
            }
        }

        /// <summary>
        /// Performs the initialization, which is passed to CreateObject.
        /// </summary>
        /// <returns>
        /// An optional initialization data for CreateObject or null if nothing was initialized.
        /// </returns>
        public IObject Create()
        {
            return new FastAccessParameterListObject();
        }

        /// <summary>
        /// Called by the ObjectMgr if a new object of this type was created.
        /// </summary>
        /// <param name="nProjectHandle">
        /// Project handle.
        /// </param>
        /// <param name="guidObject">
        /// The guid of a newly created object.
        /// </param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // No action.
        }

        /// <summary>
        /// Created the requested object without any user interface support.
        /// </summary>
        /// <param name="stBatchArguments">
        /// An array of strings which is passed through from IBatchInit.Run.
        /// </param>
        /// <returns>
        /// Null if the object could not be created.
        /// This can happen if the user cancels the creation on the wizard page.
        /// </returns>
        public IObject Create(string[] stBatchArguments)
        {
            // Batch creation takes no arguments into account and never returns null, even though
            // the contract allows null.
            return Create();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the FenveZa.Elrevia.Plugins.ApplicationsProgramming.FastAccessParameterListObjectFactory and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls are ignored, so Dispose may be called more than once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_wizardControl != null)
                {
                    _wizardControl.Dispose();
                }
            }

            _disposed = true;
        }

        #region IDisposable implementation

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup has been done, so the finalizer does not need to run.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
