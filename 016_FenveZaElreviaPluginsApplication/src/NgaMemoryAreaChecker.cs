using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Class to hold createInstance
    /// </summary>
    [TypeGuid("{08B48F78-A6C5-4BFF-AE24-4247433152B2}")]
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.INgaMemoryAreaChecker")]
    public class NgaMemoryAreaChecker : INgaMemoryAreaChecker
    {
        private static NgaMemoryAreaChecker _singleton;
        private bool _isInitialized;

        /// <summary>
        /// Default constructor
        /// </summary>
        public NgaMemoryAreaChecker()
        {
            // The last constructed instance becomes the singleton; the plug-in framework is
            // expected to create only one.
            Singleton = this;

            // Download events need both managers to exist; if they are not ready yet, registration
            // waits for later system instance creation.
            if (CoreHelper.IsLanguageModelManagerAvailable() && CoreHelper.IsOnlineManagerAvailable())
            {
                Initialize();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += InstanceFactory_SystemInstanceCreated;
            }
        }

        /// <summary>
        /// Gets the singleton instance of this object.
        /// </summary>
        public static NgaMemoryAreaChecker Singleton
        {
            get
            {
                return _singleton;
            }

            private set
            {
                _singleton = value;
            }
        }

        /// <summary>
        /// Fires for every new system instance; Initialize does nothing until both managers exist,
        /// then unsubscribes.
        /// </summary>
        private void InstanceFactory_SystemInstanceCreated(object sender, EventArgs e)
        {
            Initialize();
        }

        /// <summary>
        /// Handler for events that report just before the application gets downloaded.
        /// In this implementation, if the NGA memory usage is going to become too large by 
        /// the download, this will prevent it - 
        /// as there is no reason to download when the NGA will be unable to run.
        /// </summary>
        /// <param name="sender">Firing object.</param>
        /// <param name="e">Event Data, including the necessary GUID.</param>
        private void OnlineMgr_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            // Cancelling here stops the download; the build error message has already been added
            // by CheckMemoryAreas.
            if (!CheckMemoryAreas(e.ObjectGuid))
            {
                e.Cancel(new Exception("Out of code memory."));
            }
        }

        private void Initialize()
        {
            // The _isInitialized flag stops double registration of the download handler when both
            // the constructor and the event path reach this point.
            if (!this._isInitialized &&
                CoreHelper.IsLanguageModelManagerAvailable() &&
                CoreHelper.IsOnlineManagerAvailable())
            {
                IOnlineManager2 onlineManager = SystemInstances.OnlineMgr as IOnlineManager2;
                if (onlineManager != null)
                {
                    // Register for download events.
                    onlineManager.BeforeApplicationDownload += OnlineMgr_BeforeApplicationDownload;
                }

                // Marked initialized even if the online manager lacks IOnlineManager2, so
                // registration is not retried.
                this._isInitialized = true;
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= InstanceFactory_SystemInstanceCreated;
            }
        }

        /// <summary>
        /// Method to raise build errors to ELREVIA
        /// </summary>
        private void RaiseBuildError()
        {
            // Add a message so the build error gets spotted
            ICTMessage message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(
                ObjectGuids.Mcs.MessageType,
                new NewestVersionConstraint());
            message.Severity = Severity.Error;
            // The text mirrors the compiler's own out-of-memory message so it reads like other
            // compile errors.
            message.Text = "C0127:  Out of code memory. (Incremental compilation may produce fragmented memory. Perform \"Build, Clean\" to force a reallocation of all data and code.)";
            SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), message);
        }

        /// <summary>
        /// Method to check the NGA memory areas defined in the settings is large enough for the
        /// application currently compiled.
        /// </summary>
        /// <param name="applicationId">Application GUID.</param>
        /// <returns>True if the memory is sufficient. False otherwise.</returns>
        public bool CheckMemoryAreas(Guid applicationId)
        {
            // No project, application or device gives false, which blocks the download without
            // adding a build message.
            IProject project = SystemInstances.Engine.Projects.PrimaryProject;

            if (project == null)
            {
                return false;
            }

            IApplicationObject application = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, applicationId).Object as IApplicationObject;
            if (application == null)
            {
                return false;
            }

            Guid deviceGuid = ((IOnlineApplicationObject)application).DeviceGuid;
            IDeviceObject deviceObject = SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, deviceGuid).Object as IDeviceObject;
            if (deviceObject == null)
            {
                return false;
            }

            // Only NextGenApplicationsModule images are checked; every other image type passes.
            if (CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(deviceObject) == CTProgramImageType.NextGenApplicationsModule)
            {
                try
                {
                    ICompileContext13 compileContext = SystemInstances.LanguageModelMgr.GetCompileContext(applicationId) as ICompileContext13;

                    _3S.ElreVia.Core.TargetSettings.ITargetSettings settings = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);

                    // Fails when the compiled data manager uses more areas than the target
                    // settings define. Example: 3 compiled areas against 2 configured fails.
                    if (settings == null || compileContext == null ||
                        compileContext.GetDataManager().Areas.Length
                      > ((System.Collections.ICollection)settings.Sections["memory-layout"].SubSections["areas"].SubSections).Count)
                    {
                        RaiseBuildError();
                        return false;
                    }
                }
                catch
                {
                    RaiseBuildError();
                    return false;
                }
            }

            return true;
        }
    }
}
