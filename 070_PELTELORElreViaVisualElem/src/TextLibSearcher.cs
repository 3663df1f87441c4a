/*
 * Finds the text list objects of a project, and optionally of its referenced libraries, and
 * returns their stubs after leaving out global, hidden or not-downloaded lists as asked. The
 * overload taking the filter struct only unpacks its flags into the long overload. The long
 * overload walks every object of the project, checks its type and properties, and then repeats the
 * search for each library project. The result can hold text lists with the same name from
 * different projects.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TextList;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	internal class TextLibSearcher
	{
		/// <summary>
		/// Only static members are used; the protected constructor keeps instances from being made
		/// outside derived types.
		/// </summary>
		protected TextLibSearcher()
		{
		}

		internal static IEnumerable<IMetaObjectStub> GetAllTextLists(int nProj, Guid gdApp, TextListSearchFilter filter)
		{
			return GetAllTextLists(nProj,
			                       gdApp,
			                       filter.IncludeLibraries,
			                       filter.IncludeGlobal,
			                       filter.IncludeNotDownloaded,
			                       filter.IncludeHidden);
		}

		internal static IEnumerable<IMetaObjectStub> GetAllTextLists(int nProj, Guid gdApp, Boolean xIncludeAllLibraries,
			Boolean xIncludeGlobalTextLists, Boolean xIncludeNotDownloadedTextLists, Boolean xIncludeHiddenTextLists)
		{
			List<IMetaObjectStub> retList = new List<IMetaObjectStub>();

			// collect the objectstubs of all textlibs
			foreach (Guid objGuid in APEnvironment.ObjectMgr.GetAllObjects(nProj)) 
			{
				IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, objGuid);

				// determine if text list
				if (!typeof(ITextListObject).IsAssignableFrom(mos.ObjectType)) continue;
				// determine if it's a global text list
				if (!xIncludeGlobalTextLists && typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType)) continue;
				// determine if it isn't downloaded for the visualization
				if (!xIncludeNotDownloadedTextLists && IsNotDownloadedTextList(mos)) continue;
				// determine if it has the hide define
				if (!xIncludeHiddenTextLists && IsHiddenTextList(mos)) continue;

				retList.Add(mos);
			}

			// collect entries of all libraries
			if (xIncludeAllLibraries) 
			{
				IReferencedLibrariesSearcher librariesHelper = APEnvironment.CreateReferencedLibrariesHelper();
				// The referenced libraries are looked up for the given application.
				librariesHelper.Initialize(nProj, gdApp);

				foreach (IProject libProject in librariesHelper.AllLibraryProjects) 
				{
					// Libraries are searched with an empty application GUID and with library
					// search turned off, so this call recurses one level only.
					retList.AddRange(GetAllTextLists(libProject.Handle,
					                                 Guid.Empty,
					                                 false,
					                                 xIncludeGlobalTextLists,
					                                 xIncludeNotDownloadedTextLists,
					                                 xIncludeHiddenTextLists));
				}
			}
			return retList;
		}

		private static Boolean IsHiddenTextList(IMetaObjectStub mos)
		{
			Guid gdBuildProp = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
			IBuildProperty prop = mos.GetProperty(gdBuildProp) as IBuildProperty;
			if (prop != null)
			{
				String stDefines = prop.CompilerDefines;

				if (!String.IsNullOrEmpty(stDefines))
				{
					// Defines are split at commas, trimmed and compared case-insensitively, so
					// "release, HIDE " hides the list; without the build property nothing is
					// hidden.
					foreach (string variable in stDefines.Split(new[] { ',' }))
					{
						if (variable.ToLowerInvariant().Trim().Equals("hide"))
						{
							return true;
						}
					}
				}
			}
			return false;
		}
		
		private static Boolean IsNotDownloadedTextList(IMetaObjectStub mosTL)
		{
			Guid gdTLProp = new Guid("{9DB18249-9FCF-4264-A9DE-410A659A36B3}");
			ITextListObjectProperty prop = mosTL.GetProperty(gdTLProp) as ITextListObjectProperty;
			// A missing property counts as downloaded; only an explicit DownloadForVisu of false
			// excludes the list.
			return prop != null && !prop.DownloadForVisu;
		}
	}
}
