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
    /// Drives' object factory for creating a Nga PLC logic object.
    /// </summary>
    [TypeGuid("{D5F0A749-6FFC-40B0-8737-961E484B62F7}")]
    public class NgaPlcLogicObjectFactory : IObjectFactory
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
                // This is looked up anew on every call and not cached; each forwarding property
                // depends on the base PLC logic factory being registered.
                return SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(
                    ObjectGuids.Elrevia.PlcLogicObjectFactory);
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
            // Only the object itself is created here; its child application is added afterwards in
            // ObjectCreated.
            return new NgaPlcLogicObject();
        }

        /// <summary>
        /// Adds an Nga application object below the newly created PLC logic object,
        /// unless an application object already exists there.
        /// </summary>
        /// <param name="nProjectHandle">The n project handle.</param>
        /// <param name="guidObject">The unique object id.</param>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
            // If the stub is null, the check is skipped and an application is added anyway.
            var plcLogicMetaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);

            if (null != plcLogicMetaObjectStub)
            {
                var guids = plcLogicMetaObjectStub.SubObjectGuids;
                foreach (var subGuid in guids)
                {
                    var subMeta = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);

                    // subitem exists. Return.
                    if (null != subMeta && typeof(IApplicationObject).IsAssignableFrom(subMeta.ObjectType))
                    {
                        // An existing application of any IApplicationObject type is kept, so
                        // copies or reloads do not get a second one.
                        return;
                    }
                }
            }

            // subitem is missing
            IApplicationObject applicationObject = ComponentManager.Singleton.CreateInstance<IApplicationObject>(ObjectGuids.Mcs.NgaApplicationObject);

            // A new guid, the fixed name "Application" and position -1 are passed for the child
            // object.
            SystemInstances.ObjectMgr.AddObject(nProjectHandle, guidObject, Guid.NewGuid(), applicationObject, "Application", -1);
        }

        /// <summary>
        /// Created the requested object without any user interface support.
        /// </summary>
        /// <param name="stBatchArguments">An array of strings which is passed through from IBatchInit.Run.</param>
        /// <returns>
        /// Null if the object could not be created. This can happen if the user cancels the creation on the wizard page.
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
                return typeof(NgaPlcLogicObject);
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
            // The object never appears under any parent, so it is not offered for manual creation.
            return false;
        }
    }
}
