/*
 * A WinForms user control that lists the visual elements of the repository and profile selected in
 * the owning RepositoryDialog, and offers uninstall, update, localization export/import, and HTML5
 * install/editor actions on them. The constructor subscribes to the dialog's repository-change,
 * profile-change and close events. Repository and profile changes rebuild the VisualElementModel
 * through UpdateContent, and closing detaches the model from its repository source. The current
 * selection is cached in _selectedElements and cleared on every tree selection change, and
 * UpdateControlStates derives each button's visibility and enablement from that selection, the
 * profile's element count, the toolkit flag and the HTML5 mode. Uninstall and update runs report
 * progress through _longOperation, and localization messages reach ProcessMessage, which files
 * them by the last action run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls;
// using _3S.ElreVia.Controls.Collections; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Controls.Common;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualElemRepository.Localization;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;


namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// Control listing the installed visual elements of the selected repository.
	/// </summary>
	public class InstalledElementsControl : UserControl, IMessageConsumer
	{
		#region Pseudo GUI controls

		/// <summary>
		/// Lazily built cache of the selected top-level elements; null means stale, and the
		/// SelectionChanged handler resets it so the SelectedElements getter rebuilds it on the
		/// next read.
		/// </summary>
		private IVisualElementIdentification[] _selectedElements;

		#endregion

		#region GUI controls

		private System.Windows.Forms.Button _dependenciesButton;
		private System.Windows.Forms.Button _detailsButton;
		private System.Windows.Forms.Button _uninstallButton;
		private _3S.ElreVia.Controls.Controls.TreeTableView _treeTableView;
		private System.Windows.Forms.Button _btnUpdate;
		private System.Windows.Forms.Button _btnUpdateAll;
		private System.Windows.Forms.Button _btnExportLocalization;
		private System.Windows.Forms.Button _btnImportLocalization;
		private System.Windows.Forms.Button _installButton;
		private System.Windows.Forms.Button _btnOpenEditor;
		private System.Windows.Forms.Label _separatorLine;
		private System.ComponentModel.IContainer components;

		#endregion

		#region Instance variables

		private RepositoryDialog _reposDialog;
		/// <summary>
		/// When false, the uninstall, update and localization buttons stay disabled outside HTML5
		/// mode.
		/// </summary>
		private bool _bVisuElementToolkitAvailable;
		/// <summary>
		/// True after an import was started and false after an export; ProcessMessage uses it to
		/// pick the message category.
		/// </summary>
		private bool _bImport;

		#endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of this control for the specified dialog.
        /// </summary>
        /// <param name="dlg"></param>
        /// <param name="bVisuElementToolkitAvailable"></param>
        public InstalledElementsControl(RepositoryDialog dlg, bool bVisuElementToolkitAvailable)
		{
            _bVisuElementToolkitAvailable = bVisuElementToolkitAvailable;
            if (dlg == null)
			{
				// Every handler and operation dereferences _reposDialog, so a null dialog is
				// rejected before any event is hooked.
				throw new ArgumentNullException("dlg");
			}
			
			_reposDialog = dlg;
			
			//hook up to the dialog events we are interested in
			_reposDialog.SelectedRepositoryChanged += new EventHandler(OnSelectedRepositoryChanged);
			_reposDialog.ProfileChanged += new EventHandler(OnProfileChanged);		
			_reposDialog.Closed += new EventHandler(OnDialogClosed);
			
			// The dialog events are hooked before this call creates _treeTableView, so they must
			// not fire until construction finishes, because their handlers use the view.
			InitializeComponent();
		}

		#endregion

		#region Component Designer generated code
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstalledElementsControl));
            this._dependenciesButton = new System.Windows.Forms.Button();
            this._detailsButton = new System.Windows.Forms.Button();
            this._treeTableView = new _3S.ElreVia.Controls.Controls.TreeTableView();
            this._uninstallButton = new System.Windows.Forms.Button();
            this._btnUpdate = new System.Windows.Forms.Button();
            this._btnUpdateAll = new System.Windows.Forms.Button();
            this._btnExportLocalization = new System.Windows.Forms.Button();
            this._btnImportLocalization = new System.Windows.Forms.Button();
            this._installButton = new System.Windows.Forms.Button();
            this._btnOpenEditor = new System.Windows.Forms.Button();
            this._separatorLine = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _dependenciesButton
            // 
            resources.ApplyResources(this._dependenciesButton, "_dependenciesButton");
            this._dependenciesButton.Name = "_dependenciesButton";
            this._dependenciesButton.Click += new System.EventHandler(this._dependenciesButton_Click);
            // 
            // _detailsButton
            // 
            resources.ApplyResources(this._detailsButton, "_detailsButton");
            this._detailsButton.Name = "_detailsButton";
            this._detailsButton.Click += new System.EventHandler(this._detailsButton_Click);
            // 
            // _treeTableView
            // 
            this._treeTableView.AllowColumnReorder = false;
            resources.ApplyResources(this._treeTableView, "_treeTableView");
            this._treeTableView.AutoRestoreSelection = false;
            this._treeTableView.BackColor = System.Drawing.SystemColors.Window;
            this._treeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._treeTableView.DoNotShrinkColumnsAutomatically = false;
            this._treeTableView.ForceFocusOnClick = false;
            this._treeTableView.GridLines = false;
            this._treeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._treeTableView.HideSelection = false;
            this._treeTableView.ImmediateEdit = false;
            this._treeTableView.Indent = 20;
            this._treeTableView.KeepColumnWidthsAdjusted = true;
            this._treeTableView.Model = null;
            this._treeTableView.MultiSelect = true;
            this._treeTableView.Name = "_treeTableView";
            this._treeTableView.NoSearchStrings = false;
            this._treeTableView.OnlyWhenFocused = false;
            this._treeTableView.OpenEditOnDblClk = false;
            this._treeTableView.ReadOnly = false;
            this._treeTableView.Scrollable = true;
            this._treeTableView.ShowLines = false;
            this._treeTableView.ShowPlusMinus = false;
            this._treeTableView.ShowRootLines = false;
            this._treeTableView.ToggleOnDblClk = false;
            this._treeTableView.SelectionChanged += new System.EventHandler(this._treeTableView_SelectionChanged);
            // 
            // _uninstallButton
            // 
            resources.ApplyResources(this._uninstallButton, "_uninstallButton");
            this._uninstallButton.Name = "_uninstallButton";
            this._uninstallButton.Click += new System.EventHandler(this._uninstallButton_Click);
            // 
            // _btnUpdate
            // 
            resources.ApplyResources(this._btnUpdate, "_btnUpdate");
            this._btnUpdate.Name = "_btnUpdate";
            this._btnUpdate.Click += new System.EventHandler(this._btnUpdate_Click);
            // 
            // _btnUpdateAll
            // 
            resources.ApplyResources(this._btnUpdateAll, "_btnUpdateAll");
            this._btnUpdateAll.Name = "_btnUpdateAll";
            this._btnUpdateAll.Click += new System.EventHandler(this._btnUpdateAll_Click);
            // 
            // _btnExportLocalization
            // 
            resources.ApplyResources(this._btnExportLocalization, "_btnExportLocalization");
            this._btnExportLocalization.Name = "_btnExportLocalization";
            this._btnExportLocalization.UseVisualStyleBackColor = true;
            this._btnExportLocalization.Click += new System.EventHandler(this._btnExportLocalization_Click);
            // 
            // _btnImportLocalization
            // 
            resources.ApplyResources(this._btnImportLocalization, "_btnImportLocalization");
            this._btnImportLocalization.Name = "_btnImportLocalization";
            this._btnImportLocalization.UseVisualStyleBackColor = true;
            this._btnImportLocalization.Click += new System.EventHandler(this._btnImportLocalization_Click);
            // 
            // _installButton
            // 
            resources.ApplyResources(this._installButton, "_installButton");
            this._installButton.Name = "_installButton";
            this._installButton.Click += new System.EventHandler(this._installButton_Click);
            // 
            // _btnOpenEditor
            // 
            resources.ApplyResources(this._btnOpenEditor, "_btnOpenEditor");
            this._btnOpenEditor.Name = "_btnOpenEditor";
            this._btnOpenEditor.Click += new System.EventHandler(this._btnOpenEditor_Click);
            // 
            // _separatorLine
            // 
            resources.ApplyResources(this._separatorLine, "_separatorLine");
            this._separatorLine.BackColor = System.Drawing.SystemColors.ControlLight;
            this._separatorLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._separatorLine.Name = "_separatorLine";
            // 
            // InstalledElementsControl
            // 
            this.Controls.Add(this._separatorLine);
            this.Controls.Add(this._installButton);
            this.Controls.Add(this._btnImportLocalization);
            this.Controls.Add(this._btnExportLocalization);
            this.Controls.Add(this._btnUpdate);
            this.Controls.Add(this._dependenciesButton);
            this.Controls.Add(this._detailsButton);
            this.Controls.Add(this._uninstallButton);
            this.Controls.Add(this._btnUpdateAll);
            this.Controls.Add(this._btnOpenEditor);
            this.Controls.Add(this._treeTableView);
            resources.ApplyResources(this, "$this");
            this.Name = "InstalledElementsControl";
            this.ResumeLayout(false);

		}

		#endregion

		#region Operations

		/// <summary>
		/// Fill this control's contents based on the contents of the dialog.
		/// </summary>
		public void FillContent()
		{
			try
			{
				// The finally block restores the default cursor even when UpdateContent throws.
				_reposDialog.Cursor = Cursors.WaitCursor;
				UpdateContent();
				UpdateControlStates();
			}
			finally
			{
				_reposDialog.Cursor = Cursors.Default;
			}
		}

		private void UpdateContent()
		{
			try
			{
				_treeTableView.BeginUpdate();

				// The selection is read before the model is replaced, because the new model yields
				// new tree nodes; it is restored by element name after the rebuild.
				IVisualElementIdentification[] selectedElements = SelectedElements;

				RepositoryProfile prof = _reposDialog.SelectedActiveProfile != null 
					? _reposDialog.SelectedActiveProfile.RepositoryProfileInternal 
					: null;
				// Detaching stops the old model from listening to its repository source's Updated
				// event, so it no longer refills itself after being discarded.
				if (_treeTableView.Model != null)
				{
					((VisualElementModel)_treeTableView.Model).Detach();
				}

				// The all-repositories pseudo-entry makes the model add a Repository column.
				bool allRepositories = (_reposDialog.SelectedRepository == AllRepositoryLocations.Singleton);
				// In HTML5 mode the available HTML5 controls are passed as an extra source, but if
				// a profile is also active, VisualElementModel.Refill lists the profile's elements
				// instead.
				_treeTableView.Model = new VisualElementModel(
                    prof,
                    allRepositories,
                    _reposDialog.UseHtml5Controls ? VisualProfileManager.Singleton.AvailableHtml5Controls : null);

				SelectedElements = selectedElements;

				UpdateControlStates();
			}
			finally
			{
				// Ending the update in finally lets the tree repaint even if building the model
				// throws.
				_treeTableView.EndUpdate();
			}
		}

		private void UpdateControlStates()
		{
			// True only for a concrete repository, meaning neither null nor the all-repositories
			// pseudo-entry.
			bool bItemSelected = (_reposDialog.SelectedRepository != null) && (_reposDialog.SelectedRepository != AllRepositoryLocations.Singleton);
			RepositoryProfile prof = _reposDialog.SelectedActiveProfile != null 
				? _reposDialog.SelectedActiveProfile.RepositoryProfileInternal 
				: null;
			// True only when an active profile exists and contains at least one element.
			bool bItemsAvailable = (prof != null) && (prof.Content.Elements.Length > 0);

            // These are the defaults for non-HTML5 mode; the HTML5 branch below overrides them.
            _btnUpdate.Visible = true;
            _btnUpdateAll.Visible = true;
            _btnExportLocalization.Visible = true;
            _btnImportLocalization.Visible = true;
            _installButton.Visible = false;
            _btnOpenEditor.Visible = false;

            // Example: a concrete repository, two selected elements and the toolkit available
            // enable uninstall, while details and dependencies stay disabled because they need
            // exactly one selection.
            _uninstallButton.Enabled = bItemSelected && (SelectedElements.Length > 0) && _bVisuElementToolkitAvailable;
			_btnUpdate.Enabled = bItemSelected && bItemsAvailable && _bVisuElementToolkitAvailable;
			_btnUpdateAll.Enabled = bItemSelected && bItemsAvailable && _bVisuElementToolkitAvailable;
			_btnExportLocalization.Enabled = bItemSelected && bItemsAvailable && _bVisuElementToolkitAvailable;
			_btnImportLocalization.Enabled = bItemSelected && bItemsAvailable && _bVisuElementToolkitAvailable;
			_detailsButton.Enabled = (SelectedElements.Length == 1);
			_dependenciesButton.Enabled = (SelectedElements.Length == 1);

            // In HTML5 mode, install and uninstall are enabled unconditionally, overriding the
            // state computed above, and the update and localization buttons are hidden.
            if (_reposDialog.UseHtml5Controls)
            {
                _installButton.Visible = true;
                _installButton.Enabled = true;
                _uninstallButton.Visible = true;
                _uninstallButton.Enabled = true;

                _btnUpdate.Visible = false;
                _btnUpdateAll.Visible = false;
                _btnExportLocalization.Visible = false;
                _btnImportLocalization.Visible = false;

                _btnOpenEditor.Visible = true;
            }
		}

		#endregion

		#region Event handling

		private void OnSelectedRepositoryChanged(object sender, EventArgs e)
		{
			UpdateContent();
		}

        private void OnProfileChanged(object sender, EventArgs e)
        {
            UpdateContent();
        }

        /// <summary>
        /// The getter collects the elements of the selected nodes but skips sub-element rows, so an
        /// element counts only through its main row. The setter clears the selection, then selects
        /// each top-level node whose element name matches a given element. Matching is by Name
        /// rather than by reference, and a null value just leaves everything deselected.
        /// </summary>
        private IVisualElementIdentification[] SelectedElements
		{
			get
			{
				if (_selectedElements == null)
				{
					ArrayList selElems = new ArrayList();
					for (int i = 0; i < _treeTableView.SelectedNodes.Count; ++i)
					{
						TreeTableViewNode ttvn = _treeTableView.SelectedNodes[i];
						// Each root node of the VisualElementModel is a VisualElementNode, so this
						// cast relies on that model being installed.
						VisualElementNode ten = (VisualElementNode)_treeTableView.GetModelNode(ttvn);
						if (!ten.IsSubElement)
						{
							selElems.Add(ten.Element);
						}
					}
					_selectedElements = new IVisualElementIdentification[selElems.Count];
					selElems.CopyTo(_selectedElements);
				}
				return _selectedElements;
			}
			set
			{
				try
				{
					_treeTableView.BeginUpdate();
					_treeTableView.DeselectAll();
					// Returning here still runs the finally block, so EndUpdate and Focus happen
					// for null too.
					if (value == null) return;
					foreach (TreeTableViewNode ttvn in _treeTableView.Nodes)
					{
						VisualElementNode ten = (VisualElementNode)_treeTableView.GetModelNode(ttvn);
						if (ten != null)
						{
							foreach (IVisualElementIdentification elem in value)
							{
								if (elem.Name == ten.Element.Name && !ten.IsSubElement)
								{
									ttvn.Selected = true;
									ttvn.Focus(0);
									// Stops at the first name match, because the node is already
									// selected.
									break;
								}
							}
						}
					}
				}
				finally
				{
					_treeTableView.EndUpdate();
					_treeTableView.Focus();
				}
			}
		}

        private void DisplayDependencies()
        {
        }

		private void DisplayDetails()
		{
            APEnvironment.MessageService.Error("TODO", "TODO");
        }

		#endregion

		#region Button handlers		
		
		private void _uninstallButton_Click(object sender, EventArgs e)
		{
            // Outside HTML5 mode, uninstall is abandoned when CheckVisuElementToolkitDongleMissing
            // returns true; HTML5 mode skips this check.
            if (!_reposDialog.UseHtml5Controls && RepositoryDialog.CheckVisuElementToolkitDongleMissing())
            {
                return;
            }

            IVisualElementRepository repMgr = APEnvironment.VisualElementRepository;
            IRepositorySource repository = _reposDialog.SelectedRepository;
            VisualizationProfile profile = _reposDialog.SelectedActiveProfile;
            // Without an active profile, each selected element is removed as an HTML5 element,
            // each failure is reported separately, and the list is then rebuilt; this path has no
            // progress display or batching.
            if (profile == null)
            {
                foreach (IVisualElementIdentification elementName in SelectedElements)
                {
                    this.SafeUninstallHtml5Element(repository, elementName);
                }
                this.UpdateContent();
            }
            else
            {
                Debug.Assert((repository != null) && (repository != AllRepositoryLocations.Singleton));
                Debug.Assert(profile != null);


                // If the user declines the overwrite prompt, nothing is uninstalled.
                if (!(_reposDialog.PromptOverwriteProfile(profile, repository.Name)))
                {
                    return;
                }

                _longOperation = _reposDialog.StartLengthyOperation();
                try
                {
                    _reposDialog.Cursor = Cursors.WaitCursor;
                    // The progress task has one unit per selected element, advanced by
                    // TaskProgress after each one.
                    _longOperation.NextTask(Strings.UninstallingElements_Title, SelectedElements.Length, Strings.Elements_Unit);
                    _treeTableView.BeginUpdate();

                    // Changes are batched between BeginUpdate and the EndUpdate in the finally
                    // block. EndUpdate reports percentages through OnUpdating into the 100-unit
                    // finishing task.
                    repMgr.BeginUpdate();

                    foreach (IVisualElementIdentification element in SelectedElements)
                    {
                        SafeUninstallElement(repository, profile, element);

                        _longOperation.TaskProgress(element.Name);
                    }
                }
                finally
                {
                    // An exception from EndUpdate is reported through HandleUpdateException, and
                    // the inner finally still ends the tree update, finishes the progress display
                    // and restores the cursor.
                    try
                    {
                        _longOperation.NextTask(Strings.FinishingOperation_Title, 100, null);
                        repMgr.EndUpdate(new PercentageLongRunningCallback(OnUpdating));
                    }
                    catch (Exception ex)
                    {
                        Utilities.HandleUpdateException(ex);
                    }
                    finally
                    {
                        _treeTableView.EndUpdate();
                        _longOperation.Finish();
                        // Resetting the counter lets the next operation's OnUpdating deltas start
                        // from zero.
                        _iCurrentProgress = 0;

                        _reposDialog.Cursor = Cursors.Default;
                    }
                }
            }
        }		

		private void _detailsButton_Click(object sender, EventArgs e)
		{
			DisplayDetails();
		}

		private void _dependenciesButton_Click(object sender, EventArgs e)
		{
			DisplayDependencies();
		}

		/// <summary>
		/// Every exception from UninstallElement is caught and shown, so the caller's loop goes on
		/// with the remaining elements. The name is read in its own try, and a failing getter falls
		/// back to the bare message. Example: an element named X failing with "denied" yields
		/// "X:\r\ndenied".
		/// </summary>
		private void SafeUninstallElement(IRepositorySource repos, IVisualizationProfile profile, IVisualElementIdentification element)
		{
			try
			{
				APEnvironment.VisualElementRepository.UninstallElement(repos, profile, element);
			}
			catch (System.Exception ex)
			{
				String elementName = String.Empty;
				try { elementName = element.Name; }
				catch { }
				string message = (elementName.Length == 0 ? ex.Message : String.Format("{0}:\r\n{1}", elementName, ex.Message));
				APEnvironment.MessageService.Error(message, "VisualElemRepository_SafeUninstall_Error");
			}
		}

        /// <summary>
        /// Same error handling as SafeUninstallElement, but calls UninstallHtml5Element, which
        /// takes no profile.
        /// </summary>
        private void SafeUninstallHtml5Element(IRepositorySource repos, IVisualElementIdentification element)
        {
            try
            {
                APEnvironment.VisualElementRepository.UninstallHtml5Element(repos, element);
            }
            catch (System.Exception ex)
            {
                String elementName = String.Empty;
                try { elementName = element.Name; }
                catch { }
                string message = (elementName.Length == 0 ? ex.Message : String.Format("{0}:\r\n{1}", elementName, ex.Message));
                APEnvironment.MessageService.Error(message, "VisualElemRepository_SafeUninstallHtml5Element_Error");
            }
        }

		private void _treeTableView_SelectionChanged(object sender, EventArgs e)
		{
			// Invalidates the cache so that UpdateControlStates reads a fresh selection.
			_selectedElements = null;
			UpdateControlStates();
		}

		/// <summary>
		/// Holds the last absolute percentage passed to OnUpdating, used to turn percentages into
		/// increments.
		/// </summary>
		private int _iCurrentProgress;
		private IProgressCallback _longOperation;


		private void OnDialogClosed(object sender, EventArgs e)
		{
			// Detaching on close removes the model's subscription to its repository source's
			// Updated event.
			if (_treeTableView.Model != null)
			{
				((VisualElementModel)_treeTableView.Model).Detach();
			}
		}

		private void _btnUpdate_Click(object sender, EventArgs e)
		{
			SafeUpdateRepository(false);
		}

		/// <summary>
		/// bAll separates Update (false) from Update All (true) and is passed on to UpdateEx. The
		/// asserts, which run only in debug builds, expect an active profile belonging to the
		/// selected repository. Because the finally block runs even when the user declines the
		/// prompt, the list is rebuilt in every case.
		/// </summary>
		private void SafeUpdateRepository(bool bAll)
		{
            if (RepositoryDialog.CheckVisuElementToolkitDongleMissing())
            {
                return;
            }

            try
			{
                VisualizationProfile selectedProfile = _reposDialog.SelectedActiveProfile;
				Debug.Assert(selectedProfile != null);
				Debug.Assert(_reposDialog.SelectedRepository != null);
				Debug.Assert(selectedProfile.ContainingSource == _reposDialog.SelectedRepository);

                string stProfileName = selectedProfile.Name;
                // Extension profiles are identified by their DisplayName rather than Name, and
                // UpdateEx is told whether the profile is an extension.
                if (selectedProfile is IVisualizationExtension)
                {
                    stProfileName = ((IVisualizationExtension)selectedProfile).DisplayName;
                }

                if (!(_reposDialog.PromptOverwriteProfile(selectedProfile, _reposDialog.SelectedRepository.Name)))
                {
                    return;
                }

                _longOperation = _reposDialog.StartLengthyOperation();
				// The update cannot be aborted; its single 100-unit task is advanced by
				// OnUpdating.
				_longOperation.Abortable = false;
				_longOperation.NextTask(Strings.Upating_Repository, 100, null);
                // The second name argument comes from SelectedProfile, not SelectedActiveProfile.
                APEnvironment.VisualElementRepository.UpdateEx(_reposDialog.SelectedRepository, stProfileName, bAll, new PercentageLongRunningCallback(OnUpdating), selectedProfile is IVisualizationExtension, 
                    _reposDialog.SelectedProfile.Name, null);

            }
			catch (System.Exception x)
			{
				Utilities.HandleUpdateException(x);
			}
			finally
			{
				if (_longOperation != null) _longOperation.Finish();
				_iCurrentProgress = 0;

				UpdateContent();
			}
		}

		/// <summary>
		/// Converts absolute percentages into increments; for example, calls with 30 and then 75
		/// advance the task by 30 and 45. It does nothing when no operation is active.
		/// </summary>
		private void OnUpdating(int iPercentFinished)
		{
			if (_longOperation != null)
			{
				int iDelta = iPercentFinished - _iCurrentProgress;
				_iCurrentProgress = iPercentFinished;
				_longOperation.TaskProgress("", iDelta);
			}
		}

		private void _btnUpdateAll_Click(object sender, EventArgs e)
		{
			SafeUpdateRepository(true);
		}

		#endregion

		#region Localization

		/// <summary>
		/// These fixed keys identify the export and import dialogs when their window state and
		/// position are restored and stored.
		/// </summary>
		private static readonly Guid ExportDialogGUID = new Guid("{2207CB05-D7AC-424E-8A99-91A553DC8F64}");
		private static readonly Guid ImportDialogGUID = new Guid("{A01711C2-627D-491F-8BD5-38844B31EEBD}");

		/// <summary>
		/// Does nothing without a selected profile. The dialog starts from the static
		/// TextlistExporter settings, and on OK the chosen values are written back so the next
		/// export starts from them. Export messages are cleared and _bImport is set to false before
		/// exporting, so that messages from this run go to the export category.
		/// </summary>
		private void _btnExportLocalization_Click(object sender, EventArgs e)
		{
			VisualizationProfile selectedProfile = _reposDialog.GetSelectedProfile();
			if (selectedProfile != null)
			{
				ExportDialog dlg = new ExportDialog(TextlistExporter.LastExportPath, TextlistExporter.DefaultLanguage, TextlistExporter.ExportLocalization);

				DialogHelper.RestoreStateWithPosition(dlg, ExportDialogGUID);
				if (DialogResult.OK == dlg.ShowDialog(this))
				{
					DialogHelper.StoreState(dlg, ExportDialogGUID);
					TextlistExporter.LastExportPath = dlg.ExportPath;
					TextlistExporter.DefaultLanguage = dlg.DefaultLanguage;
                    TextlistExporter.ExportLocalization = dlg.ExportLocalization;
					APEnvironment.MessageStorage.ClearMessages(ExportMessageCategory.Singleton);
				    _bImport = false;
					TextlistExporter exporter = new TextlistExporter();
                    exporter.Export(this, selectedProfile, dlg.ExportPath, dlg.ExportLocalization,  dlg.DefaultLanguage);
				}
			}
		}

		/// <summary>
		/// Mirrors the export flow: the last import path is restored and saved, import messages are
		/// cleared, and _bImport is set to true before the importer runs with this control as its
		/// message consumer.
		/// </summary>
		private void _btnImportLocalization_Click(object sender, EventArgs e)
		{
			VisualizationProfile selectedProfile = _reposDialog.GetSelectedProfile();
			if (selectedProfile != null)
			{
				ImportDialog dlg = new ImportDialog(LocalizationImporter.LastImportPath);
				DialogHelper.RestoreStateWithPosition(dlg,ImportDialogGUID);
				if (DialogResult.OK == dlg.ShowDialog(this))
				{
					DialogHelper.StoreState(dlg, ImportDialogGUID);
					LocalizationImporter.LastImportPath = dlg.ImportPath;
					APEnvironment.MessageStorage.ClearMessages(ImportMessageCategory.Singleton);
					_bImport = true;

					LocalizationImporter importer = new LocalizationImporter();
					importer.Import(this, _reposDialog.SelectedRepository, selectedProfile, dlg.ImportPath);
				}
			}
		}

		#endregion

        #region IMessageConsumer Members

        /// <summary>
        /// Messages received before any export or import go to the export category, because
        /// _bImport starts out false.
        /// </summary>
        public void ProcessMessage(string stMessage, _3S.ElreVia.Core.Messages.Severity eSeverity)
        {
            IMessageCategory category = _bImport ? ImportMessageCategory.Singleton : ExportMessageCategory.Singleton;
            APEnvironment.MessageStorage.AddMessage(category, new ExportImportMessage(stMessage, eSeverity));
        }

        #endregion

        #region HTML5 Element Editor

        private void _installButton_Click(object sender, EventArgs e)
        {
            _reposDialog.InstallHTML5Control();
            // The list is rebuilt so that a newly installed control appears.
            this.UpdateContent();
        }

        /// <summary>
        /// Opens a chooser for an existing file and starts the HTML5 editor with the chosen path
        /// quoted, so paths containing spaces survive; cancelling does nothing.
        /// </summary>
        private void _btnOpenEditor_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.DefaultExt = "html5control.xml";
                dlg.Filter = Strings.Html5FileDlgFilter;
                dlg.Title = Strings.Html5FileOpen_Title;
                dlg.CheckFileExists = true;
                if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Utilities.StartHtml5Editor(String.Format("--open \"{0}\"", dlg.FileName));
                }
            }
        }
        #endregion

    }
}
