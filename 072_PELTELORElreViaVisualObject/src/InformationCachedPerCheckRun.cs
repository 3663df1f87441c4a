/*
 * Caches lookups made during one check run so that repeated questions about the same project and
 * visualization manager are answered once. Start visualization names of target and web
 * visualizations are kept per project handle and manager guid, null results included. A set
 * records which objects were already checked, so callers test WasAlreadyChecked before checking an
 * object and call SetChecked once it is done.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    internal class InformationCachedPerCheckRun
    {
        /// <summary>
        /// Built only on the first read of UsageChecker.
        /// </summary>
        private readonly Lazy<IVisuUsageCheckerCached> _usageChecker = new Lazy<IVisuUsageCheckerCached>(() => APEnvironment.CreateVisuUsageCheckerCached());
        private readonly Dictionary<ProjectObjectKey, string> _tvStartVisus = new Dictionary<ProjectObjectKey, string>();
        private readonly Dictionary<ProjectObjectKey, string> _wvStartVisus = new Dictionary<ProjectObjectKey, string>();
        private readonly HashSet<ProjectObjectKey> _checkedObjects = new HashSet<ProjectObjectKey>();

        internal IVisuUsageCheckerCached UsageChecker
        {
            get { return _usageChecker.Value; }
        }

        internal string TargetVisuStartVisuOrNull(int projectHandle, Guid visuMgr)
        {
            string startVisu;
            // A cached null still counts as a hit, so a manager without a unique target
            // visualization is not searched again.
            if (_tvStartVisus.TryGetValue(new ProjectObjectKey(projectHandle, visuMgr), out startVisu))
                return startVisu;

            var targetVisuObjs = APEnvironment.ObjectManagerUtilities.GetAllObjects(projectHandle, typeof(ITargetVisualizationObject), visuMgr);
            // The name is only read when exactly one target visualization object exists under the
            // manager. None, several or a null list leave startVisu null, because TryGetValue set
            // it to null on the miss.
            if (targetVisuObjs != null && 1 == targetVisuObjs.Count)
                startVisu = ((ITargetVisualizationObject)targetVisuObjs[0].MetaObject.Object).ViewSettings.StartVisu;
            _tvStartVisus.Add(new ProjectObjectKey(projectHandle, visuMgr), startVisu);
            return startVisu;
        }

        internal string WebVisuStartVisuOrNull(int projectHandle, Guid visuMgr)
        {

            string startVisu;
            if (_wvStartVisus.TryGetValue(new ProjectObjectKey(projectHandle, visuMgr), out startVisu))
                return startVisu;

            var webVisuObjs = APEnvironment.ObjectManagerUtilities.GetAllObjects(projectHandle, typeof(IWebVisualizationObject), visuMgr);
            // Same rule as the target case: only a single web visualization object yields a name,
            // and the result is cached in its own dictionary, null or not.
            if (webVisuObjs != null && 1 == webVisuObjs.Count)
                startVisu = ((IWebVisualizationObject)webVisuObjs[0].MetaObject.Object).ViewSettings.StartVisu;
            _wvStartVisus.Add(new ProjectObjectKey(projectHandle, visuMgr), startVisu);
            return startVisu;
        }

        internal bool WasAlreadyChecked(IMetaObjectStub mos)
        {
            System.Diagnostics.Debug.Assert(mos != null, "mos != null");
            // Objects are keyed by project handle plus object guid, so a stub and a full meta
            // object of the same object match.
            return _checkedObjects.Contains(new ProjectObjectKey(mos.ProjectHandle, mos.ObjectGuid));
        }

        internal void SetChecked(IMetaObject mo)
        {
            System.Diagnostics.Debug.Assert(mo != null, "mo != null");
            _checkedObjects.Add(new ProjectObjectKey(mo.ProjectHandle, mo.ObjectGuid));
        }
    }
}
