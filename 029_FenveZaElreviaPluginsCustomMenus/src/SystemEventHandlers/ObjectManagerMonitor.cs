/*
 * Checks custom menu collections as they are pasted into a project, through the object manager's
 * ObjectAdding event, which it subscribes to once all system instances are available. A paste onto
 * a target that already holds a collection is cancelled. For drive program images, Extended menus
 * are stripped. If any stripped menu had parameters and no Standard menu with parameters remains,
 * the paste is cancelled with an error; otherwise a warning names each dropped menu. Standard
 * menus that survive are then renumbered, and renamed if their name is still a default, from the
 * target device; the paste is cancelled if the device offers no Standard menu numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;

using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;
using FenveZa.Elrevia.Plugins.CustomMenus.Properties;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.ElreviaTypes;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;

using static FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper;

namespace FenveZa.Elrevia.Plugins.CustomMenus.SystemEventHandlers
{
    [SystemInterface("FenveZa.Elrevia.Plugins.CustomMenus.SystemEventHandlers.ObjectManagerMonitor")]
    [TypeGuid("{366A45C5-0DF3-456E-A7D1-936B1A963BD9}")]
    internal class ObjectManagerMonitor : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Looked up from SystemInstances on every access rather than cached.
        /// </summary>
        private static IObjectManager ObjMgr
        {
            get
            {
                return _3S.ElreVia.Core.SystemInstances.ObjectMgr;
            }
        }

        #region ISystemInstanceRequiresInitialization Memebers

        // called after SystemInstances initialization
        public void OnAllSystemInstancesAvailable()
        {
            // Each call adds another subscription to ObjectAdding.
            ObjMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectMgrObjectAdding);
        }

        #endregion

        #region Event Handlers

        private void OnObjectMgrObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            // Only the extended event args carry a pasted object. Other additions, and any
            // addition while no primary project is open, pass through unchecked.
            ObjectAddingEventArgs3 e3 = e as ObjectAddingEventArgs3;
            var cancel = false;

            if (_3S.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject == null)
                return;

            if (e3 != null && e3.PastedObject != null)
            {
                ICustomMenuCollections coll = e3.PastedObject.Object as ICustomMenuCollections;
                if (coll != null)
                {
                    // The destination's parent is read from the pasted object's ParentSVNodeGuid.
                    // If it cannot be read, the paste goes ahead with no checks.
                    IMetaObject deviceMetaObject = _3S.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(e3.ProjectHandle, e3.PastedObject.ParentSVNodeGuid);
                    if (deviceMetaObject != null)
                    {
                        IDeviceObject device = deviceMetaObject.Object.FindObjectAbove<IDeviceObject>();

                        //Check to see if there is already a menu collection in the target location
                        if (deviceMetaObject.FindObjectIdBelow<ICustomMenuCollections>() != Guid.Empty)
                        {
                            // Cancelling records the exception on the event args, and the method
                            // returns before any menu is changed.
                            e3.Cancel(new Exception(Resources.CustomMenuExists));
                            LogBuildMessage(Resources.CustomMenuExists, Severity.Error);
                            return;
                        }

                        // Without a device above the target, neither the drive check nor the
                        // renumbering runs.
                        if (device != null)
                        {
                            CTProgramImageType progImageType = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(device);
                            List<int> conflictingMciMenus = new List<int>();

                            if (progImageType == CTProgramImageType.Drive)
                            {
                                bool hasStandardMenu = false;
                                foreach (ICustomMenuCollection subColl in coll.MenuCollectionsList)
                                {
                                    // Iterates a copy of MenusList because Extended menus are
                                    // removed from the real list inside the loop. Every Extended
                                    // menu is removed from a drive paste, but only those with
                                    // parameters are reported.
                                    foreach (ICustomMenu menu in new List<ICustomMenu>(subColl.MenusList))//there should only ever be one child entry
                                    {
                                        if (menu.MenuType == CustomMenuType.Extended)
                                        {
                                            if (menu.ParametersList.Count > 0)
                                            {
                                                conflictingMciMenus.Add(menu.MenuNumber);
                                            }
                                            subColl.MenusList.Remove(menu);
                                        }
                                        else if (menu.MenuType == CustomMenuType.Standard && menu.ParametersList.Count > 0)
                                        {
                                            hasStandardMenu = true;
                                        }
                                    }
                                }

                                // Example: a pasted collection with Extended menu 3 holding two
                                // parameters and a Standard menu with none is cancelled with an
                                // error. If that Standard menu had parameters, the paste continues
                                // without menu 3 and a warning names it.
                                if (conflictingMciMenus.Count > 0)
                                {
                                    if (!hasStandardMenu)
                                    {
                                        LogBuildMessage(Resources.CopyFromMciToDriveBlock, Severity.Error);
                                        e3.Cancel(new Exception(Resources.CopyFromMciToDriveBlock));
                                        cancel = true;
                                    }
                                    else
                                    {
                                        foreach (var menuNumber in conflictingMciMenus)
                                        {
                                            LogBuildMessage(
                                                string.Format(
                                                CultureInfo.CurrentCulture,
                                                Resources.CopyMenuFromMciToDriveBlock,
                                                menuNumber),
                                                Severity.Warning);
                                        }
                                    }
                                }
                            }

                            // A cancelled paste skips renumbering but still returns normally.
                            if (!cancel)
                            {
                                // Which menu types are supported is read from the device
                                // description at the event's ProjectHandle and ParentObjectGuid.
                                var ddfHelper = new DdfHelper(e.ProjectHandle, e.ParentObjectGuid);
                                foreach (ICustomMenuCollection subColl in coll.MenuCollectionsList)
                                {
                                    foreach (ICustomMenu menu in subColl.MenusList)//there should only ever be one child entry
                                    {
                                        if (menu.MenuType == CustomMenuType.Standard)
                                        {
                                            //if the drive isn't MCI we shouldn't be able to add a standard type menu
                                            if (ddfHelper.AvailableMenuNumbers.Where(a => a.Type == CustomMenuType.Standard).ToList().Any() == false)
                                            {
                                                // Cancels at the first Standard menu the target
                                                // cannot take, without logging a message, and leaves
                                                // later menus unprocessed.
                                                e3.Cancel(new Exception("The target device does not support the menu type"));
                                                return;
                                            }
                                            if (menu.MenuName.IsDefaultMenuName())
                                            {
                                                menu.MenuName = SlotHelper.GetDriveCustomMenuDefaultName(device);
                                            }
                                            // Every Standard menu takes the device's menu number,
                                            // while its name is replaced only when it is still a
                                            // default name.
                                            menu.MenuNumber =
                                                SlotHelper.GetDriveCustomMenuNumber(device);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
        internal static void LogBuildMessage(string text, Severity severity, bool includeTime = true)
        {
            // Each message is created through the component factory at the newest available
            // version. Unless includeTime is false, the text is prefixed with the local short
            // time, and the message is stored under the compiler message category.
            var message = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            message.Text = includeTime ? string.Format("{0} : {1}", DateTime.Now.ToShortTimeString(), text) : text;
            message.Severity = severity;
            _3S.ElreVia.Core.SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), message);
        }
    }
}
