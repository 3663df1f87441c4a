/*
 * Sets up the code generation scaffolding that subclasses share for a native element: a function
 * block, a global variable list and a calling program, all named after the given program. The GVL
 * declares a constant instance named like the program whose type is the function block, and the
 * calling program calls that instance, so the three builders only make sense together.
 */
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;
using System.Collections.Generic;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	class NativeElementUserDefTypesLanguagemodelBase
	{
		protected readonly UsedVisualizationVariablesContext _context;
		protected readonly LanguageModelHelper _lmh;
		protected readonly ILanguageModelBuilderHelper _lmbh;
		protected readonly IPouBuilder _program;
		protected readonly IProgramBuilder _programCaller;
		protected readonly IGVLBuilder _gvl;

		internal NativeElementUserDefTypesLanguagemodelBase(UsedVisualizationVariablesContext context, LanguageModelHelper lmh,
			ILanguageModelBuilderHelper lmbh, IProgramBuilder program)
		{
			Debug.Assert(context != null, "context != null");
			Debug.Assert(lmh != null, "lmh != null");
			Debug.Assert(lmbh != null, "lmbh != null");
			Debug.Assert(program != null, "program != null");

			_context = context;
			_lmh = lmh;
			_lmbh = lmbh;
			_gvl = APEnvironment.CreateGVLBuilder();
			_gvl.Name = program.Name + "GVL";
			_gvl.Initialize(_lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, _gvl.Name, GuidHelper.UUIDVersion.FifthVersion), context.VmoGuid);
			_program = APEnvironment.CreateFunctionBlockBuilder();
			_program.Name = program.Name + "FB";
			// All three GUIDs are name based on the plugin and VMO GUIDs, so they stay stable
			// between builds. This one uses the plain program name, while the GVL and the caller
			// use their own suffixed names.
			_program.Initialize(_lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, program.Name, GuidHelper.UUIDVersion.FifthVersion), context.VmoGuid);
			_programCaller = APEnvironment.CreateProgramBuilder();
			_programCaller.Name = program.Name + "Call";
			_programCaller.Initialize(_lmh.Builder, GuidHelper.CreateNameBasedGuid(Utilities.PluginGuid, context.VmoGuid, _programCaller.Name, GuidHelper.UUIDVersion.FifthVersion), context.VmoGuid);
			// Calls the GVL instance with no inputs or outputs.
			_programCaller.AddStatement(
				null,
				_lmh.Builder.CreateCallStatement(null, _lmbh.Var(program.Name), null, null, new List<IAssignmentExpression>(), new List<IAssignmentExpression>())
				);
			_gvl.AddVariableDeclaration(null, VarFlag.Constant, program.Name, _program.Name);
		}

		protected int GlobalInitCallSlot { get { return 56000; } }
	}
}
