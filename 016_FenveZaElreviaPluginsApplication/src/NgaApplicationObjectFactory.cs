namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;

    using FenveZa.MachineControlStudio.Common.Guids;

    /// <summary>
    /// Drives' object factory for creating a Nga application object.
    /// </summary>
    [TypeGuid("{6EF2F0AB-E3D1-4CB4-A626-83DAC775831D}")]
    public class NgaApplicationObjectFactory : IObjectFactory
    {
        /// <summary>
        /// Gets the base object factory.
        /// </summary>
        /// <value>
        /// The base object factory.
        /// </value>
        private static IObjectFactory BaseObjectFactory
        {
            get
            {
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.Elrevia.ApplicationObjectFactory);
            }
        }

        /// <summary>
        /// Gets the object's namespace, that is a unique class identifier.
        /// </summary>
        /// <value>
        /// The namespace.
        /// </value>
        public Guid Namespace
        {
            get
            {
                return BaseObjectFactory.Namespace;
            }
        }

        /// <summary>
        /// Gets the name of the factory.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get
            {
                return BaseObjectFactory.Name;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description
        {
            get
            {
                return BaseObjectFactory.Description;
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>
        /// The small icon.
        /// </value>
        public Icon SmallIcon
        {
            get
            {
                return BaseObjectFactory.SmallIcon;
            }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>
        /// The large icon.
        /// </value>
        public Icon LargeIcon
        {
            get
            {
                return BaseObjectFactory.LargeIcon;
            }
        }

        /// <summary>
        /// Gets the wizard page.
        /// </summary>
        /// <value>
        /// The wizard page.
        /// </value>
        public Control WizardPage
        {
            get
            {
                return BaseObjectFactory.WizardPage;
            }
        }

        /// <summary>
        /// Gets the object name control.
        /// </summary>
        /// <value>
        /// The object name control.
        /// </value>
        public Control ObjectNameControl
        {
            get
            {
                return BaseObjectFactory.ObjectNameControl;
            }
        }

        /// <summary>
        /// Gets the base name of the object.
        /// </summary>
        /// <value>
        /// The base name of the object.
        /// </value>
        public string ObjectBaseName
        {
            get
            {
                return BaseObjectFactory.ObjectBaseName;
            }
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>
        /// The created object.
        /// </returns>
        public IObject Create()
        {
            return new NgaApplicationObject();
        }

        /// <summary>
        /// Called by the ObjectMgr if a new object of this type was created (onafter object created).
        /// </summary>
        /// <param name="nProjectHandle">Project handle.</param>
        /// <param name="guidObject">The guid of a newly created object.</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // Post-creation work is handed to the base application factory, so the standard setup
            // still runs for this subtype.
            BaseObjectFactory.ObjectCreated(nProjectHandle, guidObject);
        }

        /// <summary>
        /// Created the requested object without any user interface support.
        /// </summary>
        /// <param name="stBatchArguments">An array of strings which is passed through from IBatchInit.Run.</param>
        /// <returns>
        /// Null if the object could not be created. This can happen if the user cancels the creation on the wizard
        /// page.
        /// </returns>
        public IObject Create(string[] stBatchArguments)
        {
            return Create();
        }

        /// <summary>
        /// Gets the <see cref="IObject"/> implementing type which the factory exports.
        /// </summary>
        /// <value>The type of the object.</value>
        public Type ObjectType
        {
            get
            {
                return typeof(NgaApplicationObject);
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
                return BaseObjectFactory.EmbeddedObjectTypes;
            }
        }

        /// <summary>
        /// Indicates if the specified parent object accepts the implemented object.
        /// </summary>
        /// <param name="parentObject">The parent object to check.</param>
        /// <returns><c>true</c> if the specified parent object accepts the implemented object.; otherwise, <c>false</c>.</returns>
        public bool AcceptsParentObject(IObject parentObject)
        {
            if (!NgaApplicationObject.IsAcceptableParent(parentObject))
            {
                // Rejected before the child scan, so unsuitable parents never have their stubs
                // read.
                return false;
            }

            // ELREVIA does not provide an option to create multiple applications, or cut and paste applications, hence
            // reducing the chance of ELREVIA crashing.
            foreach (var subGuid in SystemInstances.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, parentObject.MetaObject.ObjectGuid).SubObjectGuids)
            {
                // This stub is not null-checked, so a missing child stub would throw here.
                if (typeof(IApplicationObject).IsAssignableFrom(SystemInstances.ObjectMgr.GetMetaObjectStub(parentObject.MetaObject.ProjectHandle, subGuid).ObjectType))
                {
                    // Only one application is allowed under each parent.
                    return false;
                }
            }

            // Reached only when the parent has no application child yet.
            return true;
        }
    }
}
