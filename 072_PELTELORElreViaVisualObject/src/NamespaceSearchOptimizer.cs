using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// A scope of many namespace searches (a download's image pools): within it the searches keep each namespace they
	/// found, so that the library managers are read once for each library project and application.
	/// </summary>
	internal sealed class NamespaceSearchOptimizer : IDisposable
	{
		[ThreadStatic]
		private static Dictionary<Tuple<int, Guid, int>, string> s_found;

		/// <summary>The scope opened first (inner scopes share its findings).</summary>
		private readonly bool _bOutermost;

		public NamespaceSearchOptimizer()
		{
			_bOutermost = s_found == null;
			if (_bOutermost)
				s_found = new Dictionary<Tuple<int, Guid, int>, string>();
		}

		/// <summary>What the search finds; within a scope searched once for each key.</summary>
		internal static string Find(Tuple<int, Guid, int> key, Func<string> search)
		{
			if (s_found == null)
				return search();
			if (!s_found.TryGetValue(key, out string stFound))
				s_found[key] = stFound = search();
			return stFound;
		}

		public void Dispose()
		{
			if (_bOutermost)
				s_found = null;
		}
	}
}
