using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>Checks the generated code makes at build time on the blocks of other visualizations.</summary>
	internal static class StructuralLanguageModelUtils
	{
		/// <summary>
		/// The error, at build time, where the referenced visualization's block names a profile compatibility
		/// (visuattr_hasprofilecompatibility) other than the referencing visualization's.
		/// </summary>
		internal static IStatement GetProfileCompatibilityError(string stVisuTypeName, int nProfileCompatibilityId, LanguageModelHelper lmHelp)
		{
			ILanguageModelBuilder3 builder = lmHelp.Builder;
			IExpression hasCompatibility = lmHelp.CreatePouHasAttribute(stVisuTypeName, "visuattr_hasprofilecompatibility");
			IExpression sameCompatibility = lmHelp.CreatePouHasAttribute(stVisuTypeName, Attributes.GeneratedVisuAttributes.GetProfileCompatibilityAttribute(nProfileCompatibilityId));
			IExpression condition = builder.CreatePragmaOperatorExpression(null, Operator.And, hasCompatibility,
				builder.CreatePragmaOperatorExpression(null, Operator.Not, sameCompatibility));
			IStatement message = lmHelp.CreateMessageStatement(string.Format("The visualization {0} was built for other visualization profiles.", stVisuTypeName), Severity.Error, true);
			return builder.CreatePragmaIfStatement(null, condition, lmHelp.CreateSequenceStatement(message), null);
		}
	}
}
