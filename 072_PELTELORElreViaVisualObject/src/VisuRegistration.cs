using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>A visualization that the visual manager registers (or the manager itself): where it is, how it is used, its block's name.</summary>
	internal class VisuRegistrationObject
	{
		internal VisuRegistrationObject(IMetaObjectStub visu, VisualUsageType usageType, Guid gdApplication)
		{
			ProjectHandle = visu.ProjectHandle;
			ObjectGuid = visu.ObjectGuid;
			Name = visu.Name;
			UsageType = usageType;
			ApplicationGuid = gdApplication;
		}

		internal int ProjectHandle { get; }

		internal Guid ObjectGuid { get; }

		internal string Name { get; }

		internal VisualUsageType UsageType { get; }

		internal Guid ApplicationGuid { get; }

		/// <summary>The name of the visualization's block: Main gives Main__vis.</summary>
		internal string PouName => Common.GetVisuTypename(Name);
	}

	/// <summary>The visualizations of one before-compile run: those the clients show (to register) and all that are used.</summary>
	internal class VisuRegistrationCollection
	{
		internal List<VisuRegistrationObject> VisusToRegister { get; } = new List<VisuRegistrationObject>();

		internal List<VisuRegistrationObject> UsedVisus { get; } = new List<VisuRegistrationObject>();
	}

	/// <summary>
	/// The registration code of the visual manager: the GVL with an instance of each visualization to register
	/// (which the start visualization's code names, __VisuInitInstance__vis.inst&lt;Visu&gt;__vis) and the block that
	/// names the registered visualizations, image pools and text lists and the visualization profile the code needs.
	/// </summary>
	internal class VisuRegistrationCodeGeneration
	{
		internal VisuRegistrationCodeGeneration(GenericFbDescription fbDesc, Guid guidRegisterGVL, VisuRegistrationCollection registrations, string stMessageGuidPragma,
			bool bForDownload, string[] visusInfo, string[] imagepoolRegistrations, string[] textlistRegistrations, bool bBeforeCompile, ILibraryIdentifiers idents, long lNecessaryProfileId)
		{
			StringBuilder sb = new StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(sb, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true, Indent = true }))
			{
				var instances = new DeclarationHelper(false);
				foreach (VisuRegistrationObject visu in registrations.VisusToRegister)
					instances.AddVariable(Operator.VarGlobal, visu.PouName, "inst" + visu.PouName);
				TextualLanguageModelUtils.WriteGlobalVarList(writer, guidRegisterGVL, "__VisuInitInstance__vis", instances, stMessageGuidPragma, string.Empty, VisuSignatureFlag.LinkAlways);

				var names = new DeclarationHelper(false);
				names.AddVariable(Operator.None, "LINT", "lNecessaryProfileId", lNecessaryProfileId.ToString());
				AddNames(names, "asVisus", registrations.VisusToRegister.Select(v => v.Name).Concat(visusInfo).ToArray());
				AddNames(names, "asImagePools", imagepoolRegistrations);
				AddNames(names, "asTextLists", textlistRegistrations);
				string stInterface = stMessageGuidPragma + Environment.NewLine + "FUNCTION_BLOCK " + fbDesc.FbName + Environment.NewLine + names.GetText();
				VisualManagerObject.WritePou(writer, fbDesc.PouGuid, fbDesc.FbName, stInterface, string.Empty, null);
			}
			LanguageModelEntry = sb.ToString();
		}

		/// <summary>The GVL and the block as the host's language-model XML.</summary>
		internal string LanguageModelEntry { get; }

		private static void AddNames(DeclarationHelper declarations, string stVariable, string[] names)
		{
			if (names.Length == 0)
				return;
			declarations.AddVariable(Operator.None, string.Format("ARRAY[0..{0}] OF STRING", names.Length - 1), stVariable,
				"[" + string.Join(", ", names.Select(n => "'" + n.Replace("'", "$'") + "'")) + "]");
		}
	}

	/// <summary>Where a variable's type is declared: the declaring signature, the variable (if it is one) and its type.</summary>
	internal class DeclarationInfo
	{
		internal DeclarationInfo(ISignature signDeclarer, IVariable optVariable, ICompiledType type)
		{
			SignDeclarer = signDeclarer;
			OptVariable = optVariable;
			Type = type;
		}

		internal ISignature SignDeclarer { get; }

		internal IVariable OptVariable { get; }

		internal ICompiledType Type { get; }
	}

	/// <summary>A variable that a visualization reads through an input of its interface, and its global access path through the frames.</summary>
	internal class VarInputVariableInfo
	{
		internal VarInputVariableInfo(IMetaObjectStub visualization, string stInputVariableName, string stGlobalParameterAccess)
		{
			Visualization = visualization;
			InputVariableName = stInputVariableName;
			GlobalParameterAccess = stGlobalParameterAccess;
		}

		internal IMetaObjectStub Visualization { get; }

		internal string InputVariableName { get; }

		internal string GlobalParameterAccess { get; }
	}

	/// <summary>A frame's visualization with the parameters it passes, the frame element's id and (-1: none) its index in a frame's list.</summary>
	internal class FrameVisualizationReferenceInfo : IFrameVisualizationReferenceInfo
	{
		private readonly List<IFrameParameterAssignmentInfo> _parameters;

		internal FrameVisualizationReferenceInfo(string stVisualizationReference, int nElementId, int nRefListIndex, IEnumerable<IFrameParameterAssignmentInfo> parameters)
		{
			VisualizationReference = stVisualizationReference;
			ElementId = nElementId;
			RefListIndex = nRefListIndex;
			_parameters = parameters.ToList();
		}

		public string VisualizationReference { get; }

		public IEnumerable<IFrameParameterAssignmentInfo> VisualizationParameters => _parameters;

		internal int ElementId { get; }

		internal int RefListIndex { get; }

		/// <summary>A copy with copies of the parameters, whose values may be replaced without changing these.</summary>
		public object Clone() => new FrameVisualizationReferenceInfo(VisualizationReference, ElementId, RefListIndex,
			_parameters.Select(p => (IFrameParameterAssignmentInfo)new FrameParameterAssignmentInfo(p.Parameter, p.Value)));
	}
}
