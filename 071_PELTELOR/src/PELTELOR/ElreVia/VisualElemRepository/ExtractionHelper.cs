/*
 * Two extraction helpers plug into ExtractionHelpBase, one for visualization profiles and one for
 * visualization extensions. Each supplies the destination folder, overwrite message, consistency
 * check, lookup, deletion and reload steps for its kind of repository content. Folders and
 * existing items are resolved through ArchiveCategoryUtils, and deletion goes through
 * APEnvironment.VisualElementRepository. Consistency checks return the offending entries, or null
 * when nothing was found. Only the profile helper reads a visuelembase library version from the
 * extracted content.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using _3S.ElreVia.Compression;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	internal class ExtractionHelpVisuProfile : ExtractionHelpBase
	{
		internal ExtractionHelpVisuProfile( string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
			: base(archiveItemId, stream, notifyHandler) {}


		protected override string DestinationFolder(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");
			
			return ArchiveCategoryUtils.ProfileFolder(src.RootFolder, name);
		}

		protected override string OverwriteMsgPattern
		{
			get
			{
				return Strings.ArchiveRepos_OverwritingExistingRepositoryProfile;
			}
		}


		/// <summary>
		/// The name parameter is not used: the check runs on the whole source by its root folder
		/// and name, and it returns the entries reported for removal only when the check fails.
		/// </summary>
		protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			
			string[] strsToBeRemoved;
			if (!APEnvironment.VisualElementRepository.CheckConsistency(src.RootFolder, src.Name, out strsToBeRemoved))
			{
				return strsToBeRemoved;
			}
			return null;
		}

		protected override void DeleteExisting(RepositorySource src, IVisualizationProfile profile)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(profile != null, "profile != null");

			APEnvironment.VisualElementRepository.DeleteProfile(src, profile.Name);
		}

		/// <summary>
		/// Reads the extracted profileinfo file as a ProfileInformation object; when that file is
		/// missing the result is false with version 0.0.0.0.
		/// </summary>
		protected override bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion)
		{
			bool bRetValue = false;
			visuElemBaseVersion = new Version(0, 0, 0, 0);
			string stProfileInfoXmlFile = Path.Combine(stExtractedContentFolder, "profileinfo");
			if (!AuthFile.Exists(stProfileInfoXmlFile))
			{
				return false;
			}

			using (AuthFileStream strm = new AuthFileStream(stProfileInfoXmlFile, FileMode.Open, FileAccess.Read))
			{
				// Any failure while loading or scanning is swallowed, so the method returns
				// whatever was found before the failure.
				try
				{
					ProfileInformation profileInfo = LoadSaveHelper.LoadObject(strm) as ProfileInformation;
					if (profileInfo != null)
					{
						// Every library is checked, so with several visuelembase entries the last
						// one's version wins; the title match ignores case.
						foreach (IVisualizationLibrary visuLibRef in profileInfo.Libraries.Libraries)
						{
							if ("visuelembase".Equals(visuLibRef.Title, StringComparison.OrdinalIgnoreCase))
							{
								bRetValue = true;
								visuElemBaseVersion = visuLibRef.Version;
							}
						}
					}
				}
				catch {}
			}
			return bRetValue;
		}

		protected override IRepositoryProfile FindExistingByName(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");

			return ArchiveCategoryUtils.FindProfileByName(src, name);
		}

		protected override VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");
			return src.GetVisualizationProfileAfterExtracting(name);
		}
	}

	internal class ExtractionHelpVisuExtension : ExtractionHelpBase
	{
		internal ExtractionHelpVisuExtension(	string archiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
			: base(archiveItemId, stream, notifyHandler) {}


		protected override string DestinationFolder(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");

			return ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
		}

		protected override string OverwriteMsgPattern
		{
			get
			{
				return Strings.Package_OverwritingExistingRepositoryExtension;
			}
		}


		protected override ICollection<string> ConsistencyCheck(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");

			// Problems found in the extension folder are collected into this list; an empty list
			// becomes null, so a null result means consistent.
			List<string> result = new List<string>();
			string stExtensionDir = ArchiveCategoryUtils.ExtensionFolder(src.RootFolder, name);
			FileSystemRepositoryProfileConsistencyChecker consChecker = new FileSystemRepositoryProfileConsistencyChecker(src.RootFolder, name, false,true);
			consChecker.CheckConsistency(stExtensionDir, result, false);
			
			if (result.Count > 0)
			{
				return result;
			}

			return null;
		}

		/// <summary>
		/// Extensions have no version lookup: the result is always false with version 0.0.0.0.
		/// </summary>
		protected override bool DetermineVisuElemBaseVersionOfExtractedProfile(string stExtractedContentFolder, out Version visuElemBaseVersion)
		{
			visuElemBaseVersion = new Version(0,0,0, 0);
			return false;
		}

		protected override void DeleteExisting(RepositorySource src, IVisualizationProfile profile)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(profile != null, "profile != null");

			// The profile must be an IVisualizationExtension, otherwise the cast throws; the
			// extension is deleted by its display name.
			APEnvironment.VisualElementRepository.DeleteExtension(src, ((IVisualizationExtension) profile).DisplayName);
		}

		protected override IRepositoryProfile FindExistingByName(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");

			return ArchiveCategoryUtils.FindExtensionByName(src, name);
		}

		protected override VisualizationProfile GetProfileAfterExtraction(RepositorySource src, string name)
		{
			Debug.Assert(src != null, "src != null");
			Debug.Assert(name != null, "name != null");

			// Splits the name at commas and parentheses, so "A, B (C)" yields A, B and C after
			// trimming, and the call receives A, true, C, B. A name with fewer than three pieces
			// makes the index access throw.
			string[] str = name.Split(new Char[] {',', '(', ')'});
			return src.GetVisualizationProfile(str[0].Trim(),true, str[2].Trim(), str[1].Trim());
		}
	}
}
