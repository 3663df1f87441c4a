using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// What one run of the visualization checks keeps for the visual manager: the variables each visualization uses and
	/// the visualizations its frames show, per object (in a <see cref="VariablesCountInfo"/>).
	/// </summary>
	internal class VisualConstraintCheckerCache : IVisualConstraintCheckerCache
	{
		private readonly VariablesCountInfo _info = new VariablesCountInfo();

		public void AddVariable(IObjectInfo objectInfo, IVisualVariableInfo variableInfo)
		{
			List<IVisualVariableInfo> list;
			if (!_info.UsedVariableList.TryGetValue(objectInfo, out list))
				_info.UsedVariableList.Add(objectInfo, list = new List<IVisualVariableInfo>());
			list.Add(variableInfo);
		}

		public void AddFrameVisualizationReferenceInfo(IObjectInfo objectInfo, IFrameVisualizationReferenceInfo frameInfo)
		{
			List<IFrameVisualizationReferenceInfo> list;
			if (!_info.FrameVisualizationReferenceInfoList.TryGetValue(objectInfo, out list))
				_info.FrameVisualizationReferenceInfoList.Add(objectInfo, list = new List<IFrameVisualizationReferenceInfo>());
			list.Add(frameInfo);
		}

		public IVisualVariableInfo[] GetVariableList(IMetaObjectStub mos)
		{
			List<IVisualVariableInfo> list;
			return _info.UsedVariableList.TryGetValue(new ObjectInfo(mos), out list) ? list.ToArray() : new IVisualVariableInfo[0];
		}

		public IFrameVisualizationReferenceInfo[] GetFrameVisualizationReferenceInfoList(IMetaObjectStub mos)
		{
			List<IFrameVisualizationReferenceInfo> list;
			return _info.FrameVisualizationReferenceInfoList.TryGetValue(new ObjectInfo(mos), out list) ? list.ToArray() : new IFrameVisualizationReferenceInfo[0];
		}
	}
}
