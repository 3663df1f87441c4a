using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// The sources of the visual element repository, in their order; every change is stored in
	/// the options (OptionsHelper). Its callers go through it with foreach.
	/// </summary>
	[Serializable]
	public class RepositorySourceCollection
	{
		private readonly List<RepositorySource> _sources = new List<RepositorySource>();

		public int Count => _sources.Count;

		public IRepositorySource this[int nIndex] => _sources[nIndex];

		/// <summary>Adds a source of the name for the folder (which is created); a name already used is refused.</summary>
		public IRepositorySource AddRepositorySource(string stName, string stRootFolder, bool bInternal)
		{
			if (string.IsNullOrEmpty(stName))
				throw new ArgumentNullException("stName");
			if (_sources.Exists(s => string.Equals(s.Name, stName, StringComparison.OrdinalIgnoreCase)))
				throw new ArgumentException("A repository source named '" + stName + "' exists already.", "stName");
			System.IO.Directory.CreateDirectory(stRootFolder);
			var source = new RepositorySource(stName, stRootFolder, bInternal);
			_sources.Add(source);
			OptionsHelper.StoreRepositorySources(this);
			return source;
		}

		/// <summary>Removes the source; with <paramref name="bDeleteFolder"/> its folder too.</summary>
		public void RemoveRepositorySource(IRepositorySource source, bool bDeleteFolder)
		{
			if (_sources.RemoveAll(s => s.Name == source.Name) == 0)
				return;
			if (bDeleteFolder && System.IO.Directory.Exists(source.RootFolder))
				System.IO.Directory.Delete(source.RootFolder, true);
			OptionsHelper.StoreRepositorySources(this);
		}

		/// <summary>Moves the source to the position (counted from 0; beyond the end, to the end).</summary>
		public void MoveRepositorySource(IRepositorySource source, int nPosition)
		{
			RepositorySource moved = _sources.Find(s => s.Name == source.Name);
			if (moved == null)
				return;
			_sources.Remove(moved);
			_sources.Insert(Math.Max(0, Math.Min(nPosition, _sources.Count)), moved);
			OptionsHelper.StoreRepositorySources(this);
		}

		public IEnumerator<IRepositorySource> GetEnumerator() => _sources.GetEnumerator();
	}
}
