using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Keeps per visual manager the cache of the last run of its visualizations' checks (the before-compile model runs
	/// them), where the download looks up the images and fonts the visualizations use.
	/// </summary>
	internal static class VisualObjectEventWatcher
	{
		private static readonly Dictionary<Tuple<int, Guid>, VisualConstraintCheckerCache> s_caches = new Dictionary<Tuple<int, Guid>, VisualConstraintCheckerCache>();

		/// <summary>A new cache for a run of the checks of the manager's visualizations: the manager's cache from then on.</summary>
		internal static VisualConstraintCheckerCache CreateVisualConstraintCheckerCache(IMetaObject moVisualManager)
		{
			var cache = new VisualConstraintCheckerCache();
			lock (s_caches)
				s_caches[Tuple.Create(moVisualManager.ProjectHandle, moVisualManager.ObjectGuid)] = cache;
			return cache;
		}

		/// <summary>The cache of the manager's last check run; an empty one where its checks have not run yet.</summary>
		internal static VisualConstraintCheckerCache GetVisualConstraintCheckerCache(IMetaObject moVisualManager)
		{
			lock (s_caches)
			{
				var key = Tuple.Create(moVisualManager.ProjectHandle, moVisualManager.ObjectGuid);
				if (!s_caches.TryGetValue(key, out VisualConstraintCheckerCache cache))
					s_caches[key] = cache = new VisualConstraintCheckerCache();
				return cache;
			}
		}
	}
}
