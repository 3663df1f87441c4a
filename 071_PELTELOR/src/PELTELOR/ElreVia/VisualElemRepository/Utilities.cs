using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>Helpers of the repository over the installed libraries and the open library projects.</summary>
	internal static class Utilities
	{
		/// <summary>The installed library of the display name "Title, Version (Company)"; null when none is.</summary>
		internal static IManagedLibrary FindLibraryByDisplayName(string stDisplayName)
		{
			return APEnvironment.ManagedLibraryMgr.GetAllLibraries(true)
				.FirstOrDefault(l => string.Equals(l.DisplayName, stDisplayName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The handle of the open project of the library (its id is the library's title), if one is open.</summary>
		internal static bool ProjectHandleIfOpened(string stLibDisplayName, out int nProjectHandle)
		{
			IManagedLibrary lib = FindLibraryByDisplayName(stLibDisplayName);
			IProject project = lib == null ? null : APEnvironment.Engine.Projects.Projects
				.FirstOrDefault(p => string.Equals(p.Id, lib.Title, StringComparison.OrdinalIgnoreCase) || string.Equals(p.Name, lib.Title, StringComparison.OrdinalIgnoreCase));
			nProjectHandle = project?.Handle ?? -1;
			return project != null;
		}

		/// <summary>
		/// The function blocks of the library that are visual elements (attribute 'VisualElement'),
		/// as the language model has them for the library's open project; none when it is not open.
		/// </summary>
		internal static ISignature[] FindVisualElements(string stLibDisplayName)
		{
			int nProjectHandle;
			if (!ProjectHandleIfOpened(stLibDisplayName, out nProjectHandle))
				return new ISignature[0];
			var elements = new List<ISignature>();
			foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
			{
				if (!typeof(_3S.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid).ObjectType))
					continue;
				foreach (ISignature sign in APEnvironment.LanguageModelMgr.GetPrecompileContext(objectGuid).AllSignatures)
				{
					if (sign.HasAttribute(Attributes.VisualElement) && !elements.Exists(e => string.Equals(e.Name, sign.Name, StringComparison.OrdinalIgnoreCase)))
						elements.Add(sign);
				}
			}
			return elements.ToArray();
		}
	

		/// <summary>The handle of the open project of the id; -1 when none is open.</summary>
		internal static int GetProjectById(string stId) =>
			APEnvironment.Engine.Projects.Projects.FirstOrDefault(p => string.Equals(p.Id, stId, StringComparison.OrdinalIgnoreCase))?.Handle ?? -1;

		/// <summary>The library manager at the top of the project; the empty guid when it has none.</summary>
		internal static Guid GetLibManObjectGuid(int nProjectHandle) =>
			APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle).FirstOrDefault(g =>
			{
				IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g);
				return stub.ParentObjectGuid == Guid.Empty && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType);
			});

		/// <summary>Shows what the consistency checks removed, if they removed anything.</summary>
		internal static void ShowConsistencyMessageBox(List<string> messages)
		{
			if (messages.Count > 0)
				APEnvironment.MessageService.Warning(string.Join(Environment.NewLine, messages));
		}

		/// <summary>
		/// Refuses a profile name (the batch argument at the position) that is empty, or that no
		/// profile (with <paramref name="bExtension"/>: no extension) of the repository has.
		/// </summary>
		internal static void CheckProfileNameAndThrow(string stProfileName, bool bExtension, int nArgument)
		{
			if (string.IsNullOrEmpty(stProfileName))
				throw new ArgumentException(string.Format(Strings.ProfileNameMissing_Pattern, nArgument));
			IEnumerable<IVisualizationProfile> profiles = bExtension ? VisualProfileManager.Singleton.AvailableExtensions : VisualProfileManager.Singleton._AvailableProfiles.ToArray();
			if (!profiles.Any(p => string.Equals(p.Name, stProfileName, StringComparison.OrdinalIgnoreCase)))
				throw new ProfileNotFoundException(stProfileName);
		}

		/// <summary>
		/// Resolves the placeholders just added (by their ids) to each library manager (project handle and
		/// object guid), and the libraries their resolutions depend on; those that resolve to no installed
		/// library are refused together.
		/// </summary>
		internal static void ResolveUnboundPlaceholdersRecursively(Dictionary<Tuple<int, Guid>, List<long>> libUnboundPlaceholderMap)
		{
			var errors = new LibraryErrors();
			foreach (KeyValuePair<Tuple<int, Guid>, List<long>> entry in libUnboundPlaceholderMap)
			{
				var libManager = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(entry.Key.Item1, entry.Key.Item2).Object;
				foreach (long nId in entry.Value)
				{
					if (!(libManager.GetAllLibraries(false)[nId] is IPlaceholderLibManItem placeholder))
						continue;
					if (placeholder.EffectiveResolution == null)
						errors.AddUnresolvedLibrary(placeholder.Name);
					else
						LibraryCollector.CollectDependantLibraries(new[] { placeholder.EffectiveResolution }, errors);
				}
			}
			errors.ThrowIfError();
		}

		/// <summary>Tells the user why an update of the repository failed.</summary>
		internal static void HandleUpdateException(Exception ex)
		{
			APEnvironment.MessageService.Error(ex.Message);
		}

		/// <summary>Starts the HTML5 control editor (a program of its own beside the host's) with the arguments.</summary>
		internal static void StartHtml5Editor(string stArguments)
		{
			string stEditor = System.IO.Path.Combine(_3S.ElreVia.Core.Components.ComponentManager.Singleton.RootFolder, Html5EditorFileName);
			if (!System.IO.File.Exists(stEditor))
			{
				APEnvironment.MessageService.Error(string.Format(Strings.Html5EditorMissing_Pattern, stEditor));
				return;
			}
			System.Diagnostics.Process.Start(stEditor, stArguments);
		}

		private const string Html5EditorFileName = "Html5ControlEditor.exe";
	}
}
