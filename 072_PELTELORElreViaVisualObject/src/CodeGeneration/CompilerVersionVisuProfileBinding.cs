using System;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// The binding of a visualization's code to the visualization profile it was generated for: compiled from a library into
	/// a project, the block gives an error where the project's visualizations were built for other profiles.
	/// </summary>
	internal static class CompilerVersionVisuProfileBinding
	{
		/// <summary>The check of the visualization's block (name__vis) against its profile compatibility; none where it names none.</summary>
		internal static IStatement GetCompilerVersionBinding(ILibraryIdentifiers identifiers, LanguageModelHelper lmHelp, Guid objectGuid)
		{
			int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			var visualObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as VisualObject;
			if (visualObject == null || visualObject.ProfileCompatibilityId < 0)
				return lmHelp.CreateSequenceStatement();
			return StructuralLanguageModelUtils.GetProfileCompatibilityError(visualObject.MetaObject.Name + "__vis", visualObject.ProfileCompatibilityId, lmHelp);
		}
	}
}
