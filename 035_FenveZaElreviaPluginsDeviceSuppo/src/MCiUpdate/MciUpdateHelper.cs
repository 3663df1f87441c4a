using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.WorkspaceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.DeviceSupport.MCiUpdate
{
    [TypeGuid("{63755DA7-7CDB-49D9-BC17-FBF54D39B6CD}")]
    [SystemInterface("FenveZa.Elrevia.Plugins.DeviceSupport.MCiUpdate.MciUpdateHelper")]
    internal class MciUpdateHelper
    {
        private static IDeviceIdentification _originalMciId;
        private static readonly List<string> LibrariesToRemove = new List<string>{ "CTAdvanced, 1.0.0.0 (FenveZa)", "CTAdvanced, 1.0.1.0 (FenveZa)", "CTAdvanced, 1.0.2.0 (FenveZa)", "CTAdvanced, 1.0.2.90 (FenveZa)", "CTAdvanced, 1.0.3.0 (FenveZa)" };

        public MciUpdateHelper()
        {
            if (CoreHelper.IsDeviceManagerAvailable())
            {
                Init();
            }
            else
            {
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += OnSystemInstanceCreated;
            }
        }

        private static void OnSystemInstanceCreated(object sender, EventArgs e)
        {
            if (CoreHelper.IsDeviceManagerAvailable())
            {
                Init();
                ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= OnSystemInstanceCreated;
            }
        }

        private static void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            if (_originalMciId == null) { return; }//if we don't have an old ID then nothing to do (this stops the event being uselessly subscribed for power swaps etc)
            var interpreter = DeviceInterpreter;
            var imageType = interpreter.GetCTProgramImageType(e.DeviceIdentification);
            if (imageType != CTProgramImageType.MotionTask) { return; }//if we're not transitioning to an MCi, then nothing to do
            if (UpgradingMciFrom1Point5To1Point6(e.DeviceIdentification))
            {
                ForceCustomMenusToRecreateGvls(e.ObjectGuid);//Needs to be earlier as use GVLs
                CompilerUpdateToLatest();//The compiler support is part of the 1.6 release so need to explicitly check/update in case user doesn't have it
                RemoveOldLibraries(e.ObjectGuid);//Normally handled by tidyup but not always present therefore remove anyway
                ClearGatewayCache(e.ProjectHandle, e.ObjectGuid);
            }
            else if (DowngradingFromMci1Point6ToOlder(e.DeviceIdentification))//going backwards (e.g. in version compare)
            {
                ForceCustomMenusToRecreateGvls(e.ObjectGuid);//To get menus back to how they should be if going down
                ClearGatewayCache(e.ProjectHandle, e.ObjectGuid);
            }
            //always update variables 
            var app = ProjectHelper.FindObjectBelow<ICTApplication>(e.ObjectGuid);
            if (app != null)
            {
                BuildHelper.Clean(((IOnlineApplicationObject)app).ApplicationGuid);
            }
            _originalMciId = null;
        }

        private static void ClearGatewayCache(int handle, Guid objectguid)
        {
            try
            {
                IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectguid);//have to get this as notification is done before change done
                if (meta != null)
                {
                    if (meta.Object is IDeviceObject deviceObject)//will always be a device
                    {
                        if (deviceObject.CommunicationSettings != null)
                        {
                            IGateway gw = SystemInstances.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
                            if (gw != null)
                            {
                                //have to reload all OPEN device editors that use device communication
                                gw.ClearDeviceCache();
                                foreach (var view in SystemInstances.Engine.Frame.GetViews())
                                {
                                    if (view is IDeviceEditorFrame2 editorFrame && editorFrame.BaseDeviceEditors != null)
                                    {
                                        foreach (var commwindow in editorFrame.BaseDeviceEditors.OfType<ICommunicationEditor>())
                                        {
                                            commwindow.Reload();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                //Just catching exceptions to stop crash. This has been tried without this and it fails 100% of the time
                //Ran out of time to really fix, as it "works" with catch here
#if DEBUG
                throw;
#endif
            }
        }

        private static void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            IMetaObject meta = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if (meta != null)
            {
                if (meta.Object is IDeviceObject obj)
                {
                    if (DeviceInterpreter.GetCTProgramImageType(obj) == CTProgramImageType.MotionTask)
                    {
                        _originalMciId = obj.DeviceIdentification;
                    }
                }
            }
        }

        private static void OnDevicePlugged(object sender, DeviceEventArgs e)
        {
            if (e.DeviceIdentification != null)
            {
                //Device 'replug' bug where a primary device which is actually MCi is identified as a 1060 0f0f and needs to be removed
                //due to MciOnlineInfo.ReadDeviceDescription incorrectly identifying MotionTask IOCardBapDefinition as 1060 0000.
                //This shouldn't really be done here as this is in MachineControlI.cs, however, the LanguageModel.dll doesn't have the
                //actual information so can't just check the identification. LanguageModel.dll could be modified, which the plugin has access to,
                //but that dll is shared so would cause problems running in an old MCSv2 installation (hence not including it in device project download resources)
                if (e.DeviceIdentification.Type == 4096 && e.DeviceIdentification.Id.StartsWith("1060 ") && 
                    ReflectionHelper.TryGetNestedValue<IDictionary<Guid, IOnlineDevice>>(SystemInstances.OnlineMgr, "_onlineDevices", out var onlineDevices) && 
                    onlineDevices != null && onlineDevices.TryGetValue(e.ObjectGuid, out var device))
                {
                    onlineDevices.Remove(e.ObjectGuid);
                    DisposeOfOnlineDevice(device);
                }

                if (IsMci1Point6Device(e.DeviceIdentification))
                {
                    CompilerUpdateToLatest();
                }
            }
        }

        private static void Init()
        {
            IDeviceManager manager = CoreHelper.GetSystemInstanceSafe<IDeviceManager>();
            if (manager != null)
            {
                manager.DeviceUpdated += OnDeviceUpdated;
                manager.DeviceUpdating += OnDeviceUpdating;
                manager.DevicePlugged += OnDevicePlugged;
            }
        }

        private static void DisposeOfOnlineDevice(IOnlineDevice device)
        { 
            try
            {
                if (device.IsConnected)
                {
                    if (device is IOnlineDevice11 device11)
                    {
                        device11.ForceDisconnect();
                    }
                    else
                    {
                        device.Disconnect();
                    }
                }
                ReflectionHelper.RemoveEventHandlersEx(device, "AfterDeviceLogin");
                ReflectionHelper.RemoveEventHandlersEx(device, "AfterDeviceLogout");
                ReflectionHelper.RemoveEventHandlersEx(device, "BeforeDeviceLogin");
                ReflectionHelper.RemoveEventHandlersEx(device, "BeforeDeviceLogout");
                ReflectionHelper.RemoveEventHandlersEx(device, "BeforeWriteVariables");
                if (device is IDisposable dis)
                {
                    dis.Dispose();
                }
            }
            catch
            {
                // ignored
            }
        }

        private static void CompilerUpdateToLatest()
        {
            var cvm = CompilerVersionManager;
            if (cvm.CompilerVersionGreaterEq(3, 5, 9, 4) == false && PrimaryProject != null && ObjectManager.ExistsObject(PrimaryProject.Handle, ObjectGuids.Elrevia.WorkspaceObject))
            {
                cvm.SetCompilerVersion(LatestCompiler);
                IMetaObject wo = ObjectManager.GetObjectToModify(PrimaryProject.Handle, ObjectGuids.Elrevia.WorkspaceObject);//get it as a meta object - very strange behaviour if not
                MemoryStream stream = new MemoryStream();
                SystemInstances.OptionStorage.Save(0, stream);
                stream.Close();
                ((IWorkspaceObject)wo.Object).OptionData = stream.ToArray();
                ObjectManager.SetObject(wo, true, null);
            }
        }

        private static void RemoveOldLibraries(Guid deviceGuid)
        {
            var lib = ProjectHelper.FindObjectBelow<ILibManObject>(deviceGuid);
            if (lib != null)
            {
                foreach (var item in lib.OfType<ILibManItem5>().ToList())
                {
                    if (item.SystemLibrary == false && item.Name.StartsWith("#") == false && LibrariesToRemove.Contains(item.Name))//CTAdvanced is the only problem library, so just ensure it's deleted if found  
                    {
                        IMetaObject mofound = null;
                        try
                        {
                            mofound = SystemInstances.ObjectMgr.GetObjectToModify(lib.MetaObject);
                            lib = mofound.Object as ILibManObject;
                            if (lib != null)
                            {
                                lib.Remove(item);
                            }
                        }
                        finally
                        {
                            if (mofound != null)//I don't believe this can cause any exceptions
                            {
                                if (mofound.IsToModify)
                                {
                                    SystemInstances.ObjectMgr.SetObject(mofound, true, null);
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void ForceCustomMenusToRecreateGvls(Guid deviceGuid)
        {
            var coll = ProjectHelper.FindObjectBelow<ICustomMenuCollections>(deviceGuid);
            if (coll != null)
            {
                IMetaObject mofound = null;
                try
                {
                    mofound = SystemInstances.ObjectMgr.GetObjectToModify(coll.MetaObject);
                }
                finally
                {
                    if (mofound != null)//I don't believe this can cause any exceptions
                    {
                        if (mofound.IsToModify)
                        {
                            SystemInstances.ObjectMgr.SetObject(mofound, true, "MciUpdateHelper");
                        }
                    }
                }
            }
        }

        private static bool DowngradingFromMci1Point6ToOlder(IDeviceIdentification newId)
        {
            return _originalMciId != null && newId != null && IsMci1Point6Device(_originalMciId) && IsMci1Point5DeviceOrEarlier(newId);
        }

        private static bool UpgradingMciFrom1Point5To1Point6(IDeviceIdentification newId)
        {
            return _originalMciId != null && newId != null && IsMci1Point5DeviceOrEarlier(_originalMciId) && IsMci1Point6Device(newId);
        }

        private static bool IsMci1Point6Device(IDeviceIdentification identification)
        {
            return identification.Id == "1060 0312" ||
                   identification.Id == "1060 0313" ||
                   identification.Id == "1060 0314" ||
                   identification.Id == "1060 0315";
        }

        private static bool IsMci1Point5DeviceOrEarlier(IDeviceIdentification identification)
        {
            return identification.Id == "1060 0310" ||
                   identification.Id == "1060 0311";
        }

        private static ICTDeviceInterpreter DeviceInterpreter
        {
            get
            {
                if (_interpreter == null)
                {
                    _interpreter = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
                    if (_interpreter == null)
                    {
                        throw new InvalidOperationException("Missing ICTDeviceInterpreter");
                    }
                }
                return _interpreter;
            }
        }

        private static Version LatestCompiler
        {
            get
            {
                Version latestCompilerVersion = CompilerVersionManager.AvailableCompilerVersions.FirstOrDefault();

                foreach (var item in CompilerVersionManager.AvailableCompilerVersions)
                {
                    if (item > latestCompilerVersion)
                    {
                        latestCompilerVersion = item;
                    }
                }
                return latestCompilerVersion;
            }
        }

        private static IProject PrimaryProject => SystemInstances.Engine.Projects.PrimaryProject;
        private static ICompilerVersionManager6 CompilerVersionManager => CoreHelper.GetSystemInstance<ICompilerVersionManager6>();
        private static IObjectManager5 ObjectManager => SystemInstances.ObjectMgr as IObjectManager5;
        private static ICTDeviceInterpreter _interpreter;
    }
}
