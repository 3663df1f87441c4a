/*
 * Builds the language model for a program that registers data source frames. The constructor
 * builds the visualization frame call tree and updates each root node with the data sources.
 * Create then adds declarations, the implementation and init attributes to the program. The
 * interface step runs before the implementation step because it computes the frame count, and the
 * same name-to-variable dictionary is passed to both steps.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.DataSourcesObject;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Linq;

namespace PELTELOR.ElreVia.VisualObject.DataSourcesSupport
{
	using FrameDict = Dictionary<String, VarInfo>;

	/// <summary>
	/// Language Model für das ContextSensitive-Programm (also die Programm-Instanzen der Datasources)
	/// sowie die Initialisierung der Datasources im allgemeinen
	/// </summary>
	class DatasourcesLanguageModelContextSensitive
	{
		/// <summary>
		/// One root per visualization of the data source application. The array is empty when
		/// CreateFrameTable finds an HTML5 display variant, and then no declarations or
		/// implementation are generated.
		/// </summary>
		private readonly IVisualCallTreeNode[] _callTreeNodes;
		private readonly LanguageModelHelper _lmh;
		private readonly IEnumerable<IDataSourceObject> _dataSources;
		private readonly Program _program;

		internal DatasourcesLanguageModelContextSensitive(Int32 projectHandleDataSources, Guid objectGuidDataSources, IEnumerable<IDataSourceObject> dataSources, ILanguageModelBuilder6 lmBuilder)
		{
			var algorithms = new CachingVisualizationAlgorithmHelper();

			_callTreeNodes = CommonDatasources.CreateFrameTable(projectHandleDataSources, objectGuidDataSources, algorithms);

			_lmh = new LanguageModelHelper(lmBuilder, Utilities.GetApplicationGuid(projectHandleDataSources, objectGuidDataSources), objectGuidDataSources, projectHandleDataSources);

			_dataSources = dataSources;

			_program = new Program("__datasourcesFrameVisualCallTree");
			// The GUID is name based (version 5) on the plugin GUID, the data sources object and a
			// fixed name, so the same data sources object always gets the same program identity.
			_program.LanguageModelGuid = GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, objectGuidDataSources, "__FrameVisualCallTreeProgramGuid", GuidHelper.UUIDVersion.FifthVersion);

			// The nodes are updated with the data sources here, before Create counts or declares
			// anything from the tree.
			foreach (var node in _callTreeNodes)
			{
				node.Update(dataSources);
			}

		}

		private void AddTopLevelAndInitcallAttributes()
		{
			_program.AddAttribute("call_after_global_init_slot", 500.ToString());
			_program.AddAttribute("global_init_slot", 500.ToString());
			_program.AddAttribute("online_change_slot", "2500");
			_program.AddAttribute(CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L.ToString());
		}

		/// <summary>
		/// Creates a Language Model
		/// </summary>
		/// <returns>The created Language Model or null when there are no datasources attached</returns>
		internal ILanguageModel Create()
		{
			// Without data sources on GE_V35_12 compilers, no model is produced. Otherwise a
			// program is emitted, even if it only has attributes.
			if (CompilerVersions.GE_V35_12 && !_dataSources.Any())
				return null;

			FrameDict itemName2Var = new FrameDict();
			int frameData;

			// frameData comes back as the summed frame count and is later passed to the frame
			// manager as the array size.
			FillFrameManagerInterface(itemName2Var, out frameData);
			FillFrameManagerImplementation(itemName2Var, frameData);

			AddTopLevelAndInitcallAttributes();

			_program.AddToLanguageModel(_lmh.Builder, _lmh.LanguageModel, false);

			return _lmh.LanguageModel;
		}

		private void FillFrameManagerImplementation(FrameDict itemName2Var, int frameData)
		{
			// This is the same guard as in the interface step, so the implementation only refers
			// to arrays that were actually declared.
			if (_dataSources.Any() && (_callTreeNodes != null) && (_callTreeNodes.Length != 0))
			{
				ISequenceStatement2 resultSeq = _lmh.Builder.CreateSequenceStatement(null);

				foreach (var visualCallTreeNode in _callTreeNodes)
				{
					visualCallTreeNode.FillImplementation(resultSeq, _lmh, itemName2Var);
				}

				// frame manager initialization code
				var initCall = _lmh.CreateMethodCallStatement(_lmh.CreateVarExpr("g_DatasourcesFrameManager"),
					"Initialize",
					_lmh.CreateAdrOfVar("__arrFrameData"), _lmh.LIT(frameData));
				// Initialization runs after the per-node code and receives the address of
				// __arrFrameData and its element count.
				resultSeq.AddStatement(initCall);

				// Sourcecode für {IF defined(g_ElemDatasourcesItf)} ...
				var datasourceAttributeVarExpr = _lmh.CreateVarExpr("g_ElemDatasourcesItf");
				var condition = _lmh.Builder6.CreateDefinedExpression(null, _lmh.Builder6.CreateVariableReference(null, datasourceAttributeVarExpr));
				// The variable expression is already used in the condition, so a duplicate is
				// assigned rather than the same node.
				var ifst = _lmh.CreateSequenceStatement(null,
					_lmh.Builder.CreateAssignmentStatement(null, _lmh.Duplicate<IExpression>(datasourceAttributeVarExpr), _lmh.CreateVarExpr("g_Datasources")),
					// FrameManager-Zeiger setzen
					_lmh.Builder.CreateAssignmentStatement(null, _lmh.CreateVarExpr("g_ElemDatasourcesFrameManagerItf"), _lmh.CreateVarExpr("g_DatasourcesFrameManager"))
					);
				resultSeq.AddStatement(_lmh.Builder.CreatePragmaIfStatement(null, condition, ifst, null));

				_program.Implementation = resultSeq;
			}
		}

		private void FillFrameManagerInterface(FrameDict itemName2Var, out int frameData)
		{
			frameData = 0;

			if (_dataSources.Any() && (_callTreeNodes != null) && (_callTreeNodes.Length != 0))
			{
				int registrations = 0;
				foreach (var visualCallTreeNode in _callTreeNodes)
				{
					// The counts accumulate over all roots. For example, roots with 2 and 3 frames
					// give frameData 5, so the array is declared as ARRAY[0..4].
					visualCallTreeNode.CountFrameData(ref frameData, ref registrations);
				}

				var dataFrameDataVar = VarInfo.Create("__arrFrameData", string.Format("ARRAY[0..{0}] OF {1}", frameData - 1, "Datasources.FrameRegistrationData"));
				_program.DeclareVariable(dataFrameDataVar);

				var replacementInfoVar = VarInfo.Create("__arrReplacementInfo", string.Format("ARRAY[0..{0}] OF {1}", registrations - 1, "Datasources.IDatasources.ReplacementInfo"));
				_program.DeclareVariable(replacementInfoVar);

				var declaredVariables = new List<VarInfo>();
				foreach (var visualCallTreeNode in _callTreeNodes)
				{
					visualCallTreeNode.FillDeclarations(declaredVariables, _lmh, itemName2Var);
				}
				_program.DeclareVariables(declaredVariables);
			}
		}

		public ILanguageModel LanguageModel { get { return _lmh.LanguageModel; } }
	}
}
