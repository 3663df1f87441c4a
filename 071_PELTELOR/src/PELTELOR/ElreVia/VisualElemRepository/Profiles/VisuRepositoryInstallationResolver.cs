using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisualElemRepository.Profiles
{
	/// <summary>
	/// The placeholders defined for an installation of the repository, and those of them that resolve
	/// to no installed library.
	/// </summary>
	internal class VisuRepositoryInstallationResolver
	{
		public static VisuRepositoryInstallationResolver Singleton { get; } = new VisuRepositoryInstallationResolver();

		private readonly Dictionary<string, string> _defined = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);

		private readonly List<string> _failed = new List<string>();

		/// <summary>Defines the placeholders; a definition that names no installed library fails.</summary>
		public void DefinePlaceholders(LibraryPlaceholderDefinitions definitions)
		{
			foreach (KeyValuePair<string, string> definition in definitions._Definitions)
			{
				_defined[definition.Key] = definition.Value;
				if (Utilities.FindLibraryByDisplayName(definition.Value) == null && !_failed.Contains(definition.Key))
					_failed.Add(definition.Key);
			}
		}

		public bool AnyResolutionFailed => _failed.Count > 0;

		/// <summary>The placeholders that failed, with the library each was defined as.</summary>
		public string FailedPlaceholderResolution => string.Join(", ", _failed.ConvertAll(p => p + " (" + _defined[p] + ")"));

		public void ResetFailedResolutions() => _failed.Clear();

		/// <summary>Ends an installation: its definitions no longer hold.</summary>
		internal void UndefinePlaceholders() => _defined.Clear();
	}

	/// <summary>The scope of an installation with its placeholder definitions; its end undefines them.</summary>
	internal sealed class DuringInstallationHelper : System.IDisposable
	{
		public DuringInstallationHelper(LibraryPlaceholderDefinitions definitions)
		{
		}

		public void Dispose() => VisuRepositoryInstallationResolver.Singleton.UndefinePlaceholders();
	}
}
