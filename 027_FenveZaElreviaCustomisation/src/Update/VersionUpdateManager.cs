/*
 * Runs plug-in upgrade activities when the IDE starts with a newer assembly version than it last
 * recorded. The last version is stored as a string under one GUID-named key in both the user and
 * the application option roots. A missing key or value counts as a first run at version 0.0.0.0.
 * Activities with no activation version run only on the first run of their scope. Versioned
 * activities run when they are newer than their scope's stored version but not newer than the
 * current assembly. Selected activities run in sorted order, and the resulting version is written
 * to both keys even on failure.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Options;
using System.Diagnostics;

namespace FenveZa.Elrevia.Customisation.Update
{
    [SystemInterface("FenveZa.Elrevia.Customisation.Update.VersionUpdateManager")]
    [TypeGuid("{7B8AAD34-F0F6-45F5-B65B-B3403810A835}")]
    internal class VersionUpdateManager : ISystemInstanceRequiresInitialization
    {
        #region constants
        private const string _optionsRoot = "{E9D23496-4E00-44E4-B273-A316C55B3D48}";
        private const string _lastVersionKey = "LastVersion";
        #endregion constants

        #region members
        /// <summary>
        /// Returns true only when the key exists and holds a parsable version string; ret is
        /// inverted, so false inside means success. A missing key is created, giving the final
        /// write a target.
        /// </summary>
        private bool TryGetOptionsKey(OptionRoot root, out IOptionKey key, out Version lastVersion)
        {
            bool ret = true;
            IOptionKey parentKey = SystemInstances.OptionStorage.GetRootKey(root);
            if (parentKey.HasSubKey(_optionsRoot)) {
                key = parentKey.OpenSubKey(_optionsRoot);
                if (key.HasValue(_lastVersionKey, typeof(string)) && Version.TryParse(key[_lastVersionKey].ToString(), out lastVersion))
                {
                    ret = false;
                }
                else
                {
                    lastVersion = null;
                }
            } else {
                key = parentKey.CreateSubKey(_optionsRoot);
                lastVersion = null;
            }
            return !ret;
        }

        private void DoUpgradeVersion()
        {
            Trace.WriteLine("VersionUpdateManager initialising...");

            IOptionKey SoftMotionKey, AppTaskKey;
            Version SoftMotionLastVersion;
            Version AppTaskLastVersion;

            bool firstSoftMotionRun, firstAppTaskRun;
            if (TryGetOptionsKey(OptionRoot.User, out SoftMotionKey, out SoftMotionLastVersion))
            {
                firstSoftMotionRun = false;
            }
            else
            {
                firstSoftMotionRun = true;
                SoftMotionLastVersion = new Version(0, 0, 0, 0);              // Needs to be back dated as we did not store this info in the initial MCS v1.2 which was compatible with v1.3
            }

            if (TryGetOptionsKey(OptionRoot.Application, out AppTaskKey, out AppTaskLastVersion))
            {
                firstAppTaskRun = false;
            }
            else
            {
                firstAppTaskRun = true;
                AppTaskLastVersion = new Version(0, 0, 0, 0);              // Needs to be back dated as we did not store this info in the initial MCS v1.2 which was compatible with v1.3
            }

            Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;

            List<IVersionUpgradeActivity> activities = new List<IVersionUpgradeActivity>();
            // Every plug-in type implementing IVersionUpgradeActivity is instantiated, even those
            // that end up not selected.
            foreach (Guid activityType in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IVersionUpgradeActivity).FullName, null))
            {
                IVersionUpgradeActivity activity = ComponentManager.Singleton.CreateInstance<IVersionUpgradeActivity>(activityType);
                Version activationVersion = activity.ActivationVersion;

                // Activity will run regardless of version number (e.g. data migration).
                if (activationVersion == null)
                {
                    // Null-version activities run only on a first run: user-scoped ones key off
                    // the user record and the others off the application record.
                    if ((activity.IsUserScoped && firstSoftMotionRun) || (!activity.IsUserScoped && firstAppTaskRun))
                    {
                        activities.Add(activity);
                    }
                }
                // Only activities which are at least a specific version number.
                else if (activationVersion <= currentVersion)
                {
                    if ((activity.IsUserScoped && activationVersion > SoftMotionLastVersion) || (!activity.IsUserScoped && activationVersion > AppTaskLastVersion))
                    {
                        activities.Add(activity);
                    }
                }
            }

            activities.Sort(new ActivityComparer());
            // The lower stored version is written back if an activity fails before any version
            // group completes.
            Version lastValidVersion = SoftMotionLastVersion < AppTaskLastVersion ? SoftMotionLastVersion : AppTaskLastVersion;

            try
            {
                Version lastActivityVersion = null;
                foreach (IVersionUpgradeActivity activity in activities)
                {
                    Version curActivityVersion = activity.ActivationVersion ?? new Version(0, 0, 0, 0);
                    // lastValidVersion advances only when the activation version rises, so it
                    // marks the newest group whose activities all finished. Null versions count as
                    // 0.0.0.0. With activities at 1.3, 1.3 and 1.4, a failure in the 1.4 one
                    // stores 1.3.
                    if (lastActivityVersion != null && curActivityVersion > lastActivityVersion)
                    {
                        lastValidVersion = lastActivityVersion;
                    }
                    activity.PerformActivity();
                    lastActivityVersion = curActivityVersion;
                }
            }
            catch (Exception ex)
            {
                // On failure the stored version drops to the last completed group (else stays at the
                // lower stored version), so the failed group and later ones are retried at the next start.
                currentVersion = lastValidVersion;
                Trace.WriteLine("Error upgrading MCS version: " + ex.Message);
            }
            finally
            {
                // Both keys receive the same version, so the user and application records agree
                // after every pass.
                SoftMotionKey[_lastVersionKey] = currentVersion.ToString();
                AppTaskKey[_lastVersionKey] = currentVersion.ToString();
            }
        }
        #endregion members

        #region interface implementation

        public void OnAllSystemInstancesAvailable()
        {
            // Each raise of either event runs a full pass. After the first pass, the stored
            // versions equal the current one and no first run is flagged, so no activities are
            // selected.
            SystemInstances.Engine.UIReady += DoUpgradeVersion;
            ((IEngine7)SystemInstances.Engine).ConsoleReady += DoUpgradeVersion;
        }
        #endregion interface implementation


        /// <summary>
        /// Puts null-version activities first and then orders by ascending activation version. At
        /// equal versions, application-scoped activities come before user-scoped ones because false
        /// sorts before true.
        /// </summary>
        private class ActivityComparer : IComparer<IVersionUpgradeActivity>
        {
            #region interface implementation
            public int Compare(IVersionUpgradeActivity lhs, IVersionUpgradeActivity rhs)
            {
                Version lhsVersion = lhs?.ActivationVersion;
                Version rhsVersion = rhs?.ActivationVersion;

                int ret;
                // Non-version activities sort first
                if (lhsVersion == null)
                {
                    ret = rhsVersion == null ? 0 : -1;
                }
                else if (rhsVersion == null)
                {
                    ret = 1;
                }
                else
                {
                    ret = lhsVersion.CompareTo(rhsVersion);
                    if (ret == 0)
                    {
                        // User-scoped activities sort last
                        ret = lhs.IsUserScoped.CompareTo(rhs.IsUserScoped);
                    }
                }

                return ret;
            }
            #endregion interface implementation
        }
    }
}
