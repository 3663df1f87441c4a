namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using System;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The standard task configuration factory is wrapped for naming, icons and post-creation
    /// handling, while Create returns the custom object.
    /// </summary>
    [TypeGuid(guidString: "{02F9ABAA-1DDA-4549-8828-5A250D9EB827}")]
    /// <summary>
    /// Auto generated factory implementation.
    /// </summary>
    public class NgaTaskConfigObjectFactory : IObjectFactory, IDisposable
    {
        private IObjectFactory _baseObjectFactory;
        private bool _disposed;

        /// <summary>
        /// Built with the factory and shown in place of the standard wizard; it is disposed with
        /// the factory.
        /// </summary>
        private readonly DescriptionOnlyWizardControl _wizardPage = new DescriptionOnlyWizardControl(
            showAcceptButton: true,
            showCancelButton: true,
            acceptButtonText: Properties.Resources.Open,
            cancelButtonText: Properties.Resources.Cancel);

        /// <summary>
        /// Initializes a new instance of the NgaTaskConfigObjectFactory class.
        /// </summary>
        public NgaTaskConfigObjectFactory()
        {
            this._baseObjectFactory = ComponentManager
                .Singleton
                .CreateInstance<IObjectFactory>(
                    type: ObjectGuids.Elrevia.TaskConfigObjectFactory);

            // The name label is blanked so the page shows only the information text.
            _wizardPage.NameLabel.Text = string.Empty;
            _wizardPage.InformationLabelText = "Add a task configuration object to the application";
        }

        #region IObjectFactory Members

        public IObject Create() => new NgaTaskConfigObject();

        public void ObjectCreated(int nProjectHandle, Guid guidObject)
            => this._baseObjectFactory.ObjectCreated(nProjectHandle, guidObject);

        public IObject Create(string[] stBatchArguments) => ((IObjectFactory)this).Create();

        public bool AcceptsParentObject(IObject parentObject)
        {
            // Both checks must pass: the parent must have the NgaApplicationObject type GUID and
            // also implement IApplicationObject.
            if (!NgaTaskConfigObject.IsAcceptableParent(parentObject))
            {
                return false;
            }

            if (!(parentObject is IApplicationObject))
            {
                return false;
            }

            // Search for an existing NgaTaskConfigObject, and block the creation of another if one already exists.
            var ngaTaskConfigObjectTypeGuid = ProjectHelper.GetTypeGuid(typeof(NgaTaskConfigObject));
            foreach (var subObjectGuid in parentObject.MetaObject.SubObjectGuids)
            {
                // A stub is used, so finding the child does not load the whole object; a child
                // whose stub cannot be found is skipped.
                var subObject = SystemInstances.ObjectMgr.GetMetaObjectStub(
                    parentObject.MetaObject.ProjectHandle,
                    subObjectGuid);
                if (subObject == null)
                {
                    continue;
                }

                var typeGuid = ProjectHelper.GetTypeGuid(subObject.ObjectType);
                // At most one task configuration per application: the first match refuses the
                // parent.
                if (typeGuid == ngaTaskConfigObjectTypeGuid)
                {
                    // one already exists, don't add another.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Gets the namespace of this factory.
        /// </summary>
        public Guid Namespace => _baseObjectFactory.Namespace;

        /// <summary>
        /// Gets the name of this factory.
        /// </summary>
        public string Name => _baseObjectFactory.Name;

        /// <summary>
        /// Gets the description of this factory.
        /// </summary>
        public string Description => _baseObjectFactory.Description;

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        public Icon SmallIcon => _baseObjectFactory.SmallIcon;

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        public Icon LargeIcon => _baseObjectFactory.SmallIcon;

        /// <summary>
        /// Gets a sequence of wizard pages for the creation of an object.
        /// </summary>
        public Control WizardPage => _wizardPage;

        /// <summary>
        /// Gets the control for the input the object name.
        /// May be NULL when no name is required.
        /// </summary>
        public Control ObjectNameControl => _baseObjectFactory.ObjectNameControl;

        /// <summary>
        /// Gets the base name of the object.
        /// </summary>
        public string ObjectBaseName => _baseObjectFactory.ObjectBaseName;

        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        public Type ObjectType => typeof(NgaTaskConfigObject);

        /// <summary>
        /// Gets an array of all possible embedded object factories.
        /// </summary>
        public Type[] EmbeddedObjectTypes => _baseObjectFactory.EmbeddedObjectTypes;

        #endregion IObjectFactory Members

        #region IDisposable Members

        ~NgaTaskConfigObjectFactory()
        {
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs once; the finalizer path skips the wizard page because managed controls may already
        /// have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing && (_wizardPage != null))
            {
                _wizardPage.Dispose();
            }

            _disposed = true;
        }

        #endregion IDisposable Members
    }
}
