using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Common;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;



namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region class VisualElementRepositoryCommand

	/// <summary>
	/// Command for opening the visual element repository.
	/// </summary>
	[TypeGuid("{3841219E-E84B-4C48-BC1D-1384B84A4DC6}")]
	[AssociatedOnlineHelpTopicAttribute(@"core_visualization.chm::/_visu_cmd_visual_element_repository.htm")]
	[AssociatedOnlineHelpTopicAttribute(@"core_Visualization.chm::/Visual_Element_Repository.htm")]
	[AssociatedOnlineHelpTopicAttribute(@"core.VisualElemRepository.Installation.chm::/Visual_Element_Repository.htm")]
	public class VisualElementRepositoryCommand : IStandardCommand
	{
		#region ICommand Members

        /// <summary>
        /// Creates the batch command. Not possible using this command, only interactively.
        /// </summary>
        /// <returns>an empty array</returns>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

		/// <summary>
		/// Gets the tool tip text to be shown in the GUI.
		/// </summary>
		/// <returns>the tool tip text</returns>
		public string ToolTipText
		{
			get
			{
				return this.Name; //no special tooltip available, use default (command name)
			}
		}

		/// <summary>
		/// Determines whether this command is visible or not.
		/// </summary>
		/// <param name="bContextMenu">indicates whether this command is to be included in a context menu of some sort or whether it is added to 
		/// somewhere on the main window's UI.</param>
		/// <returns><c>true</c> if the command is not to be shown in a context menu and no project is open, <c>false</c> otherwise</returns>
		public bool IsVisible(bool bContextMenu)
		{
				//a visualization repository shouldn't be available when a project is open because it can cause confusion.
			return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject == null;
		}

		/// <summary>
		/// Gets the icon for this command to be shown in the GUI.
		/// </summary>
		/// <returns>the icon object</returns>
		public Icon LargeIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemLarge.ico");
			}
		}

		/// <summary>
		/// Gets the description to be shown in the status bar.
		/// </summary>
		/// <returns>the description</returns>
		public string Description
		{
			get
			{
				return Strings.RepositoryCommand_Description;
			}
		}

		/// <summary>
		/// Gets the name to be shown in the GUI.
		/// </summary>
		/// <returns>the name</returns>
		public string Name
		{
			get
			{
				return Strings.RepositoryCommand_Name;
			}
		}

		/// <summary>
		/// Determines whether this command is enabled or disabled in the GUI.
		/// </summary>
		/// <returns>always <c>true</c>. This command is always enabled.</returns>
		public bool Enabled
		{
			get
			{	//always enabled
				return true;
			}
		}
	
		/// <summary>
		/// Executes the command for the given argument list. 
		/// The method must not display any message boxes or popup windows during batch 
		/// execution.
		/// </summary>
		/// <param name="arguments">the arguments to be passed to the command. All batch arguments which were after the 
		/// "batch+:" string are passed here as an array of strings. </param>
		/// <exception cref="ArgumentNullException">if <paramref name="arguments"/> is null.</exception>
		/// <exception cref="BatchTooManyArgumentsException"><paramref name="arguments"/> contains 
		/// more elements as the implementation accepts.</exception>
		/// <exception cref="BatchInteractiveException">if the command is not able to run in batch mode but requires user 
		/// interaction.</exception>
		/// <exception cref="BatchException">if an exception during batch execution occurred.</exception>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			// Takes no arguments, matching the empty array from CreateBatchArguments. Any argument
			// throws.
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
	
			// Without a frame there is no window to own the dialog, so the command cannot run
			// non-interactively.
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
	
			// Consistency messages are collected and shown before the repository dialog opens.
			CheckConsistency();

			RepositoryDialog dlg = new RepositoryDialog();

			// This fixed GUID keys the stored dialog state. Changing it loses previously saved
			// positions. State is restored before showing and stored after the modal dialog
			// closes.
			Guid idDlg = new Guid("{8BCCC92F-FB6E-4f70-B37B-E0F69DE28818}");
			DialogHelper.RestoreStateWithPosition(dlg, idDlg);
			dlg.ShowDialog(APEnvironment.FrameForm);
			DialogHelper.StoreState(dlg, idDlg);
	
		}

        public void AddedToUI()
        {
        }

		/// <summary>
		/// Gets the icon for this command to be shown in the GUI (if the command is added to a command bar).
		/// </summary>
		/// <returns>the icon object</returns>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico");
			}
		}

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Gets the ID of the category the command belongs to.
        /// </summary>
        /// <returns>the GUID of the command category INSTALLATION</returns>
        public Guid Category
        {
            get
            {
                return CommandGuids.InstallationCommandCategory;
            }
        }

        /// <summary>
        /// Gets the string representation of the name of the batch command (i.e. the first 
        /// argument after <c>batch+:</c>.
        /// </summary>
        /// <returns>installation visualelementrepository</returns>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }
        #endregion //ICommand Members

		#region private methods
		/// <summary>
		/// Assures a consistent status of the repository handled by the engine to avoid e.g. custom elements that have no longer installed libraries.
		/// </summary>
		private static void CheckConsistency()
		{
			List<string> messages = new List<string>();

			foreach (IRepositorySource source in APEnvironment.VisualElementRepository.Sources)
			{
				string[]  stsMessages;
				APEnvironment.VisualElementRepository.CheckConsistency(source.RootFolder, source.Name, out stsMessages);
				// A null result means the source produced no messages.
				if (stsMessages != null)
					messages.AddRange(stsMessages);
			}

			Utilities.ShowConsistencyMessageBox(messages);
		}

		#endregion

        private static readonly string[] BATCH_COMMAND = { "installation", "visualelementrepository" };

	} // end class
	#endregion

    #region class InsertVisuElementPlaceholderLibrariesCommand
    /// <summary>
    /// Command for adding placeholders for visu libraries for a given profile to the current project
    /// </summary>
    [TypeGuid("{8DE1B44E-6065-4fd8-8E10-490EA0168F7C}")]
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public class InsertVisuElementPlaceholderLibrariesCommand : IStandardCommand
    {
        /// <summary>
        /// Shows a dialog so we can select a profile.
        /// </summary>
        /// <returns>The selected profile. Or null if no profile is available or if the user cancelled the dialog.</returns>
        public string[] CreateBatchArguments()
        {
            // Throws rather than returning null when no project is open. On OK it returns exactly
            // one argument, as ExecuteBatch requires, and it returns null when the dialog is
            // cancelled.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new System.InvalidOperationException("A project must be open");
            if (APEnvironment.Engine.Frame == null)
                throw new BatchInteractiveException(BATCH_COMMAND);
            Profiles.SelectProfileDialog dlg = new PELTELOR.ElreVia.VisualElemRepository.Profiles.SelectProfileDialog();
            dlg.ProfileSelectionReason = Strings.SelectProfileForInsertVisuLibraries;
            if (dlg.ShowDialog(APEnvironment.FrameForm) == System.Windows.Forms.DialogResult.OK)
                return new string[] { dlg.SelectedProfile };
            return null;
        }

        public void AddedToUI()
        {
        }

        /// <summary>
        /// Gets the string representation of the name of the batch command (i.e. the first 
        /// argument after <c>batch+:</c>.
        /// </summary>
        /// <returns>visual insertvisuelementplaceholders</returns>
        public string[] BatchCommand
        {
            get
            {
                return BATCH_COMMAND;
            }
        }

        /// <summary>
        /// Gets the category ID of this command.
        /// </summary>
        /// <returns>GUID of the VISUAL command category</returns>
        public Guid Category
        {
            get
            {
				return CommandGuids.VisualCommandCategory;
            }
        }

        /// <summary>
        /// Gets the description of this command.
        /// </summary>
        /// <returns>description of this command</returns>
        public string Description
        {
            get
            {
                return Strings.AddElementLibrariesCommand_Description;
            }
        }

        /// <summary>
        /// Determines whether this command is enabled or disabled.
        /// </summary>
        /// <returns><c>true</c> if a primary project is open and this project contains the project info entry "VisuElements" or "VisuStructural", <c>false</c> otherwise</returns>
        public bool Enabled
        {
            get
            {
				// Disabled without a primary project, or when the project has no project info
				// object.
				if (APEnvironment.Engine.Projects.PrimaryProject == null)
					return false;

				IProjectInfoObject prjInfo = LibrariesInformationUtil.GetProjectInfoObjectIfAvailable(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				if (prjInfo == null)
					return false;

				return prjInfo.ContainsValue("VisuElements") || prjInfo.ContainsValue("VisuStructural");
            }
        }

        /// <summary>
        /// Executes a command for the given argument list. 
        /// </summary>
        /// <param name="arguments">the arguments to be passed to the command.</param>
		/// <exception cref="ArgumentNullException">is thrown if <paramref name="arguments"/> is null.</exception>
        /// <exception cref="BatchTooFewArgumentsException">The argument is missing.</exception>
        /// <exception cref="BatchTooManyArgumentsException">To many arguments are specified.</exception>
        /// <exception cref="ProfileNotFoundException">The profile defined as argument has been not found.</exception>
        public void ExecuteBatch(string[] arguments)
        {
            if (arguments == null)
                throw new ArgumentNullException("arguments");

            // batch+ visual insertvisuelementplaceholders <profile name>
            // batch+ visual insertvisuelementplaceholders ###InsertOnlyVisuElems###

            int iMinCount = 1;
            // Exactly one argument is accepted: a profile name or the ###InsertOnlyVisuElems###
            // marker.
            if (arguments.Length < iMinCount)
                throw new BatchTooFewArgumentsException(BATCH_COMMAND, arguments.Length, iMinCount);
            if (arguments.Length > iMinCount)
                throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, iMinCount);

            // Get the profile, either the newest, or selected by its name (or we throw an exception if it cannot be found)

            string sProfileName = arguments[0];
            bool bInsertOnlyVisuElems = false;
            // The marker is compared case-sensitively. With it, the name check is skipped, the
            // newest profile is used, and only libraries titled "VisuElems" are inserted.
            if (sProfileName != "###InsertOnlyVisuElems###")
                Utilities.CheckProfileNameAndThrow(sProfileName, false, 1);
            else
            { 
                bInsertOnlyVisuElems = true;
                sProfileName = ((VisualizationProfile)VisualProfileManager.Singleton.FindNewestProfile()).Name;
            }

			int iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

			// Names match case-insensitively. Only the first matching profile is processed, then
			// the method returns. No match throws ProfileNotFoundException.
			foreach (VisualizationProfile profile in VisualProfileManager.Singleton._AvailableProfiles)
			{
				if (profile.Name.Equals(sProfileName, StringComparison.OrdinalIgnoreCase))
				{
					Guid poolLibManGuid;
					// Makes sure the pool library manager exists before it is fetched for
					// modification.
					LibraryUtils.AssurePoolLibraryManager(iProjectHandle, out poolLibManGuid);

                    // Declared outside the try so the finally block can always resolve. It stays
                    // empty if anything fails before the entry is added.
                    Dictionary<Tuple<int, Guid>, List<long>> libUnboundPlaceholderMap = new Dictionary<Tuple<int, Guid>, List<long>>();
                    // Stays null if GetObjectToModify fails, so the finally block does not set an
                    // object it never received.
                    IMetaObject loManModified = null; 
                    try
                    {
                        loManModified = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, poolLibManGuid);
                        ILibManObject libManager = (ILibManObject)loManModified.Object;

                        List<long> addedPlaceholderIds = new List<long>();
                        foreach (var libInfo in profile.ProfileInfo.Libraries._Libraries)
                        {
                            // Libraries with usage type Fix are never added as placeholders.
                            if (libInfo.UsageType != UsageType.Fix)
                            {
                                // Ordinal, case-sensitive title match. Without the marker, every
                                // non-Fix library is added.
                                if (bInsertOnlyVisuElems == false || libInfo.Title.Equals("VisuElems"))
                                {
                                    long addedPlaceholderId;
                                    LibraryUtils.AddLibraryAsPlaceholder(libManager, libInfo, true, out addedPlaceholderId);
                                    addedPlaceholderIds.Add(addedPlaceholderId);
                                }
                            }
                        }

                        // save all unbound placeholder entries, so we can refresh references after the modified object is set
                        libUnboundPlaceholderMap.Add(new Tuple<int,Guid>(libManager.MetaObject.ProjectHandle, libManager.MetaObject.ObjectGuid), addedPlaceholderIds);
                    }
                    finally
                    {
                        //the object must always be set though something went wrong (otherwise remaining locked by the engine)
                        if (loManModified != null)
                            APEnvironment.ObjectMgr.SetObject(loManModified, true, null);

                        // associate placeholders with their lib managers
                        // force complete resolution
                        Utilities.ResolveUnboundPlaceholdersRecursively(libUnboundPlaceholderMap);
                    }
					return;
				}
			}
            throw new ProfileNotFoundException(sProfileName);
        }

        /// <summary>
        /// Determines whether a command is visible or not.
        /// </summary>
        /// <param name="bContextMenu">indicates whether this command is to be included in a context menu of some sort or whether it is added to 
        /// somewhere on the main window's UI.</param>
        /// <returns><c>true</c> if the command is not included in a context menu AND a primary project is available, <c>false</c> else</returns>
        public bool IsVisible(bool bContextMenu)
        {
            // Visible only while a project is open, the opposite of the repository command.
            return !bContextMenu && APEnvironment.Engine.Projects.PrimaryProject != null;
        }

        /// <summary>
        /// Gets the large icon of an item.
        /// </summary>
        /// <returns>the same as <c>SmallIcon</c></returns>
        public Icon LargeIcon
        {
            get
            {
                // SmallIcon returns null, so this command shows no icon at all.
                return SmallIcon;
            }
        }

        /// <summary>
        /// Gets the name of an item.
        /// </summary>
        /// <returns>name of an item</returns>
        public string Name
        {
            get
            {
                return Strings.AddElementLibrariesCommand_Name;
            }
        }

        public void RemovedFromUI()
        {
        }

        /// <summary>
        /// Gets the small icon of an item.
        /// </summary>
        /// <returns>small icon of an item</returns>
        public Icon SmallIcon
        {
            get
            {
                // no icon available
                return null;
            }
        }

        /// <summary>
        /// Gets the tool tip text of an item.
        /// </summary>
        /// <returns>the same as <c>Name</c></returns>
        public string ToolTipText
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// The string representation of the batch command.
        /// </summary>
        static string[] BATCH_COMMAND = { "visual", "insertvisuelementplaceholders" };
    }
    #endregion //class InsertVisuElementPlaceholderLibrariesCommand



    #region class AvailableExtensionsControl

    /// <summary>
    /// Lists the extensions whose interface version is compatible with a profile, marking the
    /// currently active ones.
    /// </summary>
    public class AvailableExtensionsControl : UserControl
    {
        private IVisualElementIdentification[] _selectedElements;

        private _3S.ElreVia.Controls.Controls.TreeTableView _treeTableView;
        
		private System.ComponentModel.Container components;


        private bool _bLoaded;
		private PELTELOR.ElreVia.VisualElemRepository.Profiles.ProfileProperties _properties;


        #region - Construction/Destruction

		public AvailableExtensionsControl(PELTELOR.ElreVia.VisualElemRepository.Profiles.ProfileProperties properties)
		{
            InitializeComponent();

			_properties = properties;
        }

		#endregion

        #region - Dispose Method

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region - Component Designer Generated Code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AvailableExtensionsControl));
            this._treeTableView = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this.SuspendLayout();
            // 
            // _treeTableView
            // 
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = true;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = true;
            this._treeTableView.ShowPlusMinus = true;
            this._treeTableView.ShowRootLines = true;
            this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
            this.Controls.Add(this._treeTableView);
            this.Name = "AvailableExtensionsControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
		#endregion

        #region - Event Handlers
		/// <summary>
		/// Raises the Load event.
		/// </summary>
		/// <param name="e">EventArgs</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}
        #endregion

        #region - Public Methods

        public void ReloadContent(IVisualizationProfile profile, Control parent, IVisualizationProfile[] activeExtensions)
        {
            try
            {
                // The finally block restores the default cursor even when the update throws.
                parent.Cursor = Cursors.WaitCursor;
		        UpdateContent(!_bLoaded, profile, activeExtensions);
            }
            finally
            {
                parent.Cursor = Cursors.Default;
            }
        }

        public void ResetLoad()
        {
            _bLoaded = false;
        }

		
		#endregion

        #region - Private Methods

        /// <summary>
        /// Update the content of the treeView.
        /// </summary>
        /// <param name="bReadIn">Determines whether the needed files should be read from disk</param>
		private void UpdateContent(bool bReadIn, IVisualizationProfile profile, IVisualizationProfile[] activeExtensions)
		{
            IVisualizationProfile[] availableExtensions = VisualProfileManager.Singleton.AvailableExtensions;
			List<IVisualizationProfile> filteredExtensions = new List<IVisualizationProfile>();

			foreach (IVisualizationExtension extension in availableExtensions)
			{
				// Every available extension is first deactivated, so only those in
				// activeExtensions end up active. A null activeExtensions leaves all of them
				// inactive. This changes the objects returned by the profile manager.
				extension.Active = false;

				if (activeExtensions != null)
					foreach (IVisualizationProfile activeExtension in activeExtensions)
						if (((VisualizationProfile)activeExtension).IsEqual((VisualizationProfile)extension))
							extension.Active = true;

				// If profile is not an IVisualizationProfile3, including null, nothing is listed
				// and the control is hidden.
				if ((profile is IVisualizationProfile3) && ((IVisualizationProfile3)profile).IsInterfaceVersionCompatible(extension))
					filteredExtensions.Add(extension);
			}
			// List.Sort without a comparer needs the elements to implement IComparable, otherwise
			// it throws InvalidOperationException.
			filteredExtensions.Sort();

            // The control hides itself when no compatible extension exists.
            this.Visible = filteredExtensions.Count > 0;
            _treeTableView.Model = new ExtensionElementsModel(filteredExtensions.ToArray(), _properties);
			// The new model invalidates any cached selection.
			_selectedElements = null;
			_treeTableView.ExpandAll();
        }
		
		/// <summary>
		/// Gets the selected element signatures.
		/// </summary>
		/// <returns>An IVisualElementIdentification array with the element informations of the selected elements.</returns>
        private IVisualElementIdentification[] SelectedElements
        {
            get
            {
				// Built lazily and cached until the selection changes or the content is reloaded.
				if (_selectedElements == null)
				{
					List<IVisualElementIdentification> elements = new List<IVisualElementIdentification>();
					for (int i = 0; i < _treeTableView.SelectedNodes.Count; i++)
					{
						TreeTableViewNode node = _treeTableView.SelectedNodes[i];
						AvailableElementNode elemNode = (AvailableElementNode)_treeTableView.GetModelNode(node);
						// Only element nodes count. Other nodes in the selection are ignored.
						if (elemNode.ElementNode)
							elements.Add(elemNode.Element);
					}
					_selectedElements = elements.ToArray();
				}
				return _selectedElements;
            }
        }
		
		#endregion

        private void _treeTableView_SelectionChanged(object sender, EventArgs e)
        {
            // Clears the cache so SelectedElements is rebuilt from the current selection.
            _selectedElements = null;
        }
    } // end class
    #endregion //class AvailableExtensionsControl
}
