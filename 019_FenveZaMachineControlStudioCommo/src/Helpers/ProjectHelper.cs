using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;

using FenveZa.MachineControlStudio.Common.ExtensionMethods;
using FenveZa.MachineControlStudio.Common.Properties;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
    /// <summary>
    /// Helper class to perform common functions within ElreVia projects
    /// </summary>
    public static class ProjectHelper
    {
        #region PrivateFields
        /// <summary>
        /// In .NET, \W matches any character that is not a word character. Word characters are
        /// Unicode letters, decimal digits and connector punctuation such as '_', so accented
        /// letters count as valid, while spaces, '-' and '.' are matched.
        /// </summary>
        private const string InvalidObjectNameCharactersRegex = "\\W";

        /// <summary>
        /// Cached result of the last real up-to-date check, shared by all application IDs. It
        /// starts as true, so a query made before any check has run, while an editor view is
        /// active, reports "up to date". Every later query returns whichever application was
        /// checked last, not necessarily the one asked about.
        /// </summary>
        private static bool _lastIsUptoDateValue = true;
        #endregion

        #region PublicProperties
        /// <summary>
        /// Gets a value indicating whether the primary ElreVia project is active.
        /// </summary>
        /// <value>true if there's an active project, otherwise false.</value>
        public static bool IsPrimaryProjectValid => SystemInstances.Engine?.Projects?.PrimaryProject != null;
        #endregion PublicProperties

        #region PublicMethods
        /// <summary>
        /// Determine if a given connector is linked to a specific type of device,
        /// for example, check if it's a coupler or drive connector.
        /// </summary>
        /// <param name="connector">Connector object.</param>
        /// <param name="interfaceName">Interface name constant.</param>
        /// <returns>True if the connector has the specified interface.</returns>
        public static bool CheckConnectorForInterface(this IConnector connector, string interfaceName)
        {
            // A null connector or an empty interface name never matches.
            if (connector == null || string.IsNullOrEmpty(interfaceName))
            {
                return false;
            }

            // The primary interface is compared case-sensitively and checked first, so no cast is
            // needed in the common case.
            if (connector.Interface == interfaceName)
            {
                return true;
            }

            // Additional interfaces exist only on IConnector7. Older connectors that fail the
            // primary test return false.
            var connector7 = connector as IConnector7;
            // Each additional interface is compared through its ToString text.
            return connector7?.AdditionalInterfaces.ToArray().Any(c => c.ToString() == interfaceName) ?? false;
        }

        /// <summary>
        /// Uses default editor view to edit meta object with the specified GUID.
        /// </summary>
        /// <param name="objectGuid">GUID of meta object, which will be edited.</param>
        public static void EditObject(Guid objectGuid)
        {
            // An empty or unknown GUID opens nothing and raises no error.
            if (objectGuid == Guid.Empty)
            {
                return;
            }

            // Only objects of the primary project can be opened through the GUID overload.
            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid))
            {
                return;
            }

            EditObject(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid));
        }

        /// <summary>
        /// Uses default editor view to edit given meta object.
        /// </summary>
        /// <param name="metaObject">Meta object to edit.</param>
        public static void EditObject(IMetaObject metaObject)
        {
            if (metaObject == null)
            {
                return;
            }

            // Goes through the GUID overload, so the object is checked for existence again and
            // reloaded as a stub.
            EditObject(metaObject.ObjectGuid);
        }

        /// <summary>
        /// Uses default editor view to edit given meta object stub.
        /// </summary>
        /// <param name="metaObjectSub">Meta object stub to edit.</param>
        public static void EditObject(IMetaObjectStub metaObjectSub)
        {
            if (metaObjectSub == null)
            {
                return;
            }

            // The factory may be Guid.Empty when no editor is registered; it is passed on
            // unchanged.
            var factoryGuid = GetDefaultEditorViewFactory(metaObjectSub);
            SystemInstances.Engine.Frame.OpenEditorView(metaObjectSub, factoryGuid, null);
        }

        /// <summary>
        /// Uses default editor view to edit given object.
        /// </summary>
        /// <param name="obj">Object to edit.</param>
        public static void EditObject(IObject obj)
        {
            if (obj == null)
            {
                return;
            }

            EditObject(obj.MetaObject);
        }

        /// <summary>
        /// Get the deviceObject for the active device of the primary project
        /// </summary>
        /// <returns>Null if project or Device not found</returns>
        public static IDeviceObject GetActiveDevice()
        {
            // Returns null when there is no project, no active application, or the active
            // application is not an application object.
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return null;
            }

            if (project.ActiveApplication == Guid.Empty)
            {
                return null;
            }

            if (SystemInstances.ObjectMgr.GetObjectToRead(project.Handle, project.ActiveApplication).Object is IApplicationObject appObj)
            {
                // The device is the nearest device ancestor of the active application, not
                // necessarily the top-level one.
                return FindObjectAbove<IDeviceObject>(appObj);
            }

            return null;
        }

        /// <summary>
        /// Determine whether any of the applications in the project is logged in.
        /// </summary>
        /// <returns>True if at least one application is logged in.</returns>
        public static bool IsAnyApplicationLoggedIn()
        {
            var onlineManager = SystemInstances.OnlineMgr;

            // Every online application in the project is checked, not only the active one; the
            // first one logged in ends the search.
            var metaObjects = FindAllMetaObjects<IOnlineApplicationObject>();
            foreach (var mos in metaObjects)
            {
                // The online manager may have no entry for an application that was never online,
                // hence the null check.
                var onlineApplication = onlineManager.GetApplication(mos.ObjectGuid);
                if (onlineApplication is not null && onlineApplication.IsLoggedIn)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Get all compiled ElreVia applications belonging to a particular device.
        /// </summary>
        /// <param name="stDevice">The name of the device</param>
        /// <returns>An array of application names</returns>
        public static string[] GetAllApplications(string stDevice)
        {
            // Stays empty when no primary project is open or the handle is negative, giving an
            // empty array rather than null.
            var ht = new System.Collections.Hashtable();

            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                if (handle >= 0)
                {
                    // search all objects
                    foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(handle))
                    {
                        IMetaObjectStub mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                        string name = mos.Name;

                        // only applications
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        {
                            // Hidden applications are skipped before the parent walk.
                            if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                            {
                                continue;
                            }

                            // Walks up from the application to its nearest visible device. Hidden
                            // devices are passed over, and the walk continues above them.
                            while (mos.ParentObjectGuid != Guid.Empty)
                            {
                                mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, mos.ParentObjectGuid);
                                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                                {
                                    // ElreVia-device names are not case sensitive
                                    if (string.Compare(mos.Name, stDevice, StringComparison.OrdinalIgnoreCase) != 0)
                                    {
                                        // Only the nearest visible device decides. An application
                                        // under another device is dropped even if a device higher
                                        // up has the requested name.
                                        break; // other device
                                    }

                                    // Keyed by application GUID, so each application appears once.
                                    // Two applications with the same name still give two entries.
                                    // Applications with no visible device above them are never
                                    // added.
                                    ht[objectGuid] = name;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Hashtable order is unspecified, so callers must not rely on the order of the
            // returned names.
            var returnValue = new string[ht.Count];
            ht.Values.CopyTo(returnValue, 0);

            return returnValue;
        }

        /// <summary>
        /// Returns all devices of the primary project which hold an application
        /// </summary>
        /// <returns>List of device names</returns>
        public static string[] GetAllDevices()
        {
            var ht = new System.Collections.Hashtable();
            if (SystemInstances.Engine.Projects.PrimaryProject != null)
            {
                int handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                if (handle >= 0)
                {
                    // Search all objects.
                    foreach (Guid objectGuid in SystemInstances.ObjectMgr.GetAllObjects(handle))
                    {
                        var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);

                        // Only applications.
                        if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
                        {
                            // Ignore hidden objects.
                            if (typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                            {
                                continue;
                            }

                            // go up in tree and find parent device
                            IMetaObjectStub metaObjectDevice = null;
                            // The nearest visible device above the application is the one
                            // registered. Devices without any visible application never appear.
                            while (mos.ParentObjectGuid != Guid.Empty)
                            {
                                // Next parent.
                                mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, mos.ParentObjectGuid);

                                // Check for device.
                                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
                                {
                                    metaObjectDevice = mos;
                                    break;
                                }
                            }

                            if (metaObjectDevice is not null)
                            {
                                // Register the device.
                                ht[metaObjectDevice.ObjectGuid] = metaObjectDevice.Name;
                            }
                        }
                    }
                }
            }

            // Order follows the Hashtable and is unspecified.
            var returnValue = new string[ht.Count];
            ht.Values.CopyTo(returnValue, 0);

            return returnValue;
        }

        /// <summary>
        /// Get the name of the online application given its GUID address.
        /// </summary>
        /// <param name="onlineApplicationId">GUID of the application meta object, in the primary project.</param>
        /// <returns>string</returns>
        public static string GetApplicationName(Guid onlineApplicationId)
        {
            // The application GUID must exist in the primary project, which must be open. If the
            // object is not an online application, the result is null.
            return GetApplicationName(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, onlineApplicationId).Object as IOnlineApplicationObject);
        }

        /// <summary>
        /// Get the name of the online application given the online application object itself.
        /// </summary>
        /// <param name="onlineApplicationObject">An object that implements IOnlineApplicationObject.</param>
        /// <returns>The name of the application, without any prefix device or plc program</returns>
        public static string GetApplicationName(IOnlineApplicationObject onlineApplicationObject)
        {
            if (onlineApplicationObject == null)
            {
                return null;
            }

            // ApplicationName from the newer interface is preferred over the object name, which
            // may carry a device or program prefix.
            if (onlineApplicationObject is IOnlineApplicationObject2)
            {
                return ((IOnlineApplicationObject2)onlineApplicationObject).ApplicationName;
            }

            return onlineApplicationObject.Name;
        }

        /// <summary>
        /// Returns the device-prefixed application name given its guid
        /// </summary>
        /// <param name="objectGuid">The guid of the running application</param>
        /// <returns>The device-prefixed name of the application</returns>
        public static string GetDevicePrefixedApplicationName(this Guid objectGuid)
        {
            var applicationName = new StringBuilder();

            // Needs an open primary project; Handle is read without a null check.
            int ph = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            // Walks from the given object up to the root, prepending the name of every application
            // or device. Folders and other objects are left out. Example: device "PLC" holding
            // "App", which holds "Sub", gives "Sub", then "App.Sub", then "PLC.App.Sub".
            while (objectGuid != Guid.Empty)
            {
                var metaObject = SystemInstances.ObjectMgr.GetMetaObjectStub(ph, objectGuid);

                if (typeof(IApplicationObject).IsAssignableFrom(metaObject.ObjectType) ||
                    typeof(IDeviceObject).IsAssignableFrom(metaObject.ObjectType))
                {
                    // The first name found has no trailing dot, so the result never ends with ".".
                    if (applicationName.Length == 0)
                    {
                        applicationName.Insert(0, metaObject.Name);
                    }
                    else
                    {
                        applicationName.Insert(0, metaObject.Name + ".");
                    }
                }

                objectGuid = metaObject.ParentObjectGuid;
            }

            // Empty if neither the object nor any ancestor is an application or device, or if the
            // GUID is empty.
            return applicationName.ToString();
        }

        /// <summary>
        /// Returns the default editor view factory GUID for the specified object.
        /// </summary>
        /// <param name="objectGuid">GUID of object, which default editor view factory GUID will be gotten.</param>
        /// <returns>Default editor view factory GUID.</returns>
        public static Guid GetDefaultEditorViewFactory(Guid objectGuid)
        {
            if (objectGuid == Guid.Empty)
            {
                return Guid.Empty;
            }

            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid))
            {
                return Guid.Empty;
            }

            return GetDefaultEditorViewFactory(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid));
        }

        /// <summary>
        /// Returns the default editor view factory GUID for the specified meta object.
        /// </summary>
        /// <param name="metaObject">Meta object, which default editor view factory GUID will be gotten.</param>
        /// <returns>Default editor view factory GUID.</returns>
        public static Guid GetDefaultEditorViewFactory(IMetaObject metaObject)
        {
            if (metaObject == null)
            {
                return Guid.Empty;
            }

            return GetDefaultEditorViewFactory(metaObject.ObjectGuid);
        }

        /// <summary>
        /// Returns the default editor view factory GUID for the specified meta object stub.
        /// </summary>
        /// <param name="metaObjectSub">Meta object stub, which default editor view factory GUID will be gotten.</param>
        /// <returns>Default editor view factory GUID.</returns>
        public static Guid GetDefaultEditorViewFactory(IMetaObjectStub metaObjectSub)
        {
            if (metaObjectSub == null)
            {
                return Guid.Empty;
            }

            var objectType = metaObjectSub.ObjectType;
            // Embedded object types are passed as well, because they can change which editor is
            // the default.
            var subObjects = metaObjectSub.EmbeddedObjectTypes;
            return SystemInstances.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectType, subObjects);
        }

        /// <summary>
        /// Returns the default editor view factory GUID for the specified object.
        /// </summary>
        /// <param name="obj">Object, which default editor view factory GUID will be gotten.</param>
        /// <returns>Default editor view factory GUID.</returns>
        public static Guid GetDefaultEditorViewFactory(IObject obj)
        {
            if (obj == null)
            {
                return Guid.Empty;
            }

            return GetDefaultEditorViewFactory(obj.MetaObject);
        }

        /// <summary>
        /// Gets the target settings for a given device object id
        /// </summary>
        /// <param name="deviceId">the id of the device object</param>
        /// <returns>target settings for a given device object id</returns>
        public static ITargetSettings GetTargetSettings(Guid deviceId)
        {
            // A GUID whose object is not a device gives null target settings rather than an error.
            return GetTargetSettings(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, deviceId).Object as IDeviceObject);
        }

        /// <summary>
        /// Gets the target settings for a given device object
        /// </summary>
        /// <param name="deviceObject">device object reference</param>
        /// <returns>target settings for a given device object</returns>
        public static ITargetSettings GetTargetSettings(IDeviceObject deviceObject)
        {
            // Get factory options objects for the selected device
            if (deviceObject != null)
            {
                // Target settings are looked up by the device's identification, not by its object
                // GUID.
                return SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification);
            }

            return null;
        }

        /// <summary>
        /// Finds all meta objects of specified type in current project.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <returns>List of meta object stubs of objects of specified type.</returns>
        public static IEnumerable<IMetaObjectStub> FindAllMetaObjects<T>()
        {
            var ret = new List<IMetaObjectStub>();
            // With no primary project, an empty list is returned rather than null.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return ret;
            }

            var handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(handle))
            {
                var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                // Stubs that cannot be read are skipped silently.
                if (mos is null)
                {
                    continue;
                }

                // Is this object of type T
                if (IsObjectOfType<T>(mos))
                {
                    ret.Add(mos);
                }
            }

            // return the data
            return ret;
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(Guid startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObject startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObjectStub startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IObject startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(Guid startObject, int maxDepth)
        {
            return FindAllObjectIdsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObject startObject, int maxDepth)
        {
            return FindAllObjectIdsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObjectStub startObject, int maxDepth)
        {
            return FindAllObjectIdsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IObject startObject, int maxDepth)
        {
            return FindAllObjectIdsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(Guid startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObject startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IObject startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(Guid startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObject startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IObject startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectIdsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(Guid startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            // The GUID-based overloads return null, not an empty list, for an empty or unknown
            // GUID. Callers must check for null before enumerating.
            if (startObject == Guid.Empty)
            {
                return null;
            }

            // Existence is checked only in the primary project. The primary project must be open,
            // because Handle is read without a null check.
            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject))
            {
                return null;
            }

            return FindAllObjectIdsBelow<T>(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject), subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObject startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            var listRet = new List<Guid>();
            // A maxDepth of 1 lists only direct children, 2 adds grandchildren, and -1 is
            // unlimited. Zero, or any negative value other than -1, returns an empty list.
            if (maxDepth == -1 || maxDepth > 0)
            {
                var handle = startObject.ProjectHandle;

                // Iterate through sub objects.
                foreach (var objectGuid in startObject.SubObjectGuids)
                {
                    // Each child is fully loaded for reading, not just its stub, because the type
                    // test and further recursion need the meta object.
                    var mo = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid);

                    // Process only required objects.
                    if (IsObjectOfType<T>(mo))
                    {
                        // Results are in depth-first order: a child comes before everything found
                        // beneath it.
                        listRet.Add(objectGuid);
                    }

                    // Descent is decided separately from matching. A child is collected whenever
                    // it is of type T, even if the filter stops the search from going below it.
                    if (maxDepth == -1 || maxDepth > 1)
                    {
                        // With no filter, every child is descended into. With exclude false, only
                        // children of the filter type are entered; with exclude true, children of
                        // that type are skipped.
                        if (subObjectFilter == null ||

                            (!exclude && IsObjectOfType(mo, subObjectFilter)) ||
                            (exclude && !IsObjectOfType(mo, subObjectFilter)))
                        {
                            // Sub objects.
                            if (HasSubObjects(mo))
                            {
                                // Depth decreases by one per level, while -1 stays -1. This calls
                                // the IMetaObject overload, which never returns null for a
                                // non-null object, so AddRange always gets a list.
                                listRet.AddRange(FindAllObjectIdsBelow<T>(mo, subObjectFilter, exclude, maxDepth == -1 ? -1 : maxDepth - 1));
                            }
                        }
                    }
                }
            }

            // Return the list.
            return listRet;
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            // Goes back through the GUID overload, so the stub is reloaded as a full meta object
            // from the primary project.
            return FindAllObjectIdsBelow<T>(startObject.ObjectGuid, subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum number of levels deep below the specified object, that should be searched.</param>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIdsBelow<T>(IObject startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            return FindAllObjectIdsBelow<T>(startObject.MetaObject, subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type in current project.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjects<T>()
        {
            var ret = new List<T>();
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return ret;
            }

            var handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(handle))
            {
                var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                if (mos is null)
                {
                    continue;
                }

                // is this object of type T
                if (IsObjectOfType<T>(mos))
                {
                    // Only objects whose stub type matches are loaded in full; the cast follows
                    // that check.
                    ret.Add((T)SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid).Object);
                }
            }

            // Return the data.
            return ret;
        }

        /// <summary>
        /// Finds all objects of specified type in current project.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <returns>List of GUIDs of objects of specified type.</returns>
        public static IEnumerable<Guid> FindAllObjectIds<T>()
        {
            var ret = new List<Guid>();
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return ret;
            }

            var handle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(handle))
            {
                var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(handle, objectGuid);
                if (mos is null)
                {
                    continue;
                }

                // is this object of type T
                if (IsObjectOfType<T>(mos))
                {
                    ret.Add(objectGuid);
                }
            }

            // Return the data.
            return ret;
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(this Guid startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObject startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObjectStub startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(this IObject startObject)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, null, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(Guid startObject, int maxDepth)
        {
            return FindAllObjectsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObject startObject, int maxDepth)
        {
            return FindAllObjectsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObjectStub startObject, int maxDepth)
        {
            return FindAllObjectsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="maxDepth">The maximum number of levels deep below the specified object, that should be searched.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IObject startObject, int maxDepth)
        {
            return FindAllObjectsBelow<T>(startObject, null, false, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(Guid startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObject startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further. Can be null</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IObject startObject, Type subObjectFilter)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, false, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(Guid startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObject startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IObject startObject, Type subObjectFilter, bool exclude)
        {
            // -1 = all, where everything is located
            return FindAllObjectsBelow<T>(startObject, subObjectFilter, exclude, -1);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(Guid startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            // Returns null rather than an empty list for an empty or unknown start GUID.
            if (startObject == Guid.Empty)
            {
                return null;
            }

            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject))
            {
                return null;
            }

            return FindAllObjectsBelow<T>(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject), subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObject startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            var listRet = new List<T>();
            // Same depth rules as the GUID-collecting variant: 1 gives direct children, -1 is
            // unlimited, and 0 or other negatives give an empty list.
            if (maxDepth == -1 || maxDepth > 0)
            {
                var handle = startObject.ProjectHandle;

                // Iterate through sub objects.
                foreach (var objectGuid in startObject.SubObjectGuids)
                {
                    var mo = SystemInstances.ObjectMgr.GetObjectToRead(handle, objectGuid);

                    // Process only required objects.
                    if (IsObjectOfType<T>(mo))
                    {
                        // The cast follows the type test on the loaded object, so only instances
                        // of T are added.
                        listRet.Add((T)mo.Object);
                    }

                    // The filter only controls which children are searched further; matching
                    // children are collected regardless.
                    if (maxDepth == -1 || maxDepth > 1)
                    {
                        if (subObjectFilter == null ||

                            (!exclude && IsObjectOfType(mo, subObjectFilter)) ||
                            (exclude && !IsObjectOfType(mo, subObjectFilter)))
                        {
                            // Sub objects.
                            if (HasSubObjects(mo))
                            {
                                // Recurses through the IMetaObject overload, which returns a list
                                // for any non-null object, and passes depth minus one unless it is
                                // unlimited.
                                listRet.AddRange(FindAllObjectsBelow<T>(mo, subObjectFilter, exclude, maxDepth == -1 ? -1 : maxDepth - 1));
                            }
                        }
                    }
                }
            }

            // Return the list.
            return listRet;
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IMetaObjectStub startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            return FindAllObjectsBelow<T>(startObject.ObjectGuid, subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds all objects of specified type, which are located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of objects to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <param name="subObjectFilter">Type of objects whose sub objects are searched further (or skipped, if exclude is set). Can be null</param>
        /// <param name="exclude">True if the filter specifies which objects must be excluded from search, false if they must be included.</param>
        /// <param name="maxDepth">The maximum should be applied for each subtree being searched. -1 for all, 1 for current level.</param>
        /// <returns>List of objects of specified type.</returns>
        public static IEnumerable<T> FindAllObjectsBelow<T>(IObject startObject, Type subObjectFilter, bool exclude, int maxDepth)
        {
            if (startObject == null)
            {
                return null;
            }

            return FindAllObjectsBelow<T>(startObject.MetaObject, subObjectFilter, exclude, maxDepth);
        }

        /// <summary>
        /// Finds one object of specified type in current project.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <returns>Meta object of the first object of specified type.</returns>
        public static IMetaObject FindObject<T>()
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
            {
                return null;
            }

            // Search all objects.
            foreach (var objectGuid in SystemInstances.ObjectMgr.GetAllObjects(SystemInstances.Engine.Projects.PrimaryProject.Handle))
            {
                // Is object of specified type?
                if (IsObjectOfType(objectGuid, typeof(T)))
                {
                    return SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid);
                }
            }

            return null;
        }

        /// <summary>
        /// Finds an object of specified type by its object guid.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="objectGuid">GUID of the object.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObject<T>(this Guid objectGuid)
        {
            // Loads every object of type T in the project and then picks the one with the given
            // GUID. Only instances that also implement IObject can match; otherwise default is
            // returned.
            var metaObject = FindAllObjects<T>().FirstOrDefault(o => o is IObject eObject && eObject.MetaObject.ObjectGuid == objectGuid);

            if (metaObject != null)
            {
                return metaObject;
            }

            return default;
        }

        /// <summary>
        /// Finds one object of specified type, which is located at the top of hierarchy (above) specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectAbove<T>(this Guid startObject)
        {
            if (startObject == Guid.Empty)
            {
                return default;
            }

            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject))
            {
                return default;
            }

            // Resolves in the primary project, which must be open.
            return FindObjectAbove<T>(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject));
        }

        /// <summary>
        /// Finds one object of specified type, which is located at the top of hierarchy (above) specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectAbove<T>(this IMetaObject startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            IMetaObject metaObject = null;
            var handle = startObject.ProjectHandle;

            // The start object itself is never tested; the search begins at its parent and returns
            // the nearest matching ancestor.
            var parentId = startObject.ParentObjectGuid;
            while (parentId != Guid.Empty)
            {
                try
                {
                    metaObject = SystemInstances.ObjectMgr.GetObjectToRead(handle, parentId);
                }
                catch (InvalidObjectGuidException)
                {
                    metaObject = null;
                }

                if (metaObject == null)
                {
                    return default(T);
                }

                if (metaObject.Object is T)
                {
                    return (T)metaObject.Object;
                }

                // Climbs one level per iteration; reaching a root, with an empty parent GUID, ends
                // the loop with default.
                parentId = metaObject.ParentObjectGuid;
            }

            return default;
        }

        /// <summary>
        /// Finds one object of specified type, which is located at the top of hierarchy (above) specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectAbove<T>(this IMetaObjectStub startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            // Goes through the GUID overload, so a stub from a project other than the primary one
            // yields default.
            return FindObjectAbove<T>(startObject.ObjectGuid);
        }

        /// <summary>
        /// Finds one object of specified type, which is located at the top of hierarchy (above) specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectAbove<T>(this IObject startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            return FindObjectAbove<T>(startObject.MetaObject);
        }

        /// <summary>
        /// Finds one object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectBelow<T>(this Guid startObject)
        {
            if (startObject == Guid.Empty)
            {
                return default;
            }

            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject))
            {
                return default;
            }

            return FindObjectBelow<T>(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject));
        }

        /// <summary>
        /// Finds one object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectBelow<T>(IMetaObject startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            // Sub-objects are read from the start object's own project, not necessarily the
            // primary one.
            var ph = startObject.ProjectHandle;

            // special handling for applications on the vendor's own devices:
            // search application with device reference that matches starting device
            if (typeof(T).IsAssignableFrom(typeof(IApplicationObject))
                && startObject.Object is IDeviceObject dev && DeviceIsVendorDevice(dev))
            {
                // Searches all depths below the device, so a matching application under an
                // intermediate node is still found.
                var appGuids = FindAllObjectIdsBelow<IApplicationObject>(startObject);
                if (appGuids != null && appGuids.Count() >= 1)
                {
                    foreach (var appGuid in appGuids)
                    {
                        var appObject = SystemInstances.ObjectMgr.GetObjectToRead(ph, appGuid);
                        // Applications whose DeviceGuid names another device are skipped. If none
                        // point to the start device, the standard search below returns the first
                        // application found in tree order.
                        if ((appObject.Object as IApplicationObject)?.DeviceGuid == startObject.ObjectGuid)
                        {
                            return (T)appObject.Object;
                        }
                    }
                }
            }

            // standard search
            // Iterate through sub objects
            foreach (var guid in startObject.SubObjectGuids)
            {
                // Get new object
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(ph, guid);

                // Process only required ones
                if (IsObjectOfType<T>(obj))
                {
                    return (T)obj.Object;
                }

                // Search further below this object
                var ret = FindObjectBelow<T>(obj);
                // A result equal to default(T) counts as "not found". For a value-type T, a real
                // match whose value is the default is skipped.
                if (!Equals(ret, default(T)))
                {
                    return ret;
                }
            }

            // object not found
            return default;
        }

        /// <summary>
        /// Finds one object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectBelow<T>(this IMetaObjectStub startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            return FindObjectBelow<T>(startObject.ObjectGuid);
        }

        /// <summary>
        /// Finds one object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>Object of specified type.</returns>
        public static T FindObjectBelow<T>(this IObject startObject)
        {
            if (startObject == null)
            {
                return default;
            }

            return FindObjectBelow<T>(startObject.MetaObject);
        }

        /// <summary>
        /// Finds the GUID of an object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">GUID of object, where search must be started.</param>
        /// <returns>GUID of the object of specified type.</returns>
        public static Guid FindObjectIdBelow<T>(this Guid startObject)
        {
            // Also returns empty when no primary project is open, before its handle is read below.
            if (startObject == Guid.Empty || APEnvironment.PrimaryProject == null)
            {
                return Guid.Empty;
            }

            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject))
            {
                return Guid.Empty;
            }

            return FindObjectIdBelow<T>(SystemInstances.ObjectMgr.GetObjectToRead(SystemInstances.Engine.Projects.PrimaryProject.Handle, startObject));
        }

        /// <summary>
        /// Finds the GUID of an object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>GUID of the object of specified type.</returns>
        public static Guid FindObjectIdBelow<T>(this IMetaObject startObject)
        {
            if (startObject == null)
            {
                return Guid.Empty;
            }

            var ph = startObject.ProjectHandle;

            // Iterate through sub objects
            foreach (var guid in startObject.SubObjectGuids)
            {
                // Get new object
                var obj = SystemInstances.ObjectMgr.GetObjectToRead(ph, guid);

                // Process only required ones
                if (IsObjectOfType<T>(obj))
                {
                    // Depth-first, like FindObjectBelow; the first match in sub-object order wins.
                    return obj.ObjectGuid;
                }

                // Search further below this object
                var ret = FindObjectIdBelow<T>(obj);
                // An empty GUID from a subtree means nothing matched there, so the search moves on
                // to the next sibling.
                if (ret != Guid.Empty)
                {
                    return ret;
                }
            }

            // Object not found.
            return Guid.Empty;
        }

        /// <summary>
        /// Finds the GUID of an object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">MetaObjectStub, where search must be started.</param>
        /// <returns>GUID of the object of specified type.</returns>
        public static Guid FindObjectIdBelow<T>(IMetaObjectStub startObject)
        {
            if (startObject == null)
            {
                return Guid.Empty;
            }

            return FindObjectIdBelow<T>(startObject.ObjectGuid);
        }

        /// <summary>
        /// Finds the GUID of an object of specified type, which is located below specified object.
        /// </summary>
        /// <typeparam name="T">Type of object to search.</typeparam>
        /// <param name="startObject">Object, where search must be started.</param>
        /// <returns>GUID of the object of specified type.</returns>
        public static Guid FindObjectIdBelow<T>(this IObject startObject)
        {
            if (startObject == null)
            {
                return Guid.Empty;
            }

            return FindObjectIdBelow<T>(startObject.MetaObject);
        }

        /// <summary>
        /// Get the compiler system icon for the given identifier
        /// </summary>
        /// <param name="identifierInfo">An identifier info object</param>
        /// <returns>An icon, or null if it wasn't possible to get one</returns>
        public static Bitmap GetIcon(IIdentifierInfo identifierInfo)
        {
            if (identifierInfo == null)
            {
                // Unlike the other icon overloads, a null argument here throws instead of
                // returning null.
                throw new ArgumentNullException(nameof(identifierInfo));
            }

            // Variable info is checked before signature info, so an identifier carrying both flags
            // gets the variable icon.
            if ((identifierInfo.Flags & UniversalIdentifierInfoFlags.Variable) != 0)
            {
                return GetIcon(identifierInfo.Variable);
            }

            if ((identifierInfo.Flags & UniversalIdentifierInfoFlags.Signature) != 0)
            {
                return GetIcon(identifierInfo.Signature);
            }

            return null;
        }

        /// <summary>
        /// Gets the icon associated with a given signature
        /// </summary>
        /// <param name="signature">A signature</param>
        /// <returns>An icon, or null if it isn't possible to get one</returns>
        public static Bitmap GetIcon(ISignature signature)
        {
            if (signature == null)
            {
                return null;
            }

            // Only the precompile context is used here. It tells whether the signature comes from
            // a library and, if so, which one.
            SystemInstances.LanguageModelMgr.FindSignature(signature.ObjectGuid, out IPreCompileContext context);

            if (context == null)
            {
                return null;
            }

            var projectHandle = -1;

            // search in library projects
            if (string.IsNullOrEmpty(context.LibraryPath))
            {
                projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            }
            else
            {
                // no handle in library manager, so search projects
                foreach (var project in SystemInstances.Engine.Projects.Projects.Where(project => string.Compare(project.Id, context.LibraryPath, StringComparison.OrdinalIgnoreCase) == 0))
                {
                    projectHandle = project.Handle;
                    break;
                }
            }

            try
            {
                if (SystemInstances.ObjectMgr.ExistsObject(projectHandle, signature.ObjectGuid))
                {
                    var ms = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, signature.ObjectGuid);
                    // Asks for one icon variant first and falls back to the other if the frame
                    // returns none.
                    var icon = SystemInstances.Engine.Frame.GetIconForObject(ms, false) ?? SystemInstances.Engine.Frame.GetIconForObject(ms, true);

                    // If both variants are null, this throws; the catch below turns that, like any
                    // other failure here, into a null result.
                    return icon.ToBitmap();
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Gets the icon associated with a given variable
        /// </summary>
        /// <param name="variable">A variable</param>
        /// <returns>An icon, or null if there is no variable or it isn't possible to get an icon for it</returns>
        public static Bitmap GetIcon(IVariable variable)
        {
            // No default icon here: a null variable gives null.
            return GetIcon(variable, false);
        }

        /// <summary>
        /// Gets the icon associated with a given variable
        /// </summary>
        /// <param name="variable">A variable</param>
        /// <param name="returnDefault">True to return the 'normal' icon if there is no variable</param>
        /// <returns>An icon, or null if it isn't possible to get one</returns>
        public static Bitmap GetIcon(IVariable variable, bool returnDefault)
        {
            if (variable != null)
            {
                try
                {
                    // The flags are tested in a fixed order and the first one set decides the
                    // icon. For example, a variable flagged both input and global shows the input
                    // icon.
                    if (variable.GetFlag(VarFlag.InputFlag))
                    {
                        return Resources.VarInputSmall;
                    }

                    if (variable.GetFlag(VarFlag.OutputFlag))
                    {
                        return Resources.VarOutputSmall;
                    }

                    if (variable.GetFlag(VarFlag.InOutFlag))
                    {
                        return Resources.VarInOutSmall;
                    }

                    if (variable.GetFlag(VarFlag.StaticFlag))
                    {
                        return Resources.VarStatSmall;
                    }

                    if (variable.GetFlag(VarFlag.TempFlag))
                    {
                        return Resources.VarTempSmall;
                    }

                    if (variable.GetFlag(VarFlag.GlobalFlag))
                    {
                        return Resources.VarGlobalSmall;
                    }

                    // Any variable with none of the listed flags gets the plain variable icon.
                    return Resources.VarSmall;
                }
                catch
                {
                    return null;
                }
            }

            // return the default variable icon?
            if (returnDefault)
            {
                return Resources.VarSmall;
            }

            return null; // no icon
        }

        /// <summary>
        /// The ToString method produces a report of the full ElreVia object type
        /// and ID of the source of the message. This method gets a GUID for any
        /// type that supports IComponent3 and supports the TypeGuidAttribute.
        /// </summary>
        /// <param name="type">Type, of which GUID will be found.</param>
        /// <returns>GUID, which corresponds to the type.</returns>
        public static Guid GetTypeGuid(Type type)
        {
            if (type == null)
            {
                return Guid.Empty;
            }

            // inherit is false, so only an attribute declared on the exact type counts; one on a
            // base class gives Guid.Empty.
            var attrs = type.GetCustomAttributes(typeof(TypeGuidAttribute), false);

            if (attrs.Length > 0)
            {
                // If several are present, the first returned by reflection is used.
                return ((TypeGuidAttribute)attrs[0]).Guid;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// The ToString method produces a report of the full ElreVia object type
        /// and ID of the source of the message. This method gets the GUID
        /// from any type that supports IComponent3 and supports the
        /// TypeGuidAttribute.
        /// </summary>
        /// <param name="obj">Object, of which type will be found.</param>
        /// <returns>GUID, which corresponds to object's type.</returns>
        public static Guid GetTypeGuid(IObject obj)
        {
            if (obj != null)
            {
                // Uses the runtime type of the instance, not the declared interface.
                return GetTypeGuid(obj.GetType());
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Determines whether an object has sub-objects.
        /// </summary>
        /// <param name="objectGuid">GUID of object to check.</param>
        /// <returns>True if there are sub-objects, otherwise returns false.</returns>
        public static bool HasSubObjects(Guid objectGuid)
        {
            // An unknown GUID reports no sub-objects instead of throwing.
            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid))
            {
                return false;
            }

            return HasSubObjects(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid));
        }

        /// <summary>
        /// Determines whether an object has sub-objects.
        /// </summary>
        /// <param name="metaObject">MetaObject to check.</param>
        /// <returns>True if there are sub-objects, otherwise returns false.</returns>
        public static bool HasSubObjects(IMetaObject metaObject)
        {
            // The argument must not be null; it is dereferenced directly.
            return metaObject.SubObjectGuids.Length > 0;
        }

        /// <summary>
        /// Determines whether an object has sub-objects.
        /// </summary>
        /// <param name="metaObjectStub">MetaObjectStub to check.</param>
        /// <returns>True if there are sub-objects, otherwise returns false.</returns>
        public static bool HasSubObjects(IMetaObjectStub metaObjectStub)
        {
            // The argument must not be null; it is dereferenced directly.
            return metaObjectStub.SubObjectGuids.Length > 0;
        }

        /// <summary>
        /// Determines whether an object has sub-objects.
        /// </summary>
        /// <param name="obj">Object to check.</param>
        /// <returns>True if there are sub-objects, otherwise returns false.</returns>
        public static bool HasSubObjects(IObject obj)
        {
            return HasSubObjects(obj.MetaObject);
        }

        /// <summary>
        /// Determine if the active application of the primary project is up to date.
        /// </summary>
        /// <returns>True if the active application is up to date</returns>
        public static bool IsActiveApplicationUpToDate()
        {
            // With no primary project this reports "not up to date" rather than reading a cached
            // value.
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                // The active application GUID may be empty. The check still runs and returns
                // whatever the compile state or cache gives.
                return IsApplicationUpToDate(project.ActiveApplication);
            }

            return false;
        }

        /// <summary>
        /// Determine if the active application of the primary project is logged in.
        /// </summary>
        /// <returns>True if the active application is logged in</returns>
        public static bool IsActiveApplicationLoggedIn()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                return IsApplicationLoggedIn(project.ActiveApplication);
            }

            return false;
        }

        /// <summary>
        /// Determine if the application with the given ID belonging to the primary project is up-to-date.
        /// </summary>
        /// <param name="applicationId">The GUID of the application</param>
        /// <returns>True if the application is up to date, false otherwise</returns>
        public static bool IsApplicationUpToDate(Guid applicationId)
        {
            if (SystemInstances.Engine.Frame != null)
            {
                // The compile state is only re-read when the active view is not an editor. While
                // an editor has focus, the cached value is returned unchanged, so the result can
                // be stale until the user leaves the editor.
                if (!(SystemInstances.Engine.Frame.ActiveView is IEditor))
                {
                    // ICompileContext7 exposes its own up-to-date test. The language model manager
                    // call below is the fallback for contexts that do not implement it, or when no
                    // context exists for the ID.
                    var context = SystemInstances.LanguageModelMgr.GetCompileContext(applicationId) as ICompileContext7;
                    if (context != null)
                    {
                        // The out flag is ignored here; only the boolean result is kept in the
                        // cache.
                        _lastIsUptoDateValue = context.IsUpToDate(out bool dummy);
                    }
                    else
                    {
                        _lastIsUptoDateValue = SystemInstances.LanguageModelMgr.IsUpToDate(applicationId, out bool dummy);
                    }
                }
            }

            // This is also returned when the frame is null, in which case no check is made at all.
            return _lastIsUptoDateValue;
        }

        /// <summary>
        /// Determines whether a ElreVia application is logged in to a device.
        /// </summary>
        /// <param name="applicationId">The application's ID.</param>
        /// <returns>True if the application is logged in, false if it isn't.</returns>
        public static bool IsApplicationLoggedIn(Guid applicationId)
        {
            // An application with no online entry counts as not logged in.
            var app = SystemInstances.OnlineMgr.GetApplication(applicationId);

            return app != null && app.IsLoggedIn;
        }

        /// <summary>
        /// Determines whether object with specified GUID is of specified type.
        /// </summary>
        /// <typeparam name="T">Type to check.</typeparam>
        /// <param name="objectGuid">GUID of object.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType<T>(this Guid objectGuid)
        {
            return IsObjectOfType(objectGuid, typeof(T));
        }

        /// <summary>
        /// Determines whether the specified meta object is of specified type.
        /// </summary>
        /// <typeparam name="T">Type to check.</typeparam>
        /// <param name="metaObject">Meta object.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType<T>(this IMetaObject metaObject)
        {
            return IsObjectOfType(metaObject, typeof(T));
        }

        /// <summary>
        /// Determines whether the specified meta object stub is of specified type.
        /// </summary>
        /// <typeparam name="T">Type to check.</typeparam>
        /// <param name="metaObjectStub">Meta object stub.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType<T>(IMetaObjectStub metaObjectStub)
        {
            return IsObjectOfType(metaObjectStub, typeof(T));
        }

        /// <summary>
        /// Determines whether the specified object is of specified type.
        /// </summary>
        /// <typeparam name="T">Type to check.</typeparam>
        /// <param name="obj">Object.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType<T>(this IObject obj)
        {
            return IsObjectOfType(obj, typeof(T));
        }

        /// <summary>
        /// Determines whether object with specified GUID is of specified type.
        /// </summary>
        /// <param name="objectGuid">GUID of object.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType(Guid objectGuid, Type type)
        {
            // An empty GUID is never of any type, and the object manager is not consulted.
            if (objectGuid == Guid.Empty)
            {
                return false;
            }

            // Only objects in the primary project are considered.
            if (!SystemInstances.ObjectMgr.ExistsObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid))
            {
                return false;
            }

            return IsObjectOfType(SystemInstances.ObjectMgr.GetMetaObjectStub(SystemInstances.Engine.Projects.PrimaryProject.Handle, objectGuid), type);
        }

        /// <summary>
        /// Determines whether the specified meta object is of specified type.
        /// </summary>
        /// <param name="metaObject">Meta object.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType(IMetaObject metaObject, Type type)
        {
            if (metaObject == null)
            {
                return false;
            }

            // Tests the loaded object instance, so a runtime subtype also matches.
            return type.IsInstanceOfType(metaObject.Object);
        }

        /// <summary>
        /// Determines whether the specified meta object stub is of specified type.
        /// </summary>
        /// <param name="metaObjectStub">Meta object stub.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType(IMetaObjectStub metaObjectStub, Type type)
        {
            if (metaObjectStub == null)
            {
                return false;
            }

            // Tests the declared object type from the stub without loading the object; this is
            // cheaper when scanning a whole project.
            return type.IsAssignableFrom(metaObjectStub.ObjectType);
        }

        /// <summary>
        /// Determines whether the specified object is of specified type.
        /// </summary>
        /// <param name="obj">Object.</param>
        /// <param name="type">Type to check.</param>
        /// <returns>True if object fits specified type, otherwise returns false.</returns>
        public static bool IsObjectOfType(IObject obj, Type type)
        {
            if (obj == null)
            {
                return false;
            }

            return IsObjectOfType(obj.MetaObject, type);
        }

        /// <summary>
        /// Determines whether or not the passed string is a valid variable name
        /// </summary>
        /// <param name="name">The name to check</param>
        /// <returns>The name is valid or not</returns>
        public static bool IsValidObjectName(string name)
        {
            string errorMessage;
            // The error text is discarded; only the verdict is returned.
            return IsValidObjectName(name, out errorMessage);
        }

        /// <summary>
        /// Determines whether or not the passed string is a valid variable name
        /// </summary>
        /// <param name="name">The name to check</param>
        /// <param name="errorMessage">out. The error that is blocking this being valid name or empty string if no error</param>
        /// <returns>The name is valid or not</returns>
        public static bool IsValidObjectName(string name, out string errorMessage)
        {
            // The name must not be null, because Length is read before any other check. The tests
            // run in a fixed order, and only the first failing rule is reported.
            if (name.Length == 0)
            {
                errorMessage = "Variable name is empty";
                return false;
            }

            if (!name.StartsWithLetterOrUnderscore())
            {
                errorMessage = string.Format("Variable name \"{0}\" does not begin with a letter or underscore character", name);
                return false;
            }

            if (name.ContainsDoubleUnderscore())
            {
                errorMessage = string.Format("Variable name \"{0}\" contains two or more consecutive underscore characters which is not allowed", name);
                return false;
            }

            // The pattern first tests the whole name. Only if it matches are the characters
            // scanned one by one to name the first offending one.
            Regex regex = new Regex(InvalidObjectNameCharactersRegex);
            if (regex.IsMatch(name))
            {
                // Returns on the first invalid character. Example: "ab-c.d" reports '-', not '.'.
                foreach (var invalidCharacter in name.Where(ch => regex.IsMatch(ch.ToString(System.Globalization.CultureInfo.InvariantCulture))))
                {
                    errorMessage = string.Format("Variable name \"{0}\" includes an invalid character '{1}'", name, invalidCharacter);
                    return false;
                }
            }

            // An empty message, never null, signals success.
            errorMessage = string.Empty;
            return true;
        }

        /// <summary>
        /// Takes an object name and processes it, removing any invalid characters from the beginning, then
        /// replacing invalid characters with an empty string.
        /// </summary>
        /// <param name="name">The name to make valid</param>
        /// <returns>The name without any invalid characters.</returns>
        public static string MakeObjectNameValid(this string name)
        {
            // Invalid characters are removed outright. Example: "my var" becomes "myvar".
            return MakeObjectNameValid(name, string.Empty);
        }

        /// <summary>
        /// Takes an object name and processes it, replacing invalid characters with the supplied replacement text,
        /// then removing any characters from the beginning that are not a letter or underscore.
        /// </summary>
        /// <param name="name">The name to make valid</param>
        /// <param name="replacementText">The text to replace invalid characters with</param>
        /// <returns>The name without any invalid characters.</returns>
        public static string MakeObjectNameValid(string name, string replacementText)
        {
            // An empty name is returned as is. A null name throws here, so callers must pass a
            // non-null string.
            if (name.Length == 0)
            {
                return name;
            }

            var replaceRegex = new Regex(InvalidObjectNameCharactersRegex);

            // Runs before the leading-character loop, so an invalid first character is replaced by
            // the replacement text before the loop inspects the start. With the default empty
            // replacement, " x" becomes "x".
            name = replaceRegex.Replace(name, replacementText);

            // Strips characters from the front one at a time until the name starts with a letter
            // or underscore. Example: "1a b__c" becomes "1ab__c" after the replace above, then
            // "ab__c" after this loop.
            while (!name.StartsWithLetterOrUnderscore())
            {
                // A one-character name that fails the test becomes empty instead of calling
                // Substring(1).
                name = name.Length > 1 ? name.Substring(1) : string.Empty;

                // Stops once the name is empty, so the start test is never repeated on an empty
                // string.
                if (name.Length <= 0)
                {
                    break;
                }
            }

            // A single Replace only halves a run of underscores, so it is repeated until none
            // remain. Example: "a____b" gives "a__b", then "a_b"; "ab__c" from the example above
            // ends as "ab_c".
            while (name.ContainsDoubleUnderscore())
            {
                name = name.Replace("__", "_");
            }

            return name;
        }

        /// <summary>
        /// Attempt to upgrade a plugin constraint to the version provided.
        /// Only plugins marked as GlobalComponents prior to 3.5.19 should
        /// use this method as these plugins should upgrade plugin version
        /// constraints at load time only.
        /// </summary>
        /// <param name="profile">The profile where we want to upgrade the version.</param>
        /// <param name="pluginId">The plugin we want to upgrade</param>
        /// <param name="minVersion">The minimum version desired</param>
        /// <returns>true of the plugin was updated, false otherwise</returns>
        public static bool TryUpgradePluginVersion(Profile profile, Guid pluginId, Version minVersion)
        {
            // this check shouldn't be needed because it should be checked before calling this but just in case
            if (profile.GetVersionConstraint(pluginId)?.Version() is Version max && max.CompareTo(minVersion) >= 0)
            {
                return true;
            }

            Version versionToSet = null;

            // use the active profile version if it's higher than the minimum version
            if (ComponentManager.Singleton.ActiveProfile.GetVersionConstraint(pluginId).Version() is Version profileVersion
                && profileVersion.CompareTo(minVersion) >= 0)
            {
                versionToSet = profileVersion;
            }
            else
            {
                // go through the available versions in the plugin cache
                // there could be multiple versions available greater than our minimum version needed;
                // the highest of them is taken.
                var availableVersions = ComponentManager.Singleton.PlugInCache.GetPlugInVersions(pluginId)
                    .Where(v => v.CompareTo(minVersion) >= 0);

                // An empty candidate set leaves versionToSet null, so nothing is written and false
                // is returned.
                if (availableVersions != null && availableVersions.Count() > 0)
                {
                    // if theres only one available version, don't bother going through the loop
                    if (availableVersions.Count() == 1)
                    {
                        versionToSet = availableVersions.First();
                    }
                    else
                    {
                        // find the highest version above the minimum version specified
                        Version highestVersion = minVersion;
                        foreach (Version version in availableVersions)
                        {
                            if (version.CompareTo(highestVersion) >= 0)
                            {
                                highestVersion = version;
                            }
                        }

                        versionToSet = highestVersion;
                    }
                }
            }

            if (versionToSet != null)
            {
                try
                {
                    // Pins the plugin to exactly one version rather than a range.
                    profile.SetVersionConstraint(pluginId, new ExactVersionConstraint(versionToSet));
                    // Success means the new constraint resolves the chosen version, not just that
                    // the set call returned.
                    return profile.GetVersionConstraint(pluginId)?.FindVersion(versionToSet) != null;
                }
                catch (Exception)
                {
                    // nothing to do here, just a failed set operation for tidiness
                }
            }

            return false;
        }

        /// <summary>
        /// Similar to TryUpgradePluginVersion(Profile, Guid, Version) but sets the constraint plugin version
        /// to the Newest Version instead of checking against a minimum version.
        /// Should be used in the same places as the other TryUpgradePluginVersion() method with the same rules.
        /// This should only be used if the plugin is guaranteed to be globally available which generally only
        /// applies to own components built BEFORE 3.5.19.0
        /// </summary>
        /// <param name="profile">The profile where we want to upgrade the version.</param>
        /// <param name="pluginId">The plugin we want to upgrade</param>
        /// <returns>true of the plugin was updated, false otherwise</returns>
        public static bool TryUpgradePluginVersion(Profile profile, Guid pluginId)
        {
            // The target version is this assembly's file version. The upgrade counts as successful
            // only if the profile can resolve the plugin to that version.
            var executingFileVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly()?.Location)?.FileVersion;
            if (string.IsNullOrEmpty(executingFileVersion))
            {
                return false;
            }

            // The file version string must parse as a System.Version; this line is outside the try
            // block below.
            Version toSetVersion = new Version(executingFileVersion);

            // this check shouldn't be needed because it should be checked before calling this but just in case
            if (profile.GetVersionConstraint(pluginId)?.FindVersion(toSetVersion) != null)
            {
                return true;
            }

            try
            {
                // Replaces whatever constraint was there with "newest", then checks that the
                // newest version resolved is this assembly's version.
                profile.SetVersionConstraint(pluginId, new NewestVersionConstraint());
                return profile.GetVersionConstraint(pluginId)?.FindVersion(toSetVersion) != null;
            }
            catch
            {
            }

            return false;
        }
        #endregion PublicMethods

        #region Private methods
        /// <summary>
        /// Determine if the given device object is one of the vendor's own drive-based products.
        /// </summary>
        /// <param name="deviceObject">Device object to check.</param>
        /// <returns>True if device is one of the vendor's own products.</returns>
        private static bool DeviceIsVendorDevice(IDeviceObject deviceObject)
        {
            // check if device has appropriate custom device identification in plugin file.
            if (deviceObject?.DeviceIdentification == null)
            {
                return false;
            }

            // The device description's custom XML is checked first; the ID test below is a
            // fallback.
            if (HasVendorDeviceIdentification(deviceObject.DeviceInfo))
            {
                return true;
            }

            // Backup check for valid ID in device identification (will be valid for own products but not for AutoConverted products).
            var idParts = deviceObject.DeviceIdentification.Id.Split(' ');
            return idParts.Length > 1 && idParts[0] == "1060";
        }

        /// <summary>
        /// Helper to read the CTDeviceIdentification custom information within a device information object.
        /// </summary>
        /// <param name="info">A device information object (custom information under Devices in repository).</param>
        /// <returns>A value indicating whether the device is one of the vendor's custom device types.</returns>
        private static bool HasVendorDeviceIdentification(IDeviceInfo info)
        {
            // Check if technology object is one of the vendor's custom types.
            var xmlDocument = new XmlDocument();
            // A missing, empty or whitespace-only custom block means not a vendor type.
            if (!string.IsNullOrWhiteSpace(info?.Custom))
            {
                try
                {
                    xmlDocument.LoadXml(info.Custom);
                    // descendant:: searches at any depth below the root, and the first
                    // CTDeviceIdentification found decides.
                    if (xmlDocument.DocumentElement?.SelectSingleNode("descendant::CTDeviceIdentification") is XmlElement vendorIdentifier)
                    {
                        if (vendorIdentifier.SelectSingleNode("descendant::Type") is XmlElement tn)
                        {
                            string name = tn.InnerText;
                            // The type text must equal one of the listed names exactly, including
                            // case, with no surrounding whitespace.
                            return name == "Drive" || name == "CommsOption" || name == "ProgrammableOption" || name == "Coupler" || name == "CouplerModule";
                        }
                    }
                }
                catch
                {
                }
            }

            return false;
        }
        #endregion PrivateMethods
    }
}
