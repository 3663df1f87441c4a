using _3S.ElreVia.Core.LanguageModel;
using System.Diagnostics;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The language-model variant of the structure instances used by several elements: their member
	/// assignments come out as statements of the generated method.
	/// </summary>
	internal class MultipleUsageInstances : MultipleUsageInstances_Base
	{
		internal MultipleUsageInstances(IUniqueNameProvider namesProv, CodeGenContext context)
			: base(namesProv, context)
		{
		}

		/// <summary>
		/// The member assignments of the shared instances, for the given method of the visu FB. No part of the
		/// code generation registers a shared instance, so the sequence stays empty.
		/// </summary>
		internal IStatement GetAssignments(Method method)
		{
			Debug.Assert(method != null, "method != null");
			return _context.LMHelp.CreateSequenceStatement();
		}
	}
}
