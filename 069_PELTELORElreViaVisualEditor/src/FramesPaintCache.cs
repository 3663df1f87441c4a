using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// The visualizations that frames show, found by name in the frame's project (a name may be qualified with its
	/// namespace, of which the last part is the visualization's name), kept until cleared.
	/// </summary>
	internal class FramesPaintCache
	{
		public static readonly FramesPaintCache Singleton = new FramesPaintCache();

		private readonly Dictionary<string, ObjectEntry> _entries = new Dictionary<string, ObjectEntry>();

		public ObjectEntry this[string stVisuName, int nProjectHandle, Guid gdApplication]
		{
			get
			{
				string key = nProjectHandle + "|" + gdApplication + "|" + stVisuName;
				if (!_entries.TryGetValue(key, out ObjectEntry entry))
				{
					entry = Find(stVisuName, nProjectHandle);
					_entries[key] = entry;
				}
				return entry;
			}
		}

		public void Clear()
		{
			_entries.Clear();
		}

		private static ObjectEntry Find(string stVisuName, int nProjectHandle)
		{
			if (string.IsNullOrEmpty(stVisuName) || APEnvironment.Engine.Projects.GetProjectByHandle(nProjectHandle) == null)
				return ObjectEntry.InvalidEntry;
			string name = stVisuName.Substring(stVisuName.LastIndexOf('.') + 1);
			foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
				if (mos != null && string.Equals(mos.Name, name, StringComparison.OrdinalIgnoreCase)
					&& typeof(IVisualObject).IsAssignableFrom(mos.ObjectType))
					return new ObjectEntry(nProjectHandle, guid);
			}
			return ObjectEntry.InvalidEntry;
		}
	}
}
