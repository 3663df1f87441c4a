/*
 * A checkout dialog for picking a device repository, a library repository and archive items.
 * OnLoad fills both combo boxes from APEnvironment and selects the entry whose location equals the
 * incoming path property, falling back to the first entry. It then fills the archive item list.
 * Clicking OK copies the chosen entries' locations back into the path properties, so callers set
 * those properties before showing the dialog and read them after it returns OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.ProjectArchive;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [AssociatedOnlineHelpTopic("elrevia_automation_server.chm::/_casc_cmd_checkout_from_server.htm")]
    public partial class CheckoutCategorySelectionDialog : Form
    {
        #region ctor

        public CheckoutCategorySelectionDialog()
        {
            InitializeComponent();
            // Overrides the true value that InitializeComponent assigns to this list view.
            _archiveItems.DefaultSelectionForSave = false;
        }

        #endregion

        #region properties

        public string SelectedDeviceRepositoryPath { get; set; }

        public string SelectedLibraryRepositoryPath { get; set; }

        /// <summary>
        /// Passes straight through to the list view, which is filled from it by the Fill call at
        /// the end of OnLoad.
        /// </summary>
        internal Dictionary<IProjectArchiveCategory, List<JsonItemImpl>> AvailableArchiveItems
        {
            get { return _archiveItems.AvailableArchiveItems; }
            set { _archiveItems.AvailableArchiveItems = value; }
        }

        public IReadOnlyCollection<JsonItemImpl> SelectedArchiveItems
        { get { return _archiveItems.SelectedArchiveItems; } }

        public IReadOnlyCollection<JsonItemImpl> PreselectedArchiveItems
        {
            get { return _archiveItems.PreselectedArchiveItems; }
            set { _archiveItems.PreselectedArchiveItems = value; }
        }

        #endregion

        #region overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skips repository lookup and filling when the form is hosted by the designer.
            if (DesignMode)
            {
                return;
            }

            // The finally block pairs every BeginUpdate with EndUpdate even if enumerating a
            // repository throws, so neither combo box is left with painting suspended.
            try
            {
                _devicesComboBox.BeginUpdate();
                _devicesComboBox.Items.Clear();

                _librariesComboBox.BeginUpdate();
                _librariesComboBox.Items.Clear();

                if (APEnvironment.DeviceRepository?.Sources != null)
                {
                    foreach (IRepositorySource source in (IEnumerable)APEnvironment.DeviceRepository.Sources)
                    {
                        _devicesComboBox.Items.Add(source);
                        // Exact string comparison; if several sources share the path, the last one
                        // added stays selected.
                        if (source.LocationUrl == SelectedDeviceRepositoryPath)
                        {
                            _devicesComboBox.SelectedItem = source;
                        }
                    }
                }

                // With no match, or a null path, the first entry is selected, so OK can always
                // report a device path when at least one source exists.
                if (_devicesComboBox.SelectedIndex < 0 && _devicesComboBox.Items.Count > 0)
                {
                    _devicesComboBox.SelectedIndex = 0;
                }

                // A null library manager yields an empty array, leaving the combo box empty rather
                // than throwing.
                foreach (IManagedLibraryRepository repository in APEnvironment.ManagedLibraryMgr?.GetAllRepositories() ?? Array.Empty<IManagedLibraryRepository>())
                {
                    _librariesComboBox.Items.Add(repository);
                    if (repository.RootFolder == SelectedLibraryRepositoryPath)
                    {
                        _librariesComboBox.SelectedItem = repository;
                    }
                }

                if (_librariesComboBox.SelectedIndex < 0 && _librariesComboBox.Items.Count > 0)
                {
                    _librariesComboBox.SelectedIndex = 0;
                }
            }
            finally
            {
                _devicesComboBox.EndUpdate();
                _librariesComboBox.EndUpdate();
            }

            _archiveItems.Fill();
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            // If no entry is selected, the property keeps the value it had on load; the button's
            // DialogResult then closes the form.
            if (_devicesComboBox.SelectedItem is IRepositorySource source)
            {
                SelectedDeviceRepositoryPath = source.LocationUrl;
            }

            if (_librariesComboBox.SelectedItem is IManagedLibraryRepository repository)
            {
                SelectedLibraryRepositoryPath = repository.RootFolder;
            }
        }

        #endregion
    }
}
