using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectInfoObject;


namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region class CachingLibraryReader

	/// <summary>
	/// Helper class. Encapsulates the reading of libraries and caching of the data. Is implemented as itself (not in the RepositoryDialog class) because we start thinking about background threads.
	/// </summary>
	internal class CachingLibraryReader
	{
		/// <summary>
		/// Reads all libraries.
		/// </summary>
		/// <param name="bDisplayLongRunningBox">If true, the LongRunningBox is displayed</param>
		/// <param name="bOnlyRecentLibs"> only consider libraries that are part of the last version installed</param>
		/// <param name="dlg">the parent dialog</param>
		/// <param name="libsToRead">the list of libraries to scan for visual elements</param>
		public CachingLibraryReader(bool bDisplayLongRunningBox, bool bOnlyRecentLibs, RepositoryDialog dlg, IManagedLibrary[] libsToRead)
		{
			if (libsToRead == null) 
				throw new ArgumentNullException("libsToRead");
			if (dlg == null)
				throw new ArgumentNullException("dlg");
			
			_bDisplayLongRunningBox = bDisplayLongRunningBox;
			_reposDialog = dlg;
			_bOnlyRecentLibs = bOnlyRecentLibs;
			// All reading happens in the constructor. Construction blocks until both passes
			// finish, or throws CancelledByUserException.
			ReadLibraries(libsToRead);
		}

        /// <summary>
        /// Reads all libraries and checks whether one of them contains a visual element.
        /// </summary>
        /// <param name="bDislayLongRunningBox">If true, the LongRunningBox is displayed</param>
        /// <param name="bOnlyRecentLibs">only consider libraries that are part of the last version installed</param>
        /// <param name="dlg"> the parent dialog </param>
        public CachingLibraryReader(bool bDislayLongRunningBox, bool bOnlyRecentLibs, RepositoryDialog dlg)
            : this(bDislayLongRunningBox, bOnlyRecentLibs, dlg, APEnvironment.ManagedLibraryMgr.GetAllLibraries(true)) { }


        /// <summary>
        /// Gets the cached data
        /// </summary>
		/// <returns>the cached data</returns>
		public LibraryElementsData[] CurrentData
		{
			get
			{
				// Returns a fresh copy on every call, so callers cannot change the cache through
				// the array.
				LibraryElementsData[] data = new LibraryElementsData[_alData.Count];
				_alData.CopyTo(data);
				return data;
			}
		}

		#region private methods

		/// <summary>
		/// Reads all libraries.
		/// </summary>
		/// <param name="libsToRead">the list of libraries to scan for visual elements</param>
		private void ReadLibraries(IManagedLibrary[] libsToRead)
		{
			LoadingStuffHelper loadingStuffHelper = new LoadingStuffHelper();
			try
			{
				//temporarily switch visual library resolution to checking mode. First, being in loading situation (for the moment we are), we won't find "missing" visu elem libs, second, we won't have the project request warnings from the visu libs.
				VisuLibraryResolver.ActivateCheckOnlyResolution();
				IManagedLibrary[] alLibs = LibraryCollector.CollectVisualElementLibraries(libsToRead, _bOnlyRecentLibs);
				//this is the first step: we load all relevant libraries to display their visu elements
				if (_bDisplayLongRunningBox)
				{
					_longRunningCallback = _reposDialog.StartLengthyOperation();
					_longRunningCallback.NextTask(Strings.LoadingLibs_Title, alLibs.Length, Strings.LoadingLibs_Unit);
				}
				// Sorts newest version first (the comparison is right against left), so the
				// loading pass opens libraries in descending version order.
				Array.Sort<IManagedLibrary>(alLibs, delegate(IManagedLibrary left, IManagedLibrary right) { return right.Version.CompareTo(left.Version); });
				foreach (IManagedLibrary lib in alLibs)
				{
					if (_longRunningCallback != null)
						_longRunningCallback.TaskProgress(lib.DisplayName);
					// Abort is checked after each progress step. Throwing leaves the constructor,
					// and the finally block still undoes all loading.
					if (_longRunningCallback != null && _longRunningCallback.Aborting)
						throw new CancelledByUserException();

					//here, we load the libraries fully.
					loadingStuffHelper.AssureLibraryLoaded(lib, true);
				}
				// Receives null when no progress box is shown.
				loadingStuffHelper.FinishLoadAllProjects(_longRunningCallback);
	
				//this is the second step, where we actually scan the opened libs of the first step for visual elements
				Array.Sort<IManagedLibrary>(alLibs, delegate(IManagedLibrary left, IManagedLibrary right) { return left.DisplayName.CompareTo(right.DisplayName); });
				if (_longRunningCallback != null)
					_longRunningCallback.NextTask(Strings.ReadingLibs_Title, alLibs.Length, Strings.LoadingLibs_Unit);
				foreach (IManagedLibrary lib in alLibs)
				{
					if (_longRunningCallback != null)
						_longRunningCallback.TaskProgress(lib.DisplayName);
					if (_longRunningCallback != null && _longRunningCallback.Aborting)
						throw new CancelledByUserException();
					ReadLibrary(lib);
				}
			}
			finally
			{
				// Runs even after CancelledByUserException or any other failure, so check-only
				// resolution never stays active. All scanning is finished before UndoAll closes
				// the libraries again.
				VisuLibraryResolver.DeactivateCheckOnlyResolution();
				//this undoes the loading of the opened libraries.
				loadingStuffHelper.UndoAll();
				// The callback exists only when the box was requested and StartLengthyOperation
				// was reached. An exception in CollectVisualElementLibraries leaves it null.
				if (_bDisplayLongRunningBox && _longRunningCallback != null)
					_longRunningCallback.Finish();
			}
		}
	
		/// <summary>
		/// Reads one library.
		/// </summary>
		/// <param name="lib">the library to read.</param>
		/// <exception cref="ArgumentNullException">if lib is a null reference</exception>
		private void ReadLibrary(IManagedLibrary lib)
		{
			if (lib == null)
				throw new ArgumentNullException("lib");
	
			int projectHandle;
			// Debug.Assert is removed from release builds together with its argument, so this call
			// only runs in debug builds. It checks that the library was opened in the first pass.
			Debug.Assert(Utilities.ProjectHandleIfOpened(lib.DisplayName, out projectHandle));
			
			LibraryElementsData data = new LibraryElementsData(lib);
			// Libraries without a valid element are not cached, so every CurrentData entry has at
			// least one element.
			if (data.FoundElements.Length != 0)
				_alData.Add(data);
		}
	
		#endregion
	
		#region fields

		private ArrayList _alData = new ArrayList();
		private bool _bDisplayLongRunningBox;
		private bool _bOnlyRecentLibs;
		private _3S.ElreVia.Core.IProgressCallback _longRunningCallback;
		private RepositoryDialog _reposDialog;

		#endregion
	} // end class

	#endregion

    #region class LibraryElementsData

	/// <summary>
	/// Helper class, represents the data found in a library.
	/// </summary>
	internal class LibraryElementsData
	{
		/// <summary>
		/// Creates a new <c>LibraryData</c> object from the given library and reads in the data from the library.
		/// </summary>
		/// <param name="lib">the library</param>
		public LibraryElementsData(IManagedLibrary lib)
		{
			_lib = lib;
			ReadLibrary();
		}

		/// <summary>
		/// Gets the library.
		/// </summary>
		/// <returns>the managed library</returns>
		public IManagedLibrary Library
		{
			get
			{
				return _lib;
			}
		}
	
		/// <summary>
		/// Gets the found visual elements.
		/// </summary>
		/// <returns>an array of visual element informations describing the elements found in the library</returns>
		public IVisualElementIdentification[] FoundElements
		{
			get
			{
				IVisualElementIdentification[] elements = new IVisualElementIdentification[_alElements.Count];
				_alElements.CopyTo(elements);
				return elements;
			}
		}

		/// <summary>
		/// Gets the array of dependant libraries that have to be loaded in addition for e.g. a correct display of the instance.
		/// </summary>
		/// <returns>the additional libraries that are needed</returns>
		public string[] AdditionalLibraries
		{
			get
			{
				return _stsAddLibs;
			}
		}
	
		#region private methods

		/// <summary>
		/// Fills in the array of element info objects with informations derived from the given library.
		/// </summary>
		private void ReadLibrary()
		{
			//first, gather the libs needed for this visu element in any case
			_stsAddLibs = LibrariesInformationUtil.GetDependantLibrariesFromLoadedLib(_lib.DisplayName);

			// Must run after _stsAddLibs is assigned, because each identification receives that
			// array.
			foreach (ISignature sign in Utilities.FindVisualElements(_lib.DisplayName))
				AddElementInformation(sign);
		}

		/// <summary>
		/// Adds an element info object to the array only if the element signature is valid, i.e. the VisuElement attribute is set properly.
		/// </summary>
		/// <param name="signElement">the element's interface or class signature</param>
		private void AddElementInformation(ISignature signElement)
		{
			VisualElementSignatureWrapper signWrapper = new VisualElementSignatureWrapper(signElement);
			// Signatures without a properly set VisuElement attribute are skipped silently.
			if (!signWrapper.Valid)
				return;
			
			VisualElementIdentification elem = new VisualElementIdentification(signElement, _lib.DisplayName, _stsAddLibs);

			_alElements.Add(elem);
		}

		/// <summary>
		/// Gets whether the library was marked as visualization library
		/// </summary>
		private bool HasVisuElementAttribute
		{
			get
			{
				return _lib.ProjectInfo.ContainsValue("VisuElements");
			}
		}

		#endregion

		#region fields

		private IManagedLibrary _lib;
		private ArrayList _alElements = new ArrayList();
		private string[] _stsAddLibs = new string[0];

		#endregion
	} // end class

	#endregion
}
