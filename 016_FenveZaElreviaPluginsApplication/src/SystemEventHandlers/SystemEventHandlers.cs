/*
 * Waits until the engine, online, object and device managers are all available, then keeps the
 * primary project's active application from being a hidden one. BaseSystemEventHandler either
 * initializes at once or subscribes to SystemInstanceCreated. On the first event where everything
 * is ready, it calls Init, unsubscribes and sets Initialized. OnActiveProjectSwitch's Init hooks
 * primary project switches and moves the ActiveApplicationChanged handler from the old project to
 * the new one. Each check replaces a hidden active application with one that is not hidden.
 */
using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Utilities;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers
{
    internal abstract class BaseSystemEventHandler
    {
        #region Fields

        /// <summary>
        /// Indicates whether this instance of the classed has been initialized.
        /// </summary>
        protected bool Initialized;

        /// <summary>
        /// Initializes this instance of the class.
        /// </summary>
        internal abstract void Init();

        #endregion Fields

        #region Properties

        protected static IDeviceManager DeviceManager
        {
            get { return CoreHelper.GetSystemInstance<IDeviceManager>(); }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        internal BaseSystemEventHandler()
        {
            //If the system instances are already available, then we don't need to
            //be aware of the creation of them.
            if (SystemInstancesReady)
            {
                // When everything is already available at construction, the handler is called
                // directly; its Initialized guard still keeps Init to a single run.
                OnSystemInstanceCreated(this, EventArgs.Empty);
            }
            else //system instance is not ready yet.
            {
                // Otherwise each system instance creation retries the check, because readiness
                // needs all four managers and they may appear one at a time.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
            }
        }

        private void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (SystemInstancesReady && !Initialized)
            {
                Init();
                // Unsubscribing after Init stops later creations from reaching this handler; when
                // no subscription was made, removing the handler has no effect.
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
                Initialized = true;
            }
        }

        #endregion Constructors

        #region Private Methods

        /// <summary>
        /// Gets a value indicating whether the system instances have been created.
        /// </summary>
        protected static bool SystemInstancesReady
        {
            get
            {
                // Any one manager that is not available keeps readiness false.
                return
                    CoreHelper.IsEngineAvailable()
                    && CoreHelper.IsOnlineManagerAvailable()
                    && CoreHelper.IsObjectManagerAvailable()
                    && CoreHelper.IsDeviceManagerAvailable();
            }
        }

        #endregion Private Methods
    }

    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.SystemEventHandlers.OnActiveProjectSwitch")]
    [TypeGuid("{9CE166F5-3B96-41E3-BC4D-C3418A501C37}")]
    internal class OnActiveProjectSwitch : BaseSystemEventHandler
    {
        private static bool ActiveApplicationHidden
        {
            get {
                var proj = SystemInstances.Engine.Projects.PrimaryProject;
                // Having no primary project counts as not hidden.
                return proj != null && IsApplicationHidden(proj.ActiveApplication);
            }
        }

        private static bool IsApplicationHidden(Guid applicationGuid)
        {
            var proj = SystemInstances.Engine.Projects.PrimaryProject;
            // Hidden is reported only when an active application is set and the object read for
            // the given Guid is an ICTApplication. A missing object or any other object type gives
            // false.
            if (proj != null && proj.ActiveApplication != Guid.Empty
                && SystemInstances.ObjectMgr.GetObjectToRead(proj.Handle, applicationGuid)
                is {Object: ICTApplication app})
            {
                return app.ApplicationType == CTProgramImageType.HiddenApplication;
            }

            return false;
        }

        internal override void Init()
        {
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if(oldProject != null)
            {
                // Detaching from the old project first means its application changes no longer
                // trigger checks once it stops being primary.
                oldProject.ActiveApplicationChanged -= OnActiveApplicationChanged;
            }
            if(newProject != null)
            {
                newProject.ActiveApplicationChanged += OnActiveApplicationChanged;
                // Checked straight away because the new project may already have a hidden
                // application active, and no change event would report it.
                CheckActiveApplicationNotHidden();
            }
        }

        /// <summary>
        /// If the application is hidden, attempt to find another one
        /// that could be active.
        /// </summary>
        private void CheckActiveApplicationNotHidden()
        {
            if(ActiveApplicationHidden)
            {
                TrySetOtherApplicationActive();
            }
        }

        private static void TrySetOtherApplicationActive()
        {
            // Each application that is not hidden is made active in turn, so the last one in
            // FindAllMetaObjects order stays active. If every application is hidden, the active
            // one is left unchanged.
            foreach (var appInProj in ProjectHelper.FindAllMetaObjects<IApplicationObject>())
            {
                if(!IsApplicationHidden(appInProj.ObjectGuid))
                {
                    var proj = SystemInstances.Engine.Projects.PrimaryProject;
                    if (proj != null)
                    {
                        proj.ActiveApplication = appInProj.ObjectGuid;
                    }
                }
            }
        }

        private void OnActiveApplicationChanged(IProject project)
        {
            CheckActiveApplicationNotHidden();
        }
    }
}
