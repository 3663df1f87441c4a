using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.NativeElement
{
	/// <summary>
	/// The code of the user types that HTML5 controls read (the visual manager's count registers them): the block that
	/// declares a variable of each type, so that each type is in the application, with its GVL and caller (see the base).
	/// </summary>
	class NativeElementUserDefTypesLanguagemodel : NativeElementUserDefTypesLanguagemodelBase
	{
		internal NativeElementUserDefTypesLanguagemodel(UsedVisualizationVariablesContext context, LanguageModelHelper lmh,
			ILanguageModelBuilderHelper lmbh, IProgramBuilder program)
			: base(context, lmh, lmbh, program)
		{
		}

		internal void Create()
		{
			int i = 0;
			foreach (NativeElementUserDefType type in _context.NativeElementUserDefTypes)
				_program.AddVariableDeclaration(null, VarFlag.NONE, "__userdeftype_" + i++, type.TypeName);
		}
	}
}
