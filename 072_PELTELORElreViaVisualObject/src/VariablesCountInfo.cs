/*
 * Persistent record of the variables and frame visualization references found per object, plus a
 * stored total count. The dictionaries are handed out directly, so callers fill them and keep
 * UsedVariablesCount up to date themselves.
 */
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	[_3S.ElreVia.Core.Components.TypeGuid("{803CC288-452C-45ED-B018-2E0118A8E335}"), StorageVersion("4.0.0.0")]
	public class VariablesCountInfo : GenericObject2
	{
		[DefaultSerialization("VariableList"), StorageVersion("4.0.0.0"), StorageDefaultValueEmptyCollection, DefaultDuplication(DuplicationMethod.Reference)]
        private Dictionary<IObjectInfo, List<IVisualVariableInfo>> _usedVariableList = new Dictionary<IObjectInfo, List<IVisualVariableInfo>>();
		/// <summary>
		/// Returns the stored dictionary itself, so callers change the persisted data through it.
		/// </summary>
		internal Dictionary<IObjectInfo, List<IVisualVariableInfo>> UsedVariableList
		{
			get
			{
				return _usedVariableList;
			}
		}

        [DefaultSerialization("FrameInfoList"), StorageVersion("4.0.0.0"), StorageDefaultValueEmptyCollection, DefaultDuplication(DuplicationMethod.Reference)]
		private Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>> _frameVisualizationReferenceInfoList = new Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>>();
		internal Dictionary<IObjectInfo, List<IFrameVisualizationReferenceInfo>> FrameVisualizationReferenceInfoList
		{
			get
			{
				return _frameVisualizationReferenceInfoList;
			}
		}

		[DefaultSerialization("UsedVariablesCount"), StorageVersion("4.0.0.0"), StorageDefaultValue((ulong)0), DefaultDuplication(DuplicationMethod.Reference)]
		private ulong _ulUsedVariablesCount = 0;
		internal ulong UsedVariablesCount
		{
			get
			{
				return _ulUsedVariablesCount;
			}
			set
			{
				_ulUsedVariablesCount = value;
			}
		}

		/// <summary>
		/// Clears both dictionaries completely but leaves UsedVariablesCount as it is, so the count
		/// must be reset separately.
		/// </summary>
		internal void Clear()
		{
			_usedVariableList.Clear();
			_frameVisualizationReferenceInfoList.Clear();
		}

		/// <summary>
		/// Empties the lists of one object but keeps its keys, so the object stays in both
		/// dictionaries with no entries. An object missing from a dictionary is ignored.
		/// </summary>
		internal void Clear(ObjectInfo info)
		{
			if (_usedVariableList.ContainsKey(info))
				_usedVariableList[info].Clear();
			if (_frameVisualizationReferenceInfoList.ContainsKey(info))
				_frameVisualizationReferenceInfoList[info].Clear();
		}
	}
}
