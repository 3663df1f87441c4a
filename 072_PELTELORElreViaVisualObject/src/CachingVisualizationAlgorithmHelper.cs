/*
 * Wraps the host's visualization search so each name is resolved once per project handle and
 * application. FindVisualization answers repeat queries from a dictionary, while both path queries
 * go straight to the wrapped search every time. The cache lives as long as the instance and is
 * never cleared.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>The host's visualization search, each name looked up once per application.</summary>
	internal class CachingVisualizationAlgorithmHelper : IVisualObjectSearchAlgorithms2
	{
		private readonly IVisualObjectSearchAlgorithms2 _algorithms = APEnvironment.CreateVisualObjectSearchAlgorithms();
		/// <summary>
		/// Keys compare case-insensitively, and each value holds the found flag, the handle and the
		/// guid. Misses are stored too, so a name that was not found is never searched again by
		/// this instance.
		/// </summary>
		private readonly Dictionary<string, Tuple<bool, int, Guid>> _found = new Dictionary<string, Tuple<bool, int, Guid>>(StringComparer.OrdinalIgnoreCase);

		public bool FindVisualization(string stName, int nProjectHandle, Guid gdApplication, out int nVisuProjectHandle, out Guid gdVisuObject)
		{
			// For example, handle 5, an application guid and "Main" give "5|<guid>|Main", and
			// "MAIN" then hits the same entry. A null name gives the same key as an empty one.
			string key = nProjectHandle + "|" + gdApplication + "|" + stName;
			if (!_found.TryGetValue(key, out Tuple<bool, int, Guid> found))
			{
				bool bFound = _algorithms.FindVisualization(stName, nProjectHandle, gdApplication, out nVisuProjectHandle, out gdVisuObject);
				_found[key] = found = Tuple.Create(bFound, nVisuProjectHandle, gdVisuObject);
			}
			// The out values always come from the stored tuple, so a hit returns exactly what the
			// first search gave.
			nVisuProjectHandle = found.Item2;
			gdVisuObject = found.Item3;
			return found.Item1;
		}

		public string GetVisualizationPath(int nProjectHandle, Guid gdVisuObject) => _algorithms.GetVisualizationPath(nProjectHandle, gdVisuObject);

		public string GetVisualizationPathWithContext(int nProjectHandle, Guid gdVisuObject, int nPrimaryProjectHandle, Guid gdApplication) =>
			_algorithms.GetVisualizationPathWithContext(nProjectHandle, gdVisuObject, nPrimaryProjectHandle, gdApplication);
	}
}
