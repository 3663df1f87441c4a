using System;
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>What the visual manager's count of used variables works in: the language model it fills and the manager (VMO).</summary>
	internal class UsedVisualizationVariablesContext
	{
		internal UsedVisualizationVariablesContext(LanguageModelHelper lmh, Guid applicationGuid, int nProjectHandle, Guid vmoGuid)
		{
			VmoGuid = vmoGuid;
			LMH = lmh;
			AppGuid = applicationGuid;
			ProjectHandle = nProjectHandle;
			PCC = APEnvironment.LanguageModelMgr.GetPrecompileContext(applicationGuid);
		}

		/// <summary>The visual manager object's guid.</summary>
		internal Guid VmoGuid { get; }

		/// <summary>The language model the count's program of user types goes into.</summary>
		internal LanguageModelHelper LMH { get; }

		/// <summary>The application the manager is below.</summary>
		internal Guid AppGuid { get; }

		internal int ProjectHandle { get; }

		/// <summary>The application's precompile context: the declarations of the variables counted.</summary>
		internal IPreCompileContext PCC { get; }

		/// <summary>The visualization counted at the top (a client's), whose instance the global access paths start at.</summary>
		internal IMetaObjectStub TopLevelVisu { get; set; }

		/// <summary>The POU names of the visualizations on the way down the frames (a frame that shows one of them again is not followed).</summary>
		internal Stack<string> ReferenceStack { get; } = new Stack<string>();

		/// <summary>The frames on the way down that pass parameters, with their parameters replaced by the outer frames' values.</summary>
		internal Stack<IFrameVisualizationReferenceInfo> ParameterStack { get; } = new Stack<IFrameVisualizationReferenceInfo>();

		/// <summary>Each variable's full path and its count (an int: a table's or chart's variable counts for its values).</summary>
		internal Hashtable AllVariables { get; } = new Hashtable();

		/// <summary>The visualizations visited, by POU name and frame parameters.</summary>
		internal Dictionary<string, object> VisitedReferences { get; } = new Dictionary<string, object>();

		/// <summary>The user types the HTML5 controls read, in the order registered.</summary>
		internal List<NativeElementUserDefType> NativeElementUserDefTypes { get; } = new List<NativeElementUserDefType>();

		/// <summary>Registers the type (once per access path) that an HTML5 control reads through the access.</summary>
		internal void AddUserDefType(ISignature signDeclarer, string stTypeName, string stParameterAccess)
		{
			if (NativeElementUserDefTypes.Exists(t => t.ParameterAccess == stParameterAccess))
				return;
			NativeElementUserDefTypes.Add(new NativeElementUserDefType(signDeclarer, stTypeName, stParameterAccess));
		}
	}

	/// <summary>A user type an HTML5 control reads: where it is declared, its qualified name, the variable read.</summary>
	internal class NativeElementUserDefType
	{
		internal NativeElementUserDefType(ISignature signDeclarer, string stTypeName, string stParameterAccess)
		{
			SignDeclarer = signDeclarer;
			TypeName = stTypeName;
			ParameterAccess = stParameterAccess;
		}

		internal ISignature SignDeclarer { get; }

		internal string TypeName { get; }

		internal string ParameterAccess { get; }
	}
}
