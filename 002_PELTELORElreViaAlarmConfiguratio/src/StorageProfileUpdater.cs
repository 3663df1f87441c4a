/*
 * Runs when a project's compiler version is about to change, and re-saves alarm configuration
 * objects when the project's plugin storage version is older than a new compiler needs.
 * TryUpgradeIfNecessary reads the project's version constraint for the alarm configuration plugin
 * and walks a fixed table of compiler-version thresholds. For each threshold that is crossed
 * upward while the exact storage version is older, it gathers matching objects through
 * GetUpgradeAffectedObjects and FindObjectsByType. The user is asked at most once per call, and
 * declining cancels the compiler change. TouchObjects then fetches each object for modification
 * and writes it back.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    internal sealed class StorageProfileUpdater
    {
        private readonly int _iProjectHandle;

        private readonly UpgradeVersion[] _upgradeCheckVersions = new UpgradeVersion[]
            {
                new UpgradeVersion(new Version(3, 5, 6, 20), new Version(3, 5, 6, 0), typeof(AlarmClassObject), typeof(AlarmGroupObject), typeof(AlarmConfigurationObject)),
                new UpgradeVersion(new Version(3, 5, 8, 0), new Version(3, 5, 8, 0), typeof(AlarmGroupObject))
            };

        internal StorageProfileUpdater(int iProjectHandle)
        {
            this._iProjectHandle = iProjectHandle;
        }

        /// <param name="args">CompilerVersionChangingEventArgs</param>
        internal void TryUpgradeIfNecessary(CompilerVersionChangingEventArgs args)
        {
            string errormsg;
            Profile profile;
            // If the profile cannot be read, nothing is checked and the compiler change goes
            // ahead.
            if (APEnvironment.ObjectMgr.GetProfile(_iProjectHandle, out profile, out errormsg))
            {
                VersionConstraint versionConstraint = profile.GetVersionConstraint(Guids.ALARM_CONFIGURATION_OBJECT_PLUGIN);
                if (versionConstraint is NewestVersionConstraint)
                {
                    return; // Newest version constraint is completly incomprihensible regarding the affected objects
                }

                // Only an exact constraint is compared against the table; any other constraint
                // kind falls through with no action.
                ExactVersionConstraint exactVersionconstraint = versionConstraint as ExactVersionConstraint;
                if (exactVersionconstraint != null)
                {
                    bool displayedError = false;
                    foreach (UpgradeVersion upgradeVersion in _upgradeCheckVersions)
                    {
                        // The threshold must lie in the range (previous, new], so downgrades never
                        // trigger. A change that stays on one side of the threshold does not
                        // trigger either.
                        if ((
                            args.NewCompilerVersion >= upgradeVersion.CompilerVersion &&
                            args.PreviousCompilerVersion < upgradeVersion.CompilerVersion) &&
                            exactVersionconstraint.Version < upgradeVersion.RequiredPluginStorageVersion)
                        {
                            List<IMetaObjectStub> affectedObjects = GetUpgradeAffectedObjects(upgradeVersion.AffectedTypes);

                            if (affectedObjects.Count > 0)
                            {
                                // Only the first qualifying entry with objects prompts the user,
                                // using its first object's Guid. Later entries touch their objects
                                // without asking again.
                                if (!displayedError)
                                {
                                    displayedError = true;
                                    if (!APEnvironment.ObjectMgr.UpgradeStorageProfileWithUserInteraction(this._iProjectHandle, affectedObjects[0].ObjectGuid))
                                    {
                                        // Returning here leaves this entry's objects and any later
                                        // entries untouched.
                                        args.Cancel(new Exception(Strings.CancelledUpdateCompilerVersionDueToStorageProfile));
                                        return;
                                    }
                                }
                                
                                // Force compilation of all affected objects, so that the current storage profile will be updated for this project
                                TouchObjects(affectedObjects);

                            }
                        }
                    }
                }
            }
        }

        /// <param name="affectedObjs"></param>
        private void TouchObjects(List<IMetaObjectStub> affectedObjs)
        {
            Debug.Assert(affectedObjs != null, "affectedObjs != null");

            foreach (var affectedObject in affectedObjs)
            {
                IMetaObject metaObject = null;

                try
                {
                    // If fetching throws, metaObject stays null and that object is skipped.
                    metaObject = APEnvironment.ObjectMgr.GetObjectToModify(affectedObject.ProjectHandle, affectedObject.ObjectGuid);
                }
                catch
                {
                    // Do nothing - just ensure that the object was touched
                }
                finally
                {
                    if (metaObject != null)
                    {
                        // Writing the object back is what re-stores it under the current profile.
                        APEnvironment.ObjectMgr.SetObject(metaObject, updateBackReferences: true);// Causes "touching" of the object
                    }
                }
            }
        }

        /// <param name="types">tUpgradeable</param>
        private List<IMetaObjectStub> GetUpgradeAffectedObjects(Type[] types)
        {
            List<IMetaObjectStub> affectedObjects = new List<IMetaObjectStub>();

            foreach (Type type in types)
            {
                // An object whose type matches more than one listed type is added once per match.
                affectedObjects.AddRange(FindObjectsByType(_iProjectHandle, type));
            }
            
            return affectedObjects;
        }

        /// <summary>
        /// Finds the objects by type, derived from the object manager, as the original one implements "Exact match" only
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="t">The t.</param>
        internal IEnumerable<IMetaObjectStub> FindObjectsByType(int projectHandle, Type t)
        {
            // Every call enumerates all objects in the project lazily. IsAssignableFrom also
            // accepts derived types, whereas an exact type comparison would not.
            foreach (Guid g in APEnvironment.ObjectMgr.GetAllObjects(projectHandle))
            {
                IMetaObjectStub o = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, g);
                if (t.IsAssignableFrom(o.ObjectType))
                {
                    yield return o;
                }
            }
        }

        /// <summary>
        /// CompilerVersion is compared against both compiler versions in the change, and
        /// RequiredPluginStorageVersion against the exact constraint.
        /// </summary>
        private class UpgradeVersion
        {
            internal readonly Version CompilerVersion;

            internal readonly Version RequiredPluginStorageVersion;

            internal readonly Type[] AffectedTypes;

            /// <param name="compilerVersion">compilerVersion</param>
            /// <param name="requiredPluginStorageVersion">RequiredPluginStorageVersion</param>
            /// <param name="affectedTypes">Type[]</param>
            internal UpgradeVersion(Version compilerVersion, Version requiredPluginStorageVersion, params Type[] affectedTypes)
            {
                this.CompilerVersion = compilerVersion;
                this.RequiredPluginStorageVersion = requiredPluginStorageVersion;
                this.AffectedTypes = affectedTypes;
            }
        }
    }
}
