using System.Collections.Generic;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.Utilities;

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

		/// <summary>The count of the variables the visualizations use, as the visual manager counted it.</summary>
		internal ulong UsedVariablesCount
		{
			get { return _info.UsedVariablesCount; }
			set { _info.UsedVariablesCount = value; }
		}

		/// <summary>The version of what the cache holds: 0 while the count is not done.</summary>
		internal int Version { get; set; }

		/// <summary>Whether the run of the checks that fills the cache has ended.</summary>
		internal bool ChecksEnded { get; private set; }

		internal void EndChecks() => ChecksEnded = true;

		/// <summary>
		/// The checks' errors as a GVL: a visualization whose variables could not be counted (its error entry) gives an
		/// error at the manager.
		/// </summary>
		internal void GetVisualConstraintErrorsGVL(System.Xml.XmlWriter xmlWriter, string stMessageGuidPragma, bool bInternalMode)
		{
			var errors = new System.Text.StringBuilder();
			foreach (var entry in _info.UsedVariableList)
			{
				if (entry.Value.Exists(v => v.Exprement?.ToString() == "__ERROR__VARIABLE__VISUALIZATION__COUNT"))
					errors.AppendLine(string.Format("{{error 'The variables of the visualization {0} could not be counted'}}",
						APEnvironment.ObjectMgr.GetMetaObjectStub(entry.Key.ProjectHandle, entry.Key.ObjectGuid).Name));
			}
			if (errors.Length == 0)
				return;
			xmlWriter.WriteStartElement("gvl");
			xmlWriter.WriteAttributeString("id", GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, System.Guid.Empty, "__VisuConstraintErrors").ToString());
			xmlWriter.WriteAttributeString("name", "__VisuConstraintErrors");
			xmlWriter.WriteElementString("interface", stMessageGuidPragma + System.Environment.NewLine + errors);
			xmlWriter.WriteEndElement();
		}

		/// <summary>
		/// The drawing commands of the used visualizations' static elements (those the editor marked, which the
		/// visualization's code generation leaves out) as the GVL __StaticElementDrawingCommandsGVL in the language model:
		/// for each visualization with static elements the bytes of their paint commands, drawn by the static element
		/// optimizer in the byte order of the visualization's device, and the count of the commands, under the names its
		/// Paint passes them by. Nothing drawn still gives a one-byte array, as the Paint refers to it.
		/// </summary>
		internal void GetStaticElementDrawingCommandsGVL(CodeGeneration.LanguageModelHelper lmh, string stMessageGuidPragma, bool bInternalMode, List<VisuRegistrationObject> usedVisus)
		{
			var declarations = new CodeGeneration.Obsolete.DeclarationHelper(false);
			foreach (VisuRegistrationObject visu in usedVisus)
			{
				var elements = (APEnvironment.ObjectMgr.GetObjectToRead(visu.ProjectHandle, visu.ObjectGuid).Object as VisualObject)?.VisualElemList;
				if (elements == null || !System.Linq.Enumerable.Any(elements, CodeGeneration.StaticElementOptimizer.IsStaticElement))
					continue;
				var byteOrder = default(_3S.ElreVia.Core.LanguageModel.ByteOrder);
				var devId = Utilities.GetParentDeviceIdentificationIncludingSimulation(visu.ProjectHandle, visu.ObjectGuid);
				if (devId != null)
					byteOrder = new VisualizationTargetsettings(devId).ByteOrderDevice;
				var application = APEnvironment.ObjectManagerUtilities.FindOwningObject(visu.ProjectHandle, visu.ObjectGuid, typeof(_3S.ElreVia.ApplicationObject.IApplicationObject));
				var buffer = new CodeGeneration.StaticElementOptimizer().GetStaticElementBuffer(elements, visu.ProjectHandle, visu.ObjectGuid, application?.ObjectGuid ?? System.Guid.Empty, byteOrder);
				byte[] data = buffer.Data;
				string stNamePart = CodeGeneration.CodeGenerationVisu.GetStaticElementVarNamePart(visu.ProjectHandle, visu.Name);
				declarations.AddVariable(_3S.ElreVia.Core.LanguageModel.Operator.VarGlobal, string.Format("ARRAY[0..{0}] OF BYTE", System.Math.Max(data.Length, 1) - 1),
					"g_arr" + stNamePart, data.Length > 0 ? "[" + string.Join(", ", data) + "]" : null);
				declarations.AddVariable(_3S.ElreVia.Core.LanguageModel.Operator.VarGlobal, "UDINT", "g_udi" + stNamePart + "CommandCount", buffer.CommandCount.ToString());
			}
			string stDeclarations = declarations.GetText();
			if (stDeclarations.Length > 0)
				lmh.LanguageModel.AddPou(GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, System.Guid.Empty, "__StaticElementDrawingCommandsGVL"), System.Guid.Empty,
					"__StaticElementDrawingCommandsGVL", stMessageGuidPragma + System.Environment.NewLine + stDeclarations, null);
		}

		/// <summary>
		/// The objects that refer to the image (its ID in lower case) of the image pool, each with the size it shows it
		/// at. The checks of the elements that show images record them; none of those in the build records one, so
		/// there are none.
		/// </summary>
		internal IEnumerable<IObjectInfo> GetReferencesFromImagePoolItem(IMetaObject imagePool, string stImageId) => new IObjectInfo[0];

		/// <summary>How many objects refer to the image (its ID in lower case) of the image pool: none recorded (see above).</summary>
		internal int GetRefCountFromImagePoolItem(IMetaObject imagePool, string stImageId) => 0;

		/// <summary>
		/// The fonts the visualizations use with the ranges of characters they show; recorded by the checks of the
		/// elements' texts, none of which in the build records them, so null (nothing known).
		/// </summary>
		internal List<FontSettings.UsedFontAndRangeInfo> UsedFontAndRangesInfos { get; private set; }
}
}
