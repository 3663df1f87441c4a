using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.WorkspaceObject;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	/// <summary>
	/// Functions that extend ELREVIA functionality.
	/// </summary>
	public static class CompilerHelper
	{
		/// <summary>
		/// Sets the compiler version to latest.
		/// </summary>
		/// <param name="compiler">The compiler.</param>
		/// <returns><code>true</code> if the compiler version changed; otherwise <code>false</code>.</returns>
		public static bool SetCompilerVersionLatest(ICompilerVersionManager7 compiler)
		{
			if (compiler != null)
			{
				// Max relies on Version ordering; an empty version list makes Max throw.
				var latestVersion = compiler.AvailableCompilerVersions.Max();
				// Only switches when the project does not already use the highest available
				// version.
				if (compiler.CompilerVersionToUse(APEnvironment.PrimaryProjectHandle).CompareTo(latestVersion) != 0)
				{
					return SetCompilerVersion(latestVersion, compiler);
				}
			}
			return false;
		}

		/// <summary>
		/// Sets the compiler version using the specified <paramref name="version"/>.
		/// </summary>
		/// <param name="version">The version.</param>
		/// <param name="compiler">The compiler.</param>
		/// <returns><c>true</c> if the compiler version was set; otherwise <c>false</c>.</returns>
		public static bool SetCompilerVersion(Version version, ICompilerVersionManager7 compiler)
		{
			IProject5 project = APEnvironment.PrimaryProject;
			// The version is applied only if the project has a workspace object to hold the
			// options and the version is offered.
			if (project != null
				&& APEnvironment.ObjectMgr.ExistsObject(project.Handle, ObjectGuids.Elrevia.WorkspaceObject)
				&& compiler.AvailableCompilerVersions.Contains(version))
			{
				compiler.SetCompilerVersion(version);
				IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToModify(project.Handle, ObjectGuids.Elrevia.WorkspaceObject);
				// The project option storage is serialized so the new compiler choice is written
				// into the workspace object and persists with the project.
				var ms = new MemoryStream();
				SystemInstances.OptionStorage.Save(OptionRoot.Project, ms);
				ms.Close();
				(obj.Object as IWorkspaceObject).OptionData = ms.ToArray();
				APEnvironment.ObjectMgr.SetObject(obj, true, null);
				// The language model is cleared so it is rebuilt for the new compiler version.
				compiler.ClearLanguageModel();
			}
			// Reports the effective version even when nothing was changed above, so a version
			// already in use returns true.
			return compiler.CompilerVersionToUse(APEnvironment.PrimaryProjectHandle) == version;
		}
	}
}
