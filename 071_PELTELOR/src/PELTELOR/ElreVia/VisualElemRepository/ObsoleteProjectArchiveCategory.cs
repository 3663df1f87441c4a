using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using _3S.ElreVia.Compression;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Controls;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Project archive category for visualization profile sources.
	/// </summary>
   [TypeGuid("{676094E5-7793-40e2-B152-23D7405508BB}")]
	public class ObsoleteProjectArchiveCategory : IProjectArchiveCategory
	{
		#region IProjectArchiveCategory Members
		/// <summary>
		/// The categories name.
		/// </summary>
		public string Name
		{
			get{return Strings.ArchiveRepos_Name;}
		}

		/// <summary>
		/// The categories description.
		/// </summary>
		public string Description
		{
			get{return Strings.ArchiveRepos_Description;}
		}

		/// <summary>
		/// True, if this category should be preselected, when archiving. (Internal profiles should be unselected)
		/// </summary>
		public bool SelectByDefault
		{
			get { return false;}
		}

		/// <summary>
		/// Gets a list of archive item ids for the project
		/// </summary>
		/// <seealso cref="_3S.ElreVia.ProjectArchive.IProjectArchiveCategory.GetArchiveItemDisplayName"/>
		/// <param name="nProjectHandle">The handle of the project to get archive item IDs for</param>
		/// <returns>A list with archive item IDs</returns>
		public System.Collections.Generic.IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// We do no longer support extracting visualization profiles.
			return new String[0];
		}

		/// <summary>
		/// Gets the description of an archive item.
		/// </summary>
		/// <seealso cref="_3S.ElreVia.ProjectArchive.IProjectArchiveCategory.GetArchiveItemIds"/>
		/// <param name="stArchiveItemId">The archive item ID to get the description for</param>
		/// <returns>The items description</returns>
   		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			ArchiveId id = new ArchiveId(stArchiveItemId);
			return id.RepositoryName;
		}

		/// <summary>
		/// Saves an archive item.
		/// </summary>
		/// <param name="nProjectHandle"><see cref="ProjectArchiveObject.ProjectHandle">The handle of the project</see></param>
		/// <param name="stArchiveItemId">The id of the archive item</param>
		/// <param name="stream">Stream into which to save the data</param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			ArchiveId id = new ArchiveId(stArchiveItemId);
			byte[] zippedFolderStructure = ArchiveCategoryUtils.CreateZippedFolderStructure(id.RepositoryPath);
			stream.Write(zippedFolderStructure, 0, zippedFolderStructure.Length);
		}

		/// <summary>
		/// Extracts an archive item.
		/// Is called per item and per category.
		/// </summary>
		/// <param name="stProjectFilePath">The project file to extract to.</param>
		/// <param name="stArchiveItemId">The <see cref="GetArchiveItemIds">id of the archive item</see>.</param>
		/// <param name="stream">The data to extract</param>
		/// <param name="notifyHandler">The notify handler that is used to notify about extraction state changes.</param>
		/// <returns>true, if the archive item was extracted. false, when the user canceled this item (in this case, the archiving can continue)</returns>
		/// <exception cref="ArchiveAbortException">System.Exception - In case of critical errors when the project cannot be extracted</exception>
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			ArchiveId id = new ArchiveId(stArchiveItemId);
			IRepositorySource src = ArchiveCategoryUtils.GetSourceByName (id.RepositoryName);
			if (src != null)
			{
				// Only an already existing source of the same name triggers the prompt.
				PromptOverwriteResult result = notifyHandler.PromptOverwrite(
					id.RepositoryName, String.Format(Strings.ArchiveRepos_OverwritingExistingRepository, id.RepositoryName));
				switch (result)
				{
					case PromptOverwriteResult.No:
						return false;
					// NoToAll still reports the item as handled, so the overall extraction
					// continues without replacing this source.
					case PromptOverwriteResult.NoToAll:
						return true;
				}
				// Any other answer removes the existing source before its folder is overwritten.
				APEnvironment.VisualElementRepository.Sources.RemoveRepositorySource(src, true);
			}
			string path = id.RepositoryPath;
			// An existing source is restored into its own folder rather than the path stored in
			// the archive id.
			if (src != null)
				path = src.RootFolder;
			ArchiveCategoryUtils.ExtractZippedFolderStructure(path, stream);
			InsertExtractedRepository (id, path);
			return true;
		}

		/// <summary>
		/// Is called after ExtractArchiveItem was called for every archive item of the specified project data. 
		/// Can be implemented to do some additional steps when every item was extracted.
		/// Is called once per category.
		/// </summary>
		/// <param name="stProjectFilePath">The project file to extract to.</param>
		/// <param name="stArchiveItemIds">The archive item ids (in case of visu profiles or extensions) of every archive item which <b>was extracted</b> from the project</param>
		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
			// Runs only after every item is extracted, so every restored source already exists and
			// can be moved.
			DoOrderRepositories (stArchiveItemIds); 
		}
		#endregion

		/// <summary>
		/// Inserts the extracted profile into the repository.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <param name="stPath">The destination path.</param>
		private void InsertExtractedRepository (ArchiveId id, string stPath)
		{
			APEnvironment.VisualElementRepository.Sources.AddRepositorySource(id.RepositoryName, stPath, id.Internal);
		}

		private void DoOrderRepositories (string[] stArchiveItemIds)
		{
			ArchiveId[] ids =  new ArchiveId[stArchiveItemIds.Length];
			for (int i = 0; i < stArchiveItemIds.Length; i++)
				ids[i] = new ArchiveId(stArchiveItemIds[i]);
			// Sorting by ascending order number means each source is moved after the ones that
			// belong before it, so earlier moves are not shifted by later ones.
			Array.Sort(ids, ArchiveIdSortAscending);
			foreach (ArchiveId id in ids)
			{
				IRepositorySource src = ArchiveCategoryUtils.GetSourceByName (id.RepositoryName);
				if (src != null)
				{
					// Names that no longer resolve to a source are skipped.
					APEnvironment.VisualElementRepository.Sources.MoveRepositorySource(src, id.OrdnerNumber);
				}
			}
		}

		private int ArchiveIdSortAscending(ArchiveId id1, ArchiveId id2)
		{
			Debug.Assert(id1 != null && id2 != null);
			// Subtraction is fine for small positions but can overflow for values far apart.
			return id1.OrdnerNumber - id2.OrdnerNumber;
		}

		/// <summary>
		/// Archive item id encoding a repository name, path, internal flag and order number as four
		/// '|'-separated fields, e.g. "Lib|C:\\R|False|2".
		/// </summary>
		internal class ArchiveId
		{
			private string _stId;
			private string _stReposName;
			private string _stReposPath;
			private int _iOrder;
			private bool _bInternal;

			public ArchiveId(string stId)
			{
				if (stId == null)
				{
					throw new ArgumentNullException("stId");
				}

				_stId = stId;

				// Parse also throws FormatException on a malformed flag or number in the third or
				// fourth field.
				if (!Parse())
				{
					throw new ArgumentException("stId");
				}
			}

			public ArchiveId(string stReposName, string stReposPath, bool bInternal, int iOrder)
			{
				if (stReposName == null)
				{
					throw new ArgumentNullException("stReposName");
				}
				if (stReposName == null)
				{
					throw new ArgumentNullException("stReposPath");
				}

				_stReposPath = stReposPath;
				_stReposName = stReposName;
				_bInternal = bInternal;
				_iOrder = iOrder;

				Fill();
			}

			public string ArchiveItemId
			{
				get { return _stId; }
			}

			public string RepositoryName
			{
				get { return _stReposName; }
			}

			public string RepositoryPath
			{
				get { return _stReposPath; }
			}

			public bool Internal
			{
				get { return _bInternal; }
			}

			public int OrdnerNumber
			{
				get { return _iOrder; }
			}

			private void Fill()
			{
				// Each field is escaped for '|' so separators inside a name or path do not split
				// it on parsing.
				char[] spec = new char[] {'|'};
				StringBuilder build = new StringBuilder();
				build.Append(EscapeHelper.Escape(_stReposName, spec));
				build.Append('|');
				build.Append(EscapeHelper.Escape(_stReposPath, spec));
				build.Append('|');
				build.Append(EscapeHelper.Escape(_bInternal.ToString(), spec));
				build.Append('|');
				build.Append(EscapeHelper.Escape(_iOrder.ToString(), spec));
				
				// The whole id is escaped for path characters, so Parse unescapes before
				// splitting.
				_stId = EscapeHelper.EscapePathChars(build.ToString());
			}

			private bool Parse()
			{
				// Extra fields beyond the fourth are ignored.
				string[] tokens = EscapeHelper.Unescape(_stId).Split('|');
				if (tokens.Length < 4)
				{
					return false;
				}

				_stReposName = tokens[0];
				_stReposPath = tokens[1];
				_bInternal = Boolean.Parse(tokens[2]);
				_iOrder = Int32.Parse(tokens[3]);
				return true;
			}
		}
	}
}
