using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _3S.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Restores an archive item (a profile or an extension, its files zipped, the item id its name)
	/// into a repository source: the steps are the same for both, the derived helpers give each step's work.
	/// </summary>
	internal abstract class ExtractionHelpBase
	{
		private readonly string _stArchiveItemId;

		private readonly Stream _stream;

		private readonly IExtractProjectArchiveNotifyHandler _notifyHandler;

		protected ExtractionHelpBase(string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			_stArchiveItemId = archiveItemId ?? throw new ArgumentNullException("archiveItemId");
			_stream = stream ?? throw new ArgumentNullException("stream");
			_notifyHandler = notifyHandler;
		}

		/// <summary>
		/// Restores the item into the source: one of its name already there is replaced when the user agrees
		/// (false when not); the base library the profile names must be installed; what the consistency check
		/// removes is shown. Gives whether the profile is in the source afterwards.
		/// </summary>
		public bool Extract(RepositorySource src)
		{
			IRepositoryProfile existing = FindExistingByName(src, _stArchiveItemId);
			if (existing != null)
			{
				PromptOverwriteResult answer = _notifyHandler.PromptOverwrite(_stArchiveItemId, string.Format(OverwriteMsgPattern, _stArchiveItemId, src.Name));
				if (answer == PromptOverwriteResult.No || answer == PromptOverwriteResult.NoToAll)
					return false;
				DeleteExisting(src, existing.VisualizationProfile);
			}
			string stFolder = DestinationFolder(src, _stArchiveItemId);
			ArchiveCategoryUtils.ExtractZippedFolderStructure(stFolder, _stream);
			Version visuElemBaseVersion;
			if (DetermineVisuElemBaseVersionOfExtractedProfile(stFolder, out visuElemBaseVersion)
				&& !APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).Any(l => string.Equals(l.Title, "VisuElemBase", StringComparison.OrdinalIgnoreCase) && l.Version == visuElemBaseVersion))
				throw new LibraryNotInstalledException("VisuElemBase, " + visuElemBaseVersion);
			ICollection<string> removed = ConsistencyCheck(src, _stArchiveItemId);
			if (removed != null)
				Utilities.ShowConsistencyMessageBox(removed.ToList());
			return GetProfileAfterExtraction(src, _stArchiveItemId) != null;
		}

		/// <summary>The folder the item's files are restored into.</summary>
		protected abstract string DestinationFolder(RepositorySource src, string name);

		/// <summary>The question before one of the name is replaced ({0}: the name, {1}: the source).</summary>
		protected abstract string OverwriteMsgPattern { get; }

		/// <summary>What the check removed (or found wrong); null when nothing.</summary>
		protected abstract ICollection<string> ConsistencyCheck(RepositorySource src, string name);

		protected abstract void DeleteExisting(RepositorySource src, IVisualizationProfile profile);

		/// <summary>The version of VisuElemBase that the restored profile names; false when it names none.</summary>
		protected abstract bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion);

		protected abstract IRepositoryProfile FindExistingByName(RepositorySource src, string name);

		protected abstract VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name);
	}
}
