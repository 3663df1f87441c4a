/*
 * Shared static helpers for the alarm configuration objects: they add child objects to a project,
 * rewrite expression text during a rename refactoring, find the device that owns an object and
 * read its target settings, walk an object tree for typed descendants, copy streams and delete
 * temporary files. Several helpers share one lookup from an object to its owning device object,
 * preferring the non-simulation device identification when the device offers it, and then on to
 * that device's target settings. The only state kept is the lazily created temporary-folder GUID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.Refactoring;
using _3S.ElreVia.Utilities;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    static class AlarmCommon
    {
        /// <summary>
        /// Also returns false for a null parent, since the is test fails on null.
        /// </summary>
        internal static bool AcceptsParentObject(IObject parentObject) { return parentObject is IAlarmConfigurationObject; }

        /// <summary>
        /// Falls back to the default name when the localized one fails the child object name check.
        /// Each added object gets a fresh random GUID, and the creator is only called once the name
        /// is settled.
        /// </summary>
        internal static void AddObject<T>(int iProjectHandle, Func<T> creatorFunc, Guid gdParent, string stLocalizedName, string stDefaultName)
            where T : IObject
        {
            string stName = stLocalizedName;
            if (!AlarmConfigurationChildObject.IsValidObjectName(stName))
            {
                stName = stDefaultName;
            }

            T newObject = creatorFunc();
            APEnvironment.ObjectMgr.AddObject(iProjectHandle, gdParent, Guid.NewGuid() /* new guid */, newObject, stName, -1);
        }

        /// <summary>
        /// Created on first use and then kept for the process, so every read of TemporaryPath asks
        /// for the same temporary folder; Lazy's default mode makes that first creation
        /// thread-safe.
        /// </summary>
        static Lazy<Guid> s_tempFolderGuid = new Lazy<Guid>(() => Guid.NewGuid());
        internal static string TemporaryPath { get { return APEnvironment.Engine.TemporaryFileService.GetTempFolder(s_tempFolderGuid.Value.ToString()); } }

        /// <summary>
        /// Overwrites nLength characters at nPositionOffset with a replacement that may be longer
        /// or shorter, e.g. "abcdef" with offset 2, length 3 and "XY" becomes "abXYf"; an
        /// out-of-range offset or length throws from Remove.
        /// </summary>
        internal static void Replace(ref string stString, short nPositionOffset, int nLength, string stReplacement)
        {
            stString = stString.Remove(nPositionOffset, nLength);
            stString = stString.Insert(nPositionOffset, stReplacement); 
        }

        /// <summary>
        /// Rewrites one cross-reference hit inside an expression: a full match uses the node's
        /// shadowed old and new texts, a partial match uses the rename's old and new names. The
        /// text at the node's offset is compared ignoring case, so "a.Foo+1" with offset 2, old
        /// "foo" and new "Bar" gives "a.Bar+1"; if the text there differs, the expression is
        /// returned unchanged.
        /// </summary>
        internal static string Replace(string stExpression, IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
        {
            string stOldTextUsed = string.Empty;
            string stNewTextUsed = string.Empty;
            if (CrossReferenceMatchType.Full == node.MatchType)
            {
                ICrossReferenceNode2 iCrossReferenceNode2 = node as ICrossReferenceNode2;
                if (iCrossReferenceNode2 != null)
                {
                    stOldTextUsed = iCrossReferenceNode2.ShadowedOldText;
                    stNewTextUsed = iCrossReferenceNode2.ShadowedNewText;
                }
            }
            else if (CrossReferenceMatchType.Partial == node.MatchType)
            {
                stOldTextUsed = renameOperation.OldName;
                stNewTextUsed = renameOperation.NewName;
            }

            // Create the prerequisites for replacing the old text by the new one.
            int iLength = stOldTextUsed.Length;
            string stSubstring = string.Empty;
            // Keeps Substring from throwing when offset plus length runs past the end; the
            // substring then stays empty.
            if (stExpression.Length >= node.PositionOffset + iLength)
            {
                stSubstring = stExpression.Substring(node.PositionOffset, iLength);
            }

            // replace
            if (stSubstring.Equals(stOldTextUsed, StringComparison.OrdinalIgnoreCase))
            {
                string stResult = stExpression.Substring(0, node.PositionOffset)
                                  + stNewTextUsed
                                  + stExpression.Substring(node.PositionOffset + iLength);
                return stResult;
            }

            return stExpression;
        }

        /// <summary>
        /// Starts from the setting's default, which must be a boxed bool because this cast sits
        /// outside the try. The value is only replaced when an owning device exists and reading its
        /// target settings succeeds; any exception in that part is swallowed and the default is
        /// returned.
        /// </summary>
        internal static bool IsTargetSettingKeySet(IObject obj, IRegisteredTargetSetting targetSetting)
        {
            bool bKeyExists = (bool)targetSetting.DefaultValue;
            IMetaObjectStub mo = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(IDeviceObject));
            try
            {
                if (null != mo)
                {
                    IDeviceObject deviceObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object;
                    IDeviceObject5 deviceObj5 = deviceObj as IDeviceObject5;
                    IDeviceIdentification deviceId = null;
                    if (null == deviceObj5)
                    {
                        deviceId = deviceObj.DeviceIdentification;
                    }
                    else
                    {
                        deviceId = deviceObj5.DeviceIdentificationNoSimulation;
                    }


                    bKeyExists = targetSetting.GetBoolValue(
                        APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId));
                }
            }
            catch
            {
            }

            return bKeyExists;
        }

        /// <summary>
        /// Returns null when obj or its meta object is null or when no device object owns it.
        /// </summary>
        internal static IDeviceIdentification GetDeviceId(IObject obj)
        {
            IDeviceIdentification deviceId = null;
            if (obj != null && obj.MetaObject != null)
            {
                IMetaObjectStub mo = APEnvironment.ObjectMgrUtilities.FindOwningObject(obj.MetaObject.ProjectHandle, obj.MetaObject.ObjectGuid, typeof(IDeviceObject));
                if (null != mo)
                {
                    IDeviceObject deviceObj = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mo.ProjectHandle, mo.ObjectGuid).Object;
                    IDeviceObject5 deviceObj5 = deviceObj as IDeviceObject5;
                    if (null == deviceObj5)
                    {
                        deviceId = deviceObj.DeviceIdentification;
                    }
                    else
                    {
                        deviceId = deviceObj5.DeviceIdentificationNoSimulation;
                    }
                }
            }
            return deviceId;
        }

        /// <summary>
        /// The asserts only act in debug builds; in release builds a null device identification is
        /// passed straight on to the target settings manager.
        /// </summary>
        internal static ITargetSettings GetTargetSettings(IObject obj)
        {
            Debug.Assert(null != obj, "obj != null");

            IDeviceIdentification deviceId = GetDeviceId(obj);
            Debug.Assert(null != deviceId, "deviceId != null");

            return APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceId);
        }

        /// <summary>
        /// Appends the text and then each extra text in order, skipping a null text or a null
        /// array; the counter grows by one per call whether or not anything was appended.
        /// </summary>
        internal static int AppendToStringBuilder(StringBuilder sb, string stTextToAppend, int iAppendCounter, params string[] stTexts)
        {
            if (null != stTextToAppend)
            {
                sb.Append(stTextToAppend);
            }

            if (null != stTexts)
            {
                foreach (String stText in stTexts)
                {
                    sb.Append(stText);
                }
            }

            return iAppendCounter + 1;
        }

        internal static int GetDefaultNumberLatchVars()
        {
            return 2;
        }




        /// <summary>
        /// collects child objects of parentObject from projectHandle recursively
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentObject"></param>
        /// <returns></returns>
        internal static IEnumerable<IMetaObjectStub> CollectChildObjectsOfTypeRec<T>(int projectHandle, Guid parentObject)
        {
            // Iterator body: nothing here runs until the result is enumerated, and each stub is
            // fetched as the walk reaches it.
            IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, parentObject);

            // Depth-first, pre-order: a matching child is yielded before its descendants, and
            // descendants of non-matching children are searched too.
            foreach (Guid childGuid in metaObj.SubObjectGuids)
            {
                IMetaObjectStub childObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, childGuid);

                if (typeof(T).IsAssignableFrom(childObj.ObjectType))
                {
                    yield return childObj;
                }

                // Recurse sub object IDs
                foreach (IMetaObjectStub child in CollectChildObjectsOfTypeRec<T>(projectHandle, childGuid))
                {
                    yield return child;
                }
            }
        }

        /// <summary>
        /// The assert and the primary project handle are evaluated at call time, while the walk
        /// below the device object runs only when the result is enumerated.
        /// </summary>
        internal static IEnumerable<IMetaObjectStub> CollectPrimProjectAlarmConfigs(Guid deviceObject)
        {
            Debug.Assert(null != APEnvironment.Engine.Projects.PrimaryProject, "APEnvironment.Engine.Projects.PrimaryProject != null");
            return CollectChildObjectsOfTypeRec<AlarmConfigurationObject>(APEnvironment.Engine.Projects.PrimaryProject.Handle, deviceObject);
        }

        /// <summary>
        /// Copies from the source's current position in 4096-byte blocks until Read returns 0;
        /// neither stream is rewound, flushed or closed.
        /// </summary>
        internal static void CopyStream(Stream sourceStream, Stream destStream)
        {
            Debug.Assert(null != sourceStream);
            Debug.Assert(null != destStream);

            const int BlockSize = 4096;

            int count = 0;
            byte[] buffer = new byte[BlockSize];
            while ((count = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                destStream.Write(buffer, 0, count);
            }
        }

        internal static void SafeDeleteTempAuthFile(string path)
        {
            Debug.Assert(!string.IsNullOrEmpty(path), "!string.IsNullOrEmpty(path)");

            try
            {
                if (AuthFile.Exists(path))
                {
                    AuthFile.Delete(path);
                }
            }
            catch
            {
                // Ignore any exception, no need to send error messages.
                // In worst case the temporary file remains alive.
            }
        }
    }
}
