/*
 * Hosts an editor view for a custom menu collection object. The user picks a menu number, then
 * adds, edits and removes that menu's custom parameters; the parameters appear as rows in the list
 * view and are edited in the definition group. The object is read or checked out for modification
 * through the object manager and cached in _metaObject. Save commits it, drops the cache and, if
 * any menu was dirty, runs the clean-application command. For each menu, a calculator in
 * DataTypeManager keyed by menu type and number is registered, and add, save, reset and delete
 * keep it in step with the menu's parameters. Most handlers reach the current menu through
 * GetMenuToRead or GetMenuToModify, which look up the combo's selected number in collection 0, so
 * the combo needs a selection first.
 */
namespace FenveZa.Elrevia.Plugins.CustomMenus.UI
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
    using FenveZa.Elrevia.Plugins.CustomMenus.DataTypes;
    using FenveZa.Elrevia.Plugins.CustomMenus.Helpers;
    using FenveZa.Elrevia.Plugins.CustomMenus.Properties;
    using FenveZa.MachineControlStudio.Common;
    using FenveZa.MachineControlStudio.Common.ElreviaTypes;
    using FenveZa.MachineControlStudio.Common.Guids;
    using FenveZa.MachineControlStudio.Common.Helpers;
    using FenveZa.Menus;
    using FenveZa.Parameters;
    using FenveZa.Parameters.ParameterFile;
    using FenveZa.Parameters.Values;
    using _3S.ElreVia.ApplicationObject;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Commands;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.LanguageModel;
    using _3S.ElreVia.Core.Messages;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.OnlineHelp;
    using _3S.ElreVia.Core.Printing;
    using _3S.ElreVia.Core.Views;
    using _3S.ElreVia.DeviceObject;
    using _3S.ElreVia.Core.Online;
    // The exported parameter is the parameter library's (the host's device objects name one too).
    using IParameter = FenveZa.Parameters.IParameter;

    [TypeGuid("{79529BC9-4518-427D-8D2C-C5BAE1F29BB9}")]
    [AssociatedOnlineHelpTopic("devices.chm::/custom_menus.htm")]
    [StorageVersion("1.0.0.0")]
    public partial class CustomMenuEditor2 : UserControl, IEditor, IEditorView, IView, ICloseViewOnClose, IPrintable
    {
        /// <summary>
        /// Cached meta object shared by the read and modify paths. GetObjectToRead returns whatever
        /// is cached, even a modifiable one, while GetObjectToModify replaces a read-only one. Save
        /// and SetObject set it to null so the next access fetches a fresh object.
        /// </summary>
        private IMetaObject _metaObject;
        private int _projectHandle;
        private Guid _objectGuid;
        /// <summary>
        /// Collection in current use. GetMenuToRead, GetMenuToModify and several handlers overwrite
        /// it, so it points at the read or the modifiable object depending on the last call.
        /// </summary>
        private ICustomMenuCollections _customMenuCollectionObject;
        /// <summary>
        /// Looked up once in Reload from the application above the edited object; its login and
        /// logout events drive _isOnline.
        /// </summary>
        private IOnlineApplication _onlineApplication;
        private Guid _applicationGuid;
        private IDeviceObject _deviceObject;
        private DataTypeManager _dataTypeManager;
        /// <summary>
        /// True while the application is logged in; SetUiState, DeleteParameter and RefreshListView
        /// use it to keep the editing controls disabled online.
        /// </summary>
        private bool _isOnline;

        /// <summary>
        /// Parameter shown in the definition group. SaveParameter replaces it with the saved
        /// parameter, DisplayCustomParam with the newly selected one, and CanAddParameter puts it
        /// back into the menu after a trial insertion.
        /// </summary>
        private ICustomParameter _editParameter;
        private CTProgramImageType _programType;

        /// <summary>
        /// Byte budget passed to DataHelper.CalculateRemainingSpace. Nothing in this class changes
        /// it. A result below 20 blocks adds and turns the remaining-space label red.
        /// </summary>
        private int _availableSpace = 1024;
        /// <summary>
        /// Set by ReloadOptionModuleMenus for the Compatibility program type and cleared for
        /// Current. It switches on the remaining-space checks and the rules for extended menus and
        /// for menus 18 to 20.
        /// </summary>
        private bool _ngaModule = false;
        /// <summary>
        /// Set to null by Save, so the next use of the DdfHelper property builds a new helper.
        /// </summary>
        private DdfHelper _ddfHelper;
        /// <summary>
        /// Reentrancy guard for CapMinMax. Changing a spinner's bounds can change its value, which
        /// raises ValueChanged and would call CapMinMax again.
        /// </summary>
        private bool _inCapCheck;

        /// <summary>
        /// Created on first use with the project handle and object guid current at that moment.
        /// </summary>
        internal DdfHelper DdfHelper => _ddfHelper ?? (_ddfHelper = new DdfHelper(_projectHandle, _objectGuid));

        internal DataTypeManager DataTypeManager
        {
            get
            {
                // One manager per editor, created on first use. It holds a calculator for each
                // menu type and number pair.
                return _dataTypeManager ?? (_dataTypeManager = new DataTypeManager());
            }
        }

        public CustomMenuEditor2()
        {
            InitializeComponent();

            // The export button is hidden in the designer and shown only in canary or debug mode.
            btnExportCustomMenu.Visible = APEnvironment.InCanaryOrDebugMode;

            // Items are added in the order of the CustomParameter string tables, because the
            // handlers cast SelectedIndex straight to StorageTypeOptions and DataTypeOptions.
            cboStorageType.Items.Clear();
            cboStorageType.Items.AddRange(CustomParameter.StorageTypeStrings);

            cboUnit.Items.Clear();
            cboUnit.Items.AddRange(CustomParameter.UnitsStrings);

            cboDataType.Items.Clear();      
            cboDataType.Items.AddRange(CustomParameter.DataTypeStrings);

            cbKeypadDisplayType.Items.Clear();
            // Display names are the keys of DisplayFormats. Handlers map the selected name back
            // through the same dictionary, and DisplayCustomParam turns a format into an index
            // through the order of its values.
            cbKeypadDisplayType.Items.AddRange(ParameterDisplayFormatHelper.DisplayFormats.Keys.ToArray());

            // Each assignment raises its SelectedIndexChanged handler, so the data-type,
            // storage-type and display-type logic runs once here. The display type is set last, so
            // a non-standard format at index 0 would force its restricted data type over the
            // choice made just above.
            cboDataType.SelectedIndex = 0;
            cboStorageType.SelectedIndex = 0;
            cboUnit.SelectedIndex = 0;
            cbKeypadDisplayType.SelectedIndex = 0;

            // Sorts on column 0. The designer tags that column Numeric, so rows are ordered by
            // parameter number as a number.
            lvwParams.ListViewItemSorter = new Sorter();
            SetupToolTips();

            // Pending changes are saved before each compilation.
            SystemInstances.LanguageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;
        }

        /// <summary>
        /// Gets an IMetaObject ready to modify.
        /// </summary>
        /// <returns>If sucessful, the IMetaObject will have IsToModify == true if sucessful otherwise it will return null object.</returns>
        public IMetaObject GetObjectToModify()
        {
            // Reuses a cached object that is already open for modification. Otherwise it requests
            // a modifiable one, which replaces any read-only object in the cache. Any exception
            // from the object manager leaves the cache null, and null is returned.
            try
            {
                if (_metaObject != null && _metaObject.IsToModify)
                {
                    return _metaObject;
                }
                else
                {
                    _metaObject = SystemInstances.ObjectMgr.GetObjectToModify(_projectHandle, _objectGuid);
                }
            }
            catch
            {
                _metaObject = null;
            }

            return _metaObject;
        }

        /// <summary>
        /// Gets an IMetaObject ready to read.
        /// </summary>
        /// <returns>If sucessful, _metaObject will have IsToRead == true if sucessful otherwise it will return null object.</returns>
        public IMetaObject GetObjectToRead()
        {
            try
            {
                // Returns the cached object whatever its mode and fetches a read object only when
                // the cache is empty. A failure returns null but leaves the cache unchanged.
                return _metaObject ?? (_metaObject = SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, _objectGuid));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        protected override void Dispose(bool disposing)
        {
            // Detaches the BeforeCompile handler attached in the constructor, so a compile no
            // longer calls Save on this disposed editor.
            if (disposing && components != null)
            {
                components.Dispose();
                SystemInstances.LanguageModelMgr.BeforeCompile -= LanguageModelMgr_BeforeCompile;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fills the menu combo for the device's program image type and sets up a calculator for
        /// each menu. It then copies the selected menu's name and mode flags into the header and
        /// rebuilds the parameter list.
        /// </summary>
        public void Reload()
        {
            // The collection and device object are fetched only on the first call; later reloads
            // reuse them.
            if (_customMenuCollectionObject == null)
            {
                _customMenuCollectionObject = GetParameterListToRead();
            }

            if (_deviceObject == null)
            {
                _deviceObject = _customMenuCollectionObject.FindObjectAbove<IDeviceObject>();
            }

            // The combo is refilled from scratch, and the branches below add the menus that are
            // valid for the program image type.
            cboMenuNumbers.Items.Clear();

            if (_deviceObject != null)
            {
                // The edited object's parent is read. If it is an application, its online
                // counterpart is stored and subscribed for login and logout; this happens only
                // once.
                if (_onlineApplication == null)
                {
                    IMetaObject pou = GetObjectToRead();
                    IMetaObject app = SystemInstances.ObjectMgr.GetObjectToRead(_projectHandle, pou.ParentObjectGuid);
                    if (app.Object is IApplicationObject)
                    {
                        _applicationGuid = app.ObjectGuid;

                        IOnlineManager manager = SystemInstances.OnlineMgr;
                        _onlineApplication = manager.GetApplication(_applicationGuid);
                        _onlineApplication.AfterApplicationLogin += OnOnlineApplicationAfterApplicationLogin;
                        _onlineApplication.AfterApplicationLogout += OnOnlineApplicationAfterApplicationLogout;
                        // Subscribing does not report a login that already happened, so the
                        // handler is called directly to put the UI into its online state.
                        if (_onlineApplication.IsLoggedIn)
                        {
                            OnOnlineApplicationAfterApplicationLogin(_onlineApplication, null);
                        }
                    }
                }

                // Current shows one menu. Compatibility shows option application menus, drive
                // menus and extended menus. Any other type leaves the combo empty.
                _programType = CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(_deviceObject);
                if (_programType == CTProgramImageType.Current)
                {
                    // Only the first available definition is used, and with the combo disabled the
                    // user cannot pick another.
                    FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo = DdfHelper.AvailableMenuNumbers.FirstOrDefault();

                    cboMenuNumbers.Items.Add(menuInfo);
                    // Setting SelectedIndex raises OnCboMenuNumbersSelectedIndexChanged, which
                    // creates the menu if it is missing and fills the list before SetMenuNumber
                    // runs.
                    cboMenuNumbers.SelectedIndex = 0;
                    cboMenuNumbers.Enabled = false;

                    SetMenuNumber(menuInfo);
                    _ngaModule = false;
                    RemainingSpaceVisible(false);

                    ICustomMenu currentMenu = GetMenuToRead();
                    if (currentMenu != null)
                    {
                        // The menu's calculator is added and filled from its parameters only once.
                        // Later reloads find it registered and initialised and keep its state.
                        if (!DataTypeManager.Exists(menuInfo.Type, menuInfo.MenuNumber))
                        {
                            DataTypeManager.AddCalculator(this, menuInfo.Type, menuInfo.MenuNumber);
                        }

                        if (!DataTypeManager.IsInitialised(menuInfo.Type, menuInfo.MenuNumber))
                        {
                            DataTypeManager.Initialise(
                                new List<ICustomParameter>(currentMenu.ParametersList.Values),
                                menuInfo.Type,
                                menuInfo.MenuNumber);
                        }
                    }
                }
                else if (_programType == CTProgramImageType.Compatibility)
                {
                    ReloadOptionModuleMenus(SlotHelper.GetDriveCustomMenuNumber(_deviceObject));
                    RemainingSpaceVisible(true);
                }

                ICustomMenu driveMenu = GetMenuToRead();
                if (driveMenu != null)
                {
                    txtMenuName.Text = driveMenu.MenuName;

                    // Assigning Checked raises the CheckedChanged handlers when the value changes,
                    // and those handlers write the value back through GetMenuToModify.
                    chkOpenLoop.Checked = driveMenu.OpenLoop;
                    chkRFC_A.Checked = driveMenu.RFC_A;
                    chkRFC_S.Checked = driveMenu.RFC_S;
                    chkRegen.Checked = driveMenu.Regen;

                    // Remaining space is shown only for Compatibility menus that are not extended
                    // menus.
                    if (_ngaModule && driveMenu.MenuType != CustomMenuType.ExtendedDrive)
                    {
                        ShowRemainingSpace(driveMenu);
                    }

                    if (!DataTypeManager.Exists(driveMenu.MenuType, driveMenu.MenuNumber))
                    {
                        DataTypeManager.AddCalculator(this, driveMenu.MenuType, driveMenu.MenuNumber);
                    }

                    // Points the remaining-types display at the selected menu's calculator, which
                    // is created first if needed.
                    _datatypeRemainingDisplay.Initialise(
                        DataTypeManager.GetCalculator(driveMenu.MenuType, driveMenu.MenuNumber));
                }

                // The first row is selected so the definition group shows a parameter straight
                // away.
                RefreshListView();
                if (lvwParams.Items.Count > 0)
                {
                    lvwParams.Items[0].Selected = true;
                }
            }
        }

        /// <summary>
        /// Builds the combo for the Compatibility image type. Option application menus come first,
        /// then every available definition. The Drive entry is renumbered to driveslot and, if its
        /// name is "M", renamed to the device default. Calculators are then registered for the
        /// application, extended and drive menus.
        /// </summary>
        private void ReloadOptionModuleMenus(int driveslot)
        {
            _ngaModule = true;
            FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition driveMenu = default(FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition);

            foreach (var menuInfo in DdfHelper.OptionApplicationMenuNumbers)
            {
                cboMenuNumbers.Items.Add(menuInfo);
            }

            foreach (var menuInfo in DdfHelper.AvailableMenuNumbers)
            {
                if (menuInfo.Type == CustomMenuType.Drive)
                {
                    // The definition object itself is changed, and that same object goes into the
                    // combo below and into driveMenu.
                    menuInfo.SetMenuNumber(driveslot);

                    if (menuInfo.MenuName == "M")
                    {
                        menuInfo.SetMenuName(SlotHelper.GetDriveCustomMenuDefaultName(_deviceObject));
                    }

                    driveMenu = menuInfo;
                }

                cboMenuNumbers.Items.Add(menuInfo);
            }

            // With a single entry there is nothing to choose, so the combo is disabled.
            cboMenuNumbers.Enabled = cboMenuNumbers.Items.Count > 1;

            #region Setup setup modules

            // Setup application menus first
            foreach (var menuInfo in DdfHelper.OptionApplicationMenuNumbers)
            {
                // Application menus that do not exist yet get no calculator here; the selection
                // handler creates it when the menu is chosen.
                int menuNumber = menuInfo.MenuNumber;

                ICustomMenu currentMenu = _customMenuCollectionObject.GetMenu(menuNumber);
                if (currentMenu != null)
                {
                    if (!DataTypeManager.Exists(CustomMenuType.TechModApplication, menuNumber))
                    {
                        DataTypeManager.AddCalculator(this, CustomMenuType.TechModApplication, menuNumber);
                    }

                    if (!DataTypeManager.IsInitialised(CustomMenuType.TechModApplication, menuNumber))
                    {
                        DataTypeManager.Initialise(
                            new List<ICustomParameter>(currentMenu.ParametersList.Values),
                            CustomMenuType.TechModApplication,
                            menuNumber);
                    }
                }
            }

            // All extended menus share one calculator registered under number 0. Its initialised
            // state is checked under 0, while each existing menu in the MinExtendedMenu to
            // MaxExtendedMenu range is passed to Initialise with its own number.
            if (!DataTypeManager.Exists(CustomMenuType.ExtendedDrive, 0))
            {
                DataTypeManager.AddCalculator(this, CustomMenuType.ExtendedDrive, 0);
            }

            // Initialise extended drive menus
            if (!DataTypeManager.IsInitialised(CustomMenuType.ExtendedDrive, 0))
            {
                foreach (var menuInfo in DdfHelper.AvailableMenuNumbers)
                {
                    int menuNumber = menuInfo.MenuNumber;
                    if ((menuNumber >= DdfHelper.MinExtendedMenu) && (menuNumber <= DdfHelper.MaxExtendedMenu))
                    {
                        ICustomMenu currentMenu = _customMenuCollectionObject.GetMenu(menuNumber);
                        if (currentMenu != null)
                        {
                            DataTypeManager.Initialise(
                                    new List<ICustomParameter>(currentMenu.ParametersList.Values),
                                    CustomMenuType.ExtendedDrive,
                                    menuNumber);
                        }
                    }
                }
            }

            // Setup drive menu
            SetMenuNumber(driveMenu);
            // Index 0 selects the first option application menu if there is one, otherwise the
            // first available definition, and raises the selection handler.
            cboMenuNumbers.SelectedIndex = 0;
            // Reads the drive menu by driveMenu's number, and registers it under the drive type
            // using that number.
            ICustomMenu menu = GetParameterListToRead().GetMenu(driveMenu.MenuNumber);
            // The drive calculator is set up only when the drive menu already exists in the stored
            // collection.
            if (menu != null)
            {
                if (!DataTypeManager.Exists(CustomMenuType.Drive, driveMenu.MenuNumber))
                {
                    DataTypeManager.AddCalculator(this, CustomMenuType.Drive, driveMenu.MenuNumber);
                }

                if (!DataTypeManager.IsInitialised(CustomMenuType.Drive, driveMenu.MenuNumber))
                {
                    DataTypeManager.Initialise(
                            new List<ICustomParameter>(menu.ParametersList.Values),
                            CustomMenuType.Drive,
                            driveMenu.MenuNumber);
                }
            }
            #endregion
        }

        /// <summary>
        /// Does nothing unless a modifiable object is checked out. Committing drops the meta object
        /// and DdfHelper caches, so later reads fetch fresh state.
        /// </summary>
        public void Save(bool bCommit)
        {
            // save own data including children
            if (_metaObject != null && _metaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(_metaObject, bCommit, this);
                _metaObject = null;

                _ddfHelper = null;

                // If anything has been changed then reset the custom menu
                bool dataChanged = false;

                if (_customMenuCollectionObject != null)
                {
                    // Every menu in every collection is checked, and every dirty flag is cleared,
                    // not only the first one found.
                    foreach (ICustomMenuCollection collection in _customMenuCollectionObject.MenuCollectionsList)
                    {
                        foreach (ICustomMenu menu in collection.MenusList)
                        {
                            if (menu is CustomMenu && (menu as CustomMenu).IsDirty)
                            {
                                dataChanged = true;
                                (menu as CustomMenu).IsDirty = false;
                            }
                        }
                    }
                }

                if (dataChanged)
                {
                    // The clean-active-application command runs with --force only when a menu was
                    // dirty. If the command is not registered, the clean is skipped.
                    ICommand cleanApplicationCommand = SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.Elrevia.CleanActiveApplicationCommand);

                    if (cleanApplicationCommand != null)
                    {
                        cleanApplicationCommand.ExecuteBatch(new[] { "--force" });
                    }
                }

                // The list is rebuilt from a fresh read, because the cached meta object was just
                // dropped.
                RefreshListView();
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            // Release previuos project
            if (_metaObject != null && _metaObject.IsToModify)
            {
                // A pending modifiable object is committed before the editor switches to another
                // object, so its changes are kept.
                SystemInstances.ObjectMgr.SetObject(_metaObject, true, this);
            }

            _metaObject = null;

            _projectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// This editor does not use positions. Every pair compares equal, and GetSelection reports
        /// no selection as position -1 with length 0.
        /// </summary>
        public Int32 ComparePositions(Int64 nPosition1, Int64 nPosition2)
        {
            return 0;
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public void GetSelection(out Int64 nPosition, out Int32 nLength)
        {
            nPosition = -1;
            nLength = 0;
        }

        /// <summary>
        /// Mark, Select, UnmarkAll and ExecuteStandardCommand do nothing, and
        /// CanExecuteStandardCommand answers false for every command.
        /// </summary>
        public void Mark(Int64 nPosition, Int32 nLength, Object tag)
        {
        }

        public void Select(Int64 nPosition, Int32 nLength)
        {
        }

        public void UnmarkAll(Object tag)
        {
        }

        public Boolean CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Sets the name of the defiition editor so that it can be changed according to the temlate.
        /// </summary>
        /// <seealso cref="IView.Caption"/>
        public String Caption
        {
            get
            {
                // Falls back to the resource name when the object cannot be read; otherwise the
                // title is the collection's meta object name. The object is cast directly, so it
                // has to be a CustomMenuCollections.
                string result = Properties.Resources.CustomMenuName;
                IMetaObject menuCustom1 = GetObjectToRead();
                if (menuCustom1 != null)
                {
                    CustomMenuCollections menuCol = (CustomMenuCollections)menuCustom1.Object;
                    if (menuCol != null)
                    {
                        result = menuCol.MetaObject.Name;
                    }
                }

                return result;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public DockingPosition DefaultDockingPosition
        {
            // The view only floats; the default and possible docking positions are both Float.
            get { return DockingPosition.Float; }
        }

        public String Description
        {
            get { return Properties.Resources.CustomMenuEditorDescription; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        public Icon LargeIcon
        {
            // Each call creates a new Icon from the resource at the requested size; LargeIcon uses
            // 32 and SmallIcon 16.
            get { return new Icon(Properties.Resources.CustomMenu, 32, 32); }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get { return DockingPosition.Float; }
        }

        public Icon SmallIcon
        {
            get { return new Icon(Properties.Resources.CustomMenu, 16, 16); }
        }

        public override bool Equals(object obj)
        {
            // Two editors are equal when they edit the same object in the same project.
            // GetHashCode XORs the same two fields, so it stays consistent with Equals.
            CustomMenuEditor2 other = obj as CustomMenuEditor2;
            return other != null && 
                   _projectHandle == other._projectHandle && 
                   _objectGuid == other._objectGuid;
        }

        public override int GetHashCode()
        {
            return _projectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
        }

        /// <summary>
        /// Login disables every editing control and logout re-enables them, through the same
        /// SetUiState call.
        /// </summary>
        private void OnOnlineApplicationAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            _isOnline = true;
            SetUiState(false);
        }

        private void OnOnlineApplicationAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            _isOnline = false;
            SetUiState(true);
        }

        /// <summary>
        /// Save does nothing unless the object is checked out for modification, so a compile with
        /// no edits commits nothing.
        /// </summary>
        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            // Only commit the data file to the current application, we don't want to be able to set the data file in an external application.
            Save(false);
        }

        /// <summary>
        /// Entering a spinner applies the conflict rule for that spinner. Entering Min uses the
        /// incrementing rule, so Max's lower bound is lifted to Min's value; entering Max lowers
        /// Min's upper bound to Max's value.
        /// </summary>
        private void upDownMin_Enter(object sender, EventArgs e)
        {
            CapMinMax(true);
        }

        private void upDownMax_Enter(object sender, EventArgs e)
        {
            CapMinMax(false);
        }

        /// <summary>
        /// Adds several parameters at once from the AddMultipleParameters dialog. The menu is
        /// created in collection 0 if it is missing. Each new parameter gets the next free number,
        /// a default name and the full range of its data type, and is added to the menu, the
        /// calculator and the list view in turn.
        /// </summary>
        private void OnBtnAddPlusClick(object sender, EventArgs e)
        {
            FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;

            // The dialog receives this menu's calculator, so the calculator is registered before
            // the dialog opens.
            if (!DataTypeManager.Exists(menuInfo.Type, menuInfo.MenuNumber))
            {
                DataTypeManager.AddCalculator(this, menuInfo.Type, menuInfo.MenuNumber);
            }

            ICustomMenu customMenu = GetMenuToModify();
            if (customMenu == null)
            {
                ICustomMenuCollection menuCollection = _customMenuCollectionObject.GetMenuCollection(0);

                ICustomMenu menu = new CustomMenu(menuInfo.MenuNumber, menuInfo.MenuName);
                menuCollection.AddMenu(menu);
                customMenu = menu;
            }

            AddMultipleParameters dialogBox = new AddMultipleParameters(DataTypeManager.GetCalculator(menuInfo.Type, menuInfo.MenuNumber), menuInfo.Type, customMenu, _ngaModule);

            if (dialogBox.ShowDialog(this) == DialogResult.OK)
            {
                IMultipleParameter parameters = dialogBox.Parameters;

                // The menu takes the type of the selected definition only after the dialog is
                // confirmed.
                customMenu.MenuType = menuInfo.Type;

                for (int count = 0; count < parameters.Quantity; count++)
                {
                    int parameterNumber = customMenu.GetNextAvailableParameterNumber();

                    // The loop stops at the first number that cannot be allocated. Parameters
                    // added in earlier passes stay in the menu.
                    if (parameterNumber == -1)
                    {
                        LogParameterExceedMessage(menuInfo.Type);
                        return;
                    }

                    // The resource format string receives the parameter number as its only
                    // argument.
                    string paramName = string.Format(CultureInfo.CurrentCulture, Resources.CustomMenuEditor2_DefaultParameterName, parameterNumber);
                    
                    CustomParameter parameter = new CustomParameter()
                    {
                        ParameterNumber = parameterNumber,
                        ParameterName = paramName,
                        StorageType = parameters.StorageType,
                        DataType = parameters.DataType,
                        DecimalPlaces = 0,
                        Unit = UnitOptions.None,
                        Caption = string.Empty,
                        Tooltip = string.Empty,
                        IsPseudoReadOnly = false,
                        MaxValue = DataTypeConverters.MaximumDataSize(parameters.DataType),
                        MinValue = DataTypeConverters.MinimumDataSize(parameters.DataType),
                        DisplayFormat = parameters.DisplayFormat,
                    };

                    // A clashing name gets a numeric suffix from GenerateUniqueName. If that gives
                    // up, the name is kept and the check below rejects it.
                    if (customMenu.IsNameInUse(parameter.ParameterName))
                    {
                        string uniqueName = GenerateUniqueName(customMenu, parameter.ParameterName);
                        if (!string.IsNullOrEmpty(uniqueName))
                        {
                            parameter.ParameterName = uniqueName;
                        }
                    }

                    // Any other failure also ends the whole loop, and the duplicate-name message
                    // is shown for it.
                    if (customMenu.CanAddParameter(parameter) != CanAddResult.Success)
                    {
                        MessageBox.Show(Properties.Resources.CustomMenuEditor2_SaveParameter_DuplicateName);

                        return;
                    }

                    customMenu.AddParameter(parameter);

                    DataTypeManager.AddParameter(parameter, menuInfo.Type, menuInfo.MenuNumber);

                    // Remaining space is refreshed here for every menu below 50, without the
                    // _ngaModule check used elsewhere.
                    if (customMenu.MenuNumber < 50)
                    {
                        ShowRemainingSpace(customMenu);
                    }

                    // The columns match those built by RefreshListView and UpdateListView: number,
                    // name, storage type, data type and display type name.
                    ListViewItem listItem = new ListViewItem(parameter.ParameterNumber.ToString(CultureInfo.InvariantCulture));
                    listItem.SubItems.Add(parameter.ParameterName);
                    listItem.SubItems.Add(parameter.StorageTypeViaString);
                    listItem.SubItems.Add(parameter.DataTypeViaString);
                    listItem.SubItems.Add(ParameterDisplayFormatHelper.DisplayFormats.FirstOrDefault(dt => dt.Value == parameter.DisplayFormat).Key);

                    lvwParams.SuspendLayout();
                    lvwParams.Items.Add(listItem);
                    lvwParams.ResumeLayout();
                }
            }
        }

        private void OnTxtCaptionTextChanged(object sender, EventArgs e)
        {
            // The caption is kept to 32 characters. Pasting 40 characters keeps the first 32 and
            // moves the caret to the end. The reassignment raises TextChanged again, which then
            // finds 32 characters and stops.
            if (txtCaption.Text.Length > 32)
            {
                txtCaption.Text = txtCaption.Text.Remove(32);
                txtCaption.SelectionStart = 32;
            }
        }

        /// <summary>
        /// Rebuilds the selected menu through PopulateMenu. Its parameters are removed from the
        /// calculator, the menu is dropped from the modifiable collection and repopulated, and the
        /// new parameters are added back. The menu then counts as unmodified and Reset is disabled.
        /// </summary>
        private void OnBtnResetClick(object sender, EventArgs e)
        {
            FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;

            int menuNumber = menuInfo.MenuNumber;
            ICustomMenu menu = _customMenuCollectionObject.GetMenu(menuNumber);

            // The calculator is cleared with the menu read before the collection is switched to
            // the modifiable object.
            DataTypeManager.RemoveMenu(menu, menuInfo.Type, menuNumber);

            _customMenuCollectionObject = GetParameterListToModify();

            _customMenuCollectionObject.RemoveMenu(menuNumber);
            _customMenuCollectionObject.PopulateMenu(menuNumber, this);

            menu = _customMenuCollectionObject.GetMenu(menuNumber);
            if (menu != null)
            {
                DataTypeManager.AddMenu(menu, menuInfo.Type, menuNumber);

                _datatypeRemainingDisplay.Initialise(DataTypeManager.GetCalculator(
                menuInfo.Type,
                menuNumber));

                RefreshListView();

                menu.IsModified = false;
                btnReset.Enabled = false;
                ShowRemainingSpace(menu);
            }
        }

        private void OnCboStorageTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedIndex maps directly to StorageTypeOptions. PsuedoRo hides the default value,
            // because CreateParameterFromUi stores 0 as its default.
            StorageTypeOptions storType = (StorageTypeOptions)cboStorageType.SelectedIndex;
            upDownDefault.Visible = (storType != StorageTypeOptions.PsuedoRo);
            label_default.Visible = (storType != StorageTypeOptions.PsuedoRo);
            CapMinMax();
        }

        /// <summary>
        /// Adds one parameter with default settings to the selected menu and selects its row. If
        /// collection 0 or the menu is missing, this click only creates it, and a further click
        /// adds the parameter.
        /// </summary>
        private void OnButtonnAddClick(object sender, EventArgs e)
        {
            _customMenuCollectionObject = GetParameterListToModify();

            if (_customMenuCollectionObject != null)
            {
                FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;

                ICustomMenuCollection menuCollection = _customMenuCollectionObject.GetMenuCollection(0);

                if (menuCollection != null)
                {
                    ICustomMenu menu = menuCollection.GetMenu(menuInfo.MenuNumber);

                    if (menu != null)
                    {
                        int parameterNumber = menu.GetNextAvailableParameterNumber();

                        if (parameterNumber == -1)
                        {
                            LogParameterExceedMessage(menu.MenuType);
                            return;
                        }

                        // For Compatibility menus numbered up to 28, fewer than 20 bytes left
                        // blocks the add with a warning.
                        if (_ngaModule && menuInfo.MenuNumber <= 28
                            && DataHelper.CalculateRemainingSpace(menu, _availableSpace) < 20)
                        {
                            LogBuildMessage(
                                Resources.SizeExceededError,
                                Severity.Warning);
                            return;
                        }

                        string paramName = string.Format(CultureInfo.CurrentCulture,
                            Resources.CustomMenuEditor2_DefaultParameterName,
                            parameterNumber);
                        CustomParameter parameter = new CustomParameter(parameterNumber, paramName);

                        // When the default types have no free slot, GetNextStorageType tries to
                        // move the parameter to a type that has one. Its limits are then reset to
                        // the full range of the new data type. If no type is left, the add fails
                        // with a warning.
                        if (!DataTypeManager.CanAddParameter(parameter, menu.MenuType, menuInfo.MenuNumber))
                        {
                            if (DataTypeManager.GetNextStorageType(parameter, menu.MenuType, menuInfo.MenuNumber))
                            {
                                parameter.MinValue = DataTypeConverters.MinimumDataSize(parameter.DataType);
                                parameter.MaxValue = DataTypeConverters.MaximumDataSize(parameter.DataType);
                            }
                            else
                            {
                                LogBuildMessage(
                                    Resources.SizeExceededError,
                                    Severity.Warning);
                                return;
                            }
                        }

                        // The _editParameter is set to newly saved parameter by SaveParameter. After this, any changes to the UI are attempted to update the newly created parameter
                        if (SaveParameter(parameter))
                        {
                            // Multiselect will make both items appear selected. Hiding the fact that another item is still selected.
                            lvwParams.MultiSelect = false;
                            lvwParams.Items[lvwParams.Items.Count - 1].Selected = true;
                            lvwParams.MultiSelect = true;
                        }
                    }
                    else
                    {
                        ICustomMenu customMenu = new CustomMenu(menuInfo.MenuNumber, menuInfo.MenuName) { MenuType = menuInfo.Type };
                        menuCollection.AddMenu(customMenu);
                    }
                }
                else
                {
                    _customMenuCollectionObject.AddMenuCollection(new CustomMenuCollection());
                    menuCollection = _customMenuCollectionObject.GetMenuCollection(0);

                    if (menuCollection != null)
                    {
                        ICustomMenu customMenu = new CustomMenu(menuInfo.MenuNumber, menuInfo.MenuName) { MenuType = menuInfo.Type };
                        menuCollection.AddMenu(customMenu);
                    }
                }
            }
            else
            {
                // A null collection means the object could not be opened for modification.
                LogBuildMessage(
                    Resources.CustomMenuEditor2_MajorError_DeleteAndReAdd,
                    Severity.FatalError);
            }
        }

        /// <summary>
        /// Deletes the selected parameters after confirmation, rebuilds the list and reselects a
        /// nearby row. On success it also refreshes the menu type and the remaining space.
        /// </summary>
        private void OnbtnRemoveClick(object sender, EventArgs e)
        {
            if (lvwParams.SelectedItems.Count == 0)
            {
                MessageBox.Show(Resources.CustomMenuEditor2_NoParameterSelected);
                return;
            }

            bool bSuccess = false;

            if (MessageBox.Show(
                    lvwParams.SelectedItems.Count > 1
                        ? "Do you want to delete the parameters?"
                        : "Do you want to delete the parameter?", Resources.CustomMenuEditor2_RemoveParameter,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                // Index of the row above the first selected row. Removing the row at index 3
                // reselects index 2, while removing index 0 or 1 reselects index 0 once the list
                // is rebuilt.
                int lastIndex = lvwParams.SelectedIndices[0] - 1;

                if (lvwParams.SelectedItems.Count > 1)
                {
                    // Deletion stops at the first failure, and rows deleted before it stay
                    // deleted.
                    foreach (ListViewItem lvi in lvwParams.SelectedItems.OfType<ListViewItem>())
                    {
                        // Column 0 holds the parameter number as invariant-culture text, so it
                        // parses back to the number.
                        bSuccess = DeleteParameter(Convert.ToInt32(lvi.Text));

                        if (!bSuccess)
                        {
                            break;
                        }
                    }
                }
                else if (lvwParams.SelectedItems.Count == 1)
                {
                    bSuccess = DeleteParameter(int.Parse(lvwParams.SelectedItems[0].Text));
                }

                RefreshListView();

                if (lvwParams.Items.Count > 0)
                {
                    lvwParams.Items[(lastIndex > 0) ? lastIndex : 0].Selected = true;
                }

                if (!bSuccess)
                {
                    LogBuildMessage(Resources.FailedToRemovePars, Severity.Warning);
                }
                else 
                {
                    // The menu number is parsed from the selected item's ToString, so that text
                    // has to be a plain integer or int.Parse throws.
                    int menuNumber = int.Parse(cboMenuNumbers.SelectedItem.ToString());

                    ICustomMenuCollection menuCol = _customMenuCollectionObject.GetMenuCollection(0);
                    if (menuCol != null)
                    {
                        ICustomMenu menu = menuCol.GetMenu(menuNumber);

                        if (menu != null)
                        {
                            // Menus 18 to 20 are set to TechModApplication, the same rule that
                            // SaveParameter applies.
                            if (menu.MenuNumber >= 18 && menu.MenuNumber <= 20 && menu.MenuType != CustomMenuType.TechModApplication)
                            {
                                menu.MenuType = CustomMenuType.TechModApplication;
                            }

                            if (_ngaModule && menu.MenuNumber < 50)
                            {
                                ShowRemainingSpace(menu);
                            }
                        }
                    }
                }
            }
        }

        private void OnParameterListSelectedIndexChanged(object sender, EventArgs e)
        {
            // When several rows are selected, only the first is shown.
            if (lvwParams.SelectedItems.Count > 0)
            {
                RefreshParameterDefinition(int.Parse(lvwParams.SelectedItems[0].Text));
            }

            // Re-evaluated on every selection change, because the Remove button depends on the
            // selection count.
            SetUiState(!_isOnline);
        }

        private void OnButtonSaveClick(object sender, EventArgs e)
        {
            // CreateParameterFromUi returns null after showing a message about a reserved name,
            // and nothing is saved then. Otherwise the parameter being edited is replaced by the
            // new one.
            ICustomParameter parameter = CreateParameterFromUi();

            if (parameter != null)
            {
                SaveParameter(parameter, _editParameter);
            }
        }

        private void OnChkOpenLoopCheckedChanged(object sender, EventArgs e)
        {
            // Each mode checkbox writes straight to the modifiable menu, so toggling one checks
            // the object out for modification. The designer starts these checkboxes hidden.
            GetMenuToModify().OpenLoop = chkOpenLoop.Checked;
        }

        private void OnChkRfcsCheckedChanged(object sender, EventArgs e)
        {
            GetMenuToModify().RFC_S = chkRFC_S.Checked;
        }

        private void OnChkRfcaCheckedChanged(object sender, EventArgs e)
        {
            GetMenuToModify().RFC_A = chkRFC_A.Checked;
        }

        private void OnChkRegenCheckedChanged(object sender, EventArgs e)
        {
            GetMenuToModify().Regen = chkRegen.Checked;
        }

        /// <summary>
        /// Makes sure the selected menu exists and chooses which controls apply to it. It then
        /// points the remaining-types display at the menu's calculator and refills the list.
        /// </summary>
        private void OnCboMenuNumbersSelectedIndexChanged(object sender, EventArgs e)
        {
            txtCaption.Enabled = true;

            FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;
            ICustomMenu customMenu = GetMenuToRead();

            if (customMenu == null)
            {
                customMenu = new CustomMenu(menuInfo.MenuNumber, menuInfo.MenuName) { MenuType = menuInfo.Type };
                _customMenuCollectionObject = GetParameterListToModify();
                if (_customMenuCollectionObject != null)
                {
                    // Menus 18 to 20 are created through PopulateMenu and then read again. Any
                    // other missing menu is added empty with the definition's number, name and
                    // type.
                    if (menuInfo.MenuNumber >= 18 && menuInfo.MenuNumber <= 20)
                    {
                        _customMenuCollectionObject.PopulateMenu(menuInfo.MenuNumber, this);
                        customMenu = GetMenuToRead();
                    }
                    else
                    {
                        _customMenuCollectionObject.AddMenu(customMenu);
                    }
                }
            }

            if (_ngaModule && customMenu != null && menuInfo.MenuNumber < 50)
            {
                ShowRemainingSpace(customMenu);
            }

            // There are three layouts. Extended menus hide remaining space and Reset and lock the
            // caption. Menus 18 to 20 show Reset, enabled only when the menu was modified. All
            // other menus show remaining space without Reset. Outside Compatibility mode only the
            // last layout applies.
            if (_ngaModule && (menuInfo.MenuNumber >= DdfHelper.MinExtendedMenu) &&
                (menuInfo.MenuNumber <= DdfHelper.MaxExtendedMenu))
            {
                RemainingSpaceVisible(false);
                btnReset.Visible = false;
                txtCaption.Enabled = false;
            }
            else if ( _ngaModule &&
                 (menuInfo.MenuNumber >= 18) &&
                 (menuInfo.MenuNumber <= 20))
            {
                RemainingSpaceVisible(true);
                btnReset.Visible = true;
                if (customMenu != null)
                {
                    btnReset.Enabled = customMenu.IsModified;
                }
            }
            else
            {
                RemainingSpaceVisible(true);
                btnReset.Visible = false;
            }

            if (customMenu != null)
            {
                // The calculator is keyed by the menu's own type and the selected number, and is
                // filled from the menu only on first use.
                if (!DataTypeManager.Exists(
                    customMenu.MenuType,
                    menuInfo.MenuNumber))
                {
                    DataTypeManager.AddCalculator(
                        this,
                        customMenu.MenuType,
                        menuInfo.MenuNumber);
                }

                if (!DataTypeManager.IsInitialised(
                    customMenu.MenuType,
                    menuInfo.MenuNumber))
                {
                    DataTypeManager.Initialise(
                        new List<ICustomParameter>(customMenu.ParametersList.Values),
                        customMenu.MenuType,
                        menuInfo.MenuNumber);
                }

                _datatypeRemainingDisplay.Initialise(DataTypeManager.GetCalculator(
                    customMenu.MenuType,
                    menuInfo.MenuNumber));
            }

            RefreshListView();
        }

        /// <summary>
        /// Adds a message of the given severity to the compiler message category. By default the
        /// text is prefixed with the current short time and " : ".
        /// </summary>
        internal static void LogBuildMessage(string text, Severity severity, bool includeTime = true)
        {
            ICTMessage infoMessage = ComponentManager.Singleton.InstanceFactory.CreateInstance<ICTMessage>(ObjectGuids.Mcs.MessageType, new NewestVersionConstraint());
            infoMessage.Text = includeTime ? string.Format("{0} : {1}", DateTime.Now.ToShortTimeString(), text) : text;
            infoMessage.Severity = severity;
            SystemInstances.MessageStorage.AddMessage(CoreHelper.CreateMessageCategoryInstanceSafe(MessageCategoryGuids.Elrevia.CompilerMessageCategory), infoMessage);
        }

        private void CapMinMax()
        {
            CapMinMax(true);
        }

        /// <summary>
        /// Recomputes the ranges of the Min, Max and Default spinners from the selected data type,
        /// storage index and decimal places. incrementing decides which spinner wins a conflict:
        /// true lifts Max's lower bound to Min's value, false lowers Min's upper bound to Max's
        /// value.
        /// </summary>
        private void CapMinMax(bool incrementing)
        {
            if (_inCapCheck)
            {
                return;
            }

            try
            {
                _inCapCheck = true;

                DataTypeOptions dataType = (DataTypeOptions)cboDataType.SelectedIndex;
                // With storage index 0, Min may not exceed zero and Max may not go below zero, so
                // the allowed range always includes zero.
                bool psuedoOnlyStorage = (cboStorageType.SelectedIndex == 0);
                int dp = (int)upDownDecPlaces.Value;

                // Setup new bounds
                upDownMin.Minimum = ValueHelper.RestoreLongToDecimal(DataTypeConverters.MinimumDataSize(dataType), dp);
                upDownMin.Maximum = psuedoOnlyStorage ? decimal.Zero : ValueHelper.RestoreLongToDecimal(DataTypeConverters.MaximumDataSize(dataType), dp);

                // Changing a spinner's Minimum or Maximum pulls its Value into the new range,
                // which raises ValueChanged. The guard above turns those nested calls into no-ops.
                upDownMax.Minimum = psuedoOnlyStorage ? decimal.Zero : ValueHelper.RestoreLongToDecimal(DataTypeConverters.MinimumDataSize(dataType), dp);
                upDownMax.Maximum = ValueHelper.RestoreLongToDecimal(DataTypeConverters.MaximumDataSize(dataType), dp);

                // With Min at 10 and incrementing, Max can no longer be set below 10. With Max at
                // 50 and not incrementing, Min can no longer exceed 50.
                if (incrementing && upDownMax.Minimum < upDownMin.Value)
                {
                    upDownMax.Minimum = upDownMin.Value;
                }
                else if (!incrementing && upDownMin.Maximum > upDownMax.Value)
                {
                    upDownMin.Maximum = upDownMax.Value;
                }

                // Default is kept between the current Min and Max values.
                upDownDefault.Minimum = upDownMin.Value;
                upDownDefault.Maximum = upDownMax.Value;

                // A spinner whose range has collapsed to a single value is disabled.
                upDownMin.Enabled = upDownMin.Minimum != upDownMin.Maximum;
                upDownMax.Enabled = upDownMax.Minimum != upDownMax.Maximum;

            }
            finally
            {
                _inCapCheck = false;
            }
        }

        /// <summary>
        /// Resets the value controls for a newly chosen data type. Decimal places go to 0, bounds
        /// are recomputed, Max and Min are set to the type's full range, and the decimal-places
        /// limit is set by type.
        /// </summary>
        private void OnCboDataTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            upDownDecPlaces.Enabled = true;
            DataTypeOptions selectedDataType = (DataTypeOptions)cboDataType.SelectedIndex;

            // defaulting NupDpPlaces to 0.
            upDownDecPlaces.Value = 0;

            // Bounds are recomputed at 0 decimal places before the new values are assigned, so the
            // full-range values fit.
            CapMinMax();

            try
            {
                // Assigning a value outside the spinner's range throws
                // ArgumentOutOfRangeException, and the catch falls back to 0.
                upDownMax.Value = DataTypeConverters.MaximumDataSize(selectedDataType);
            }
            catch (Exception)
            {
                upDownMax.Value = 0;
            }

            try
            {
                upDownMin.Value = DataTypeConverters.MinimumDataSize(selectedDataType);
            }
            catch (Exception)
            {
                upDownMin.Value = 0;
            }

            // Bool locks decimal places at 0. Sint and Usint allow up to 3, Int and Uint up to 5,
            // and Dint and Udint up to MaxDecimalPlacesSupported. Any other type keeps the last
            // maximum.
            switch (selectedDataType)
            {
                case DataTypeOptions.Bool:
                    upDownDecPlaces.Value = 0;
                    upDownDecPlaces.Enabled = false;
                    break;

                case DataTypeOptions.Sint:
                case DataTypeOptions.Usint:
                    upDownDecPlaces.Maximum = 3;
                    break;

                case DataTypeOptions.Int:
                case DataTypeOptions.Uint:
                    upDownDecPlaces.Maximum = 5;
                    break;

                case DataTypeOptions.Dint:
                case DataTypeOptions.Udint:
                    upDownDecPlaces.Maximum = CustomMenuInfo.MaxDecimalPlacesSupported;
                    break;
            }
        }

        private void OnTxtParamNameTextChanged(object sender, EventArgs e)
        {
            // The error icon is shown while the name is invalid and cleared once it is valid.
            // SaveParameter checks the name again.
            if (ProjectHelper.IsValidObjectName(txtParamName.Text))
            {
                errorProvider.SetError(txtParamName, string.Empty);
            }
            else
            {
                errorProvider.SetError(txtParamName, Resources.CustomMenuEditor2_InvalidName);
            }
        }

        private void OnTextMenuTextChanged(object sender, EventArgs e)
        {
            // Save is enabled only for a valid name that differs from the menu's current name and
            // is used by no menu in any collection.
            bool isValidName = ProjectHelper.IsValidObjectName(txtMenuName.Text);
            errorProvider.SetError(txtMenuName, isValidName ? string.Empty : Resources.CustomMenuEditor2_InvalidName);

            ICustomMenu menu = GetMenuToRead();
            if (menu != null)
            {
                buttonSaveMenuName.Enabled = (menu.MenuName != txtMenuName.Text)
                                            && isValidName
                                            && IsMenuNameUnique(txtMenuName.Text);
            }
        }

        /// <summary>
        /// Renames the modifiable menu. RefreshListView then writes the stored name back into the
        /// box.
        /// </summary>
        private void UpdateMenuName()
        {
            string menuTitle = txtMenuName.Text;

            ICustomMenu updateMenu = GetMenuToModify();
            if (updateMenu != null)
            {
                updateMenu.MenuName = menuTitle;
            }

            RefreshListView();
        }

        private void buttonSaveMenuName_Click(object sender, EventArgs e)
        {
            UpdateMenuName();

            // After the rename, Save stays disabled until the text changes again. The refresh
            // resets the text, and its TextChanged re-evaluates the button.
            buttonSaveMenuName.Enabled = false;

            RefreshListView();
        }

        /// <summary>
        /// Applies a new count of decimal places. Spinner precision and increment are updated
        /// first, then CapMinMax recomputes the bounds at that precision, and ValidateValue caps
        /// each value.
        /// </summary>
        private void OnUpDownDecPlacesValueChanged(object sender, EventArgs e)
        {
            int dp = (int)upDownDecPlaces.Value;

            // Update
            upDownDefault.DecimalPlaces = dp;
            upDownMin.DecimalPlaces = dp;
            upDownMax.DecimalPlaces = dp;

            // Increment
            upDownMin.Increment = ValueHelper.SetIncrementFromDp(dp);
            upDownMax.Increment = ValueHelper.SetIncrementFromDp(dp);
            upDownDefault.Increment = ValueHelper.SetIncrementFromDp(dp);

            // Bounds
            CapMinMax();

            // Do range check
            upDownMin.Value = ValidateValue(upDownMin.Value);
            upDownMax.Value = ValidateValue(upDownMax.Value);
            upDownDefault.Value = ValidateValue(upDownDefault.Value);
        }

        private void OnUpDownMaxValueChanged(object sender, EventArgs e)
        {
            // Changing Max uses the non-incrementing rule, so Min's upper bound follows Max.
            CapMinMax(false);
        }

        private void OnUpDownMinValueChanged(object sender, EventArgs e)
        {
            CapMinMax(true);
        }

        private void OnCbKeypadDisplayTypeChanged(object sender, EventArgs e)
        {
            // Maps the selected display name to its format. A standard format frees the unit,
            // decimal places and data type; any other format locks them and applies the format's
            // restricted data type.
            string restrictedDataType = ParameterDisplayFormatHelper.GetRestrictedDataType(ParameterDisplayFormatHelper.DisplayFormats[(string)cbKeypadDisplayType.SelectedItem], out bool isStd);
            if (isStd)
            {
                OnParameterDisplayTypeChanged(true);

                return;
            }

            OnParameterDisplayTypeChanged(false, restrictedDataType);
        }

        /// <summary>
        /// Displays the currently selected parameter, within the Definition window.
        /// </summary>
        /// <param name="paramNum">The ICustomParameter to display.</param>
        private void RefreshParameterDefinition(int paramNum)
        {
            // Does nothing when the menu or the parameter number is not found.
            ICustomMenu menu = GetMenuToRead();
            if (menu != null)
            {
                ICustomParameter param = menu.GetParameter(paramNum);
                if (param != null)
                {
                    DisplayCustomParam(param);
                }
            }
        }

        private ICustomMenuCollections GetParameterListToRead()
        {
            // Never returns null. When the object cannot be read, an empty, unsaved collection is
            // returned instead.
            IMetaObject pou = GetObjectToRead();
            if (pou == null)
            {
                return new CustomMenuCollections();
            }

            return (ICustomMenuCollections)pou.Object;
        }

        private ICustomMenuCollections GetParameterListToModify()
        {
            // Returns null when the object cannot be opened for modification.
            IMetaObject pou = GetObjectToModify();
            if (pou != null && pou.IsToModify)
            {
                return (ICustomMenuCollections)pou.Object;
            }

            return null;
        }

        /// <summary>
        /// Loads a parameter into the definition group, first offering to save edits to the
        /// parameter being left.
        /// </summary>
        private void DisplayCustomParam(ICustomParameter par)
        {
            // Leaving a parameter being edited, ask to save any changes.
            if (_editParameter != null && par != _editParameter)
            {
                // Unsaved edits are found by comparing a parameter built from the controls with
                // the one being edited. On Yes, it is saved before the controls are overwritten.
                ICustomParameter newParameter = this.CreateParameterFromUi();
                if (newParameter != null && !newParameter.Equals(_editParameter))
                {
                    DialogResult result = MessageBox.Show(
                        Resources.CustomMenuEditor2_EditedParamChange_MessageBox,
                        Resources.CustomMenuEditor2_EditedParamChange_MessageBox_Title,
                        MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes)
                    {
                        SaveParameter(newParameter, _editParameter);
                    }
                }
            }

            // Set _editParameter to par after any previous altered value have be saved.
            _editParameter = par;

            if (par != null)
            {
                int decimalplaces;

                // Should only allow 5, not 10 decimal places.
                // There was an error previously, which limited the max dp.
                // Restrict again here
                if (_editParameter.DecimalPlaces > CustomMenuInfo.MaxDecimalPlacesSupported)
                {
                    decimalplaces = CustomMenuInfo.MaxDecimalPlacesSupported;
                }
                else
                {
                    decimalplaces = _editParameter.DecimalPlaces;
                }

                upDownParameterNumber.Value = _editParameter.ParameterNumber;
                txtParamName.Text = _editParameter.ParameterName;
                // The data type assignment resets decimal places to 0 through its handler, so
                // decimal places are set after it. Max and Min come last, so the spinners already
                // have their precision and bounds.
                cboStorageType.SelectedIndex = (int)_editParameter.StorageType;
                cboDataType.SelectedIndex = (int)_editParameter.DataType;
                upDownDecPlaces.Value = decimalplaces;
                cboUnit.SelectedItem = CustomParameter.ConvertUnitOption(_editParameter.Unit);

                // Max is set before Min. Each assignment runs CapMinMax through ValueChanged, so
                // the new Max already limits Min when Min is set.
                upDownMax.Value = ValueHelper.RestoreLongToDecimal(_editParameter.MaxValue, decimalplaces);
                upDownMin.Value = ValueHelper.RestoreLongToDecimal(_editParameter.MinValue, decimalplaces);

                // Check storage type.
                if (_editParameter.StorageType != StorageTypeOptions.PsuedoRo)
                {
                    // PsuedoRo parameters leave the Default spinner as it was; the spinner is
                    // hidden for them.
                    upDownDefault.Value = ValueHelper.RestoreLongToDecimal(_editParameter.DefaultValue, decimalplaces);
                }

                txtCaption.Text = _editParameter.Caption;
                txtTooltip.Text = _editParameter.Tooltip;
                ckBoxReadOnly.Checked = _editParameter.IsPseudoReadOnly;
                // The index is the format's position among the DisplayFormats values, the same
                // order as the keys used to fill the combo. A format that is not found gives -1
                // and clears the selection.
                cbKeypadDisplayType.SelectedIndex = ParameterDisplayFormatHelper.DisplayFormats.Values.ToList().IndexOf(_editParameter.DisplayFormat);
            }
        }

        /// <summary>
        /// Generates a unique name for a parameter within the scope of it's menu.
        /// </summary>
        /// <param name="menu">The parameter's menu.</param>
        /// <param name="name">The parameter name.</param>
        /// <returns>A unique name or null on failure.</returns>
        private string GenerateUniqueName(ICustomMenu menu, string name)
        {
            // Tries name_1, name_2 and so on, and returns the first unused name. If Speed_1 is
            // taken, Speed_2 is returned. Once 32767 suffixed names are all in use, null is
            // returned.
            const int MaxAttempts = short.MaxValue;
            int iteration = 1;
            while (menu.IsNameInUse(name + "_" + iteration))
            {
                iteration++;

                if (iteration > MaxAttempts)
                {
                    return null;
                }
            }

            return name + "_" + iteration;
        }

        private bool SaveParameter(ICustomParameter parameter)
        {
            return SaveParameter(parameter, null);
        }

        /// <summary>
        /// Adds parameter to the modifiable menu, or replaces existingParameter with it, keeping
        /// the calculator's slots in step with the menu. Early failures show a message or log an
        /// error and return false. A run that reaches the end returns true, also when bSuccess
        /// stayed false on a no-slot path.
        /// </summary>
        private bool SaveParameter(ICustomParameter parameter, ICustomParameter existingParameter)
        {
            bool bSuccess = false;

            ICustomMenu menu = GetMenuToModify();
            if (menu != null)
            {
                // Menus 18 to 20 are set to TechModApplication before any slot check.
                if ((menu.MenuNumber >= 18) && (menu.MenuNumber <= 20) && menu.MenuType != CustomMenuType.TechModApplication)
                {
                    menu.MenuType = CustomMenuType.TechModApplication;
                }

                // Slot availability is worked out before the name is validated, and both branches
                // use it.
                bool dataSlot = DataTypeManager.CanAddParameter (parameter, menu.MenuType, menu.MenuNumber);
                if (!ProjectHelper.IsValidObjectName(parameter.ParameterName))
                {
                    MessageBox.Show(Properties.Resources.CustomMenuEditor2_InvalidParameterNameOnSave, Properties.Resources.CustomMenuEditor2_InvalidParameterNameOnSaveTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                if (existingParameter != null)
                {
                    // Duplicate names and duplicate numbers are each reported with their own
                    // message.
                    switch (menu.CanAddParameter(parameter, existingParameter))
                    {
                        case CanAddResult.DuplicateParameterName:
                            MessageBox.Show(Properties.Resources.CustomMenuEditor2_SaveParameter_DuplicateName);
                            return false;
                        case CanAddResult.DuplicateParameterNumber:
                            MessageBox.Show(Properties.Resources.CustomMenuEditor2_SaveParameter_DuplicateNumber);
                            return false;
                        default:
                            bSuccess = true;

                            if (_ngaModule)
                            {
                                if ((menu.MenuType == CustomMenuType.Drive) ||
                                    (menu.MenuType == CustomMenuType.TechModApplication))
                                {
                                    // In Compatibility mode, drive and application menus must
                                    // still have space after the change. CanAddParameter tries the
                                    // replacement in place and then restores the menu.
                                    if (!CanAddParameter(menu, parameter))
                                    {
                                        LogParameterExceedMessage(menu.MenuType);
                                        return false;
                                    }
                                }
                            }

                            // Only delete parameter in data file if the type is different.
                            if ((existingParameter.StorageType != parameter.StorageType) || (existingParameter.DataType != parameter.DataType))
                            {
                                // A new storage or data type needs a free slot. The old parameter
                                // leaves the calculator before the menu, while it can still be
                                // found there, and the new one is added to both.
                                if (dataSlot)
                                {
                                    DataTypeManager.RemoveParameter(existingParameter, menu.MenuType, menu.MenuNumber);
                                    menu.RemoveParameter(existingParameter.ParameterNumber);
                                    DataTypeManager.AddParameter(parameter, menu.MenuType, menu.MenuNumber);
                                    menu.AddParameter(parameter);
                                }
                                else
                                {
                                    ShowNoDataSlotsWarning();
                                    bSuccess = false;
                                }
                            }
                            else
                            {
                                // With the same types, the calculator's slot use does not change,
                                // so only the menu entry is swapped.
                                menu.RemoveParameter(existingParameter.ParameterNumber);
                                menu.AddParameter(parameter);
                            }

                            break;
                    }
                }
                else
                {
                    // A new parameter first needs a free parameter number.
                    if (menu.GetNextAvailableParameterNumber() == -1)
                    {
                        LogParameterExceedMessage(menu.MenuType);
                        return false;
                    }

                    if (dataSlot)
                    {
                        // Same 20-byte limit as the New button, for Compatibility menus numbered
                        // up to 28.
                        if (_ngaModule && menu.MenuNumber <= 28
                            && DataHelper.CalculateRemainingSpace(menu, _availableSpace) < 20)
                        {
                            LogParameterExceedMessage(menu.MenuType);
                            return false;
                        }

                        if (menu.IsNameInUse(parameter.ParameterName))
                        {
                            string uniqueName = GenerateUniqueName(menu, parameter.ParameterName);
                            if (!string.IsNullOrEmpty(uniqueName))
                            {
                                parameter.ParameterName = uniqueName;
                            }
                        }

                        // Any clash left after renaming stops the save with the duplicate-name
                        // message.
                        bSuccess = (menu.CanAddParameter(parameter) == CanAddResult.Success);
                        if (!bSuccess)
                        {
                            MessageBox.Show(Properties.Resources.CustomMenuEditor2_SaveParameter_DuplicateName);

                            return false; ;
                        }

                        menu.AddParameter(parameter);

                        // Here the menu is updated before the calculator, the reverse of the
                        // replacement branch.
                        DataTypeManager.AddParameter(parameter, menu.MenuType, menu.MenuNumber);
                    }
                    else
                    {
                        ShowNoDataSlotsWarning();
                    }
                }

                // The list changes only on success, but _editParameter becomes the given parameter
                // on every path that gets this far.
                if (bSuccess)
                {
                    UpdateListView(parameter, existingParameter);
                }

                _editParameter = parameter;

                // A change to an application menu marks the menu modified and enables Reset.
                if (menu.MenuType == CustomMenuType.TechModApplication)
                {
                    menu.IsModified = true;
                    btnReset.Enabled = true;
                }

                if (_ngaModule && menu.MenuNumber < 50)
                {
                    ShowRemainingSpace(menu);
                }
            }

            return true;
        }

        /// <summary>
        /// Formats the exceeded message with the storage combo's SelectedText.
        /// </summary>
        private void ShowNoDataSlotsWarning()
        {
            MessageBox.Show(
                 string.Format(
                     CultureInfo.CurrentCulture,
                     Resources.CustomMenuEditor2_SaveParameter_ExceededError,
                     cboStorageType.SelectedText),
                 string.Format(
                     CultureInfo.CurrentCulture,
                     Resources.CustomMenuEditor2_SaveParameter_ExceededError_Title),
                 MessageBoxButtons.OK,
                 MessageBoxIcon.Question);
        }

        /// <summary>
        /// Adds a row for parameterToAdd. When replacing, it first removes the row whose number
        /// matches parameterToRemove, found through GetParameterListViewItem.
        /// </summary>
        private void UpdateListView(ICustomParameter parameterToAdd, ICustomParameter parameterToRemove)
        {
            ListViewItem listItem = new ListViewItem(parameterToAdd.ParameterNumber.ToString(CultureInfo.InvariantCulture));
            listItem.SubItems.Add(parameterToAdd.ParameterName);
            listItem.SubItems.Add(parameterToAdd.StorageTypeViaString);
            listItem.SubItems.Add(parameterToAdd.DataTypeViaString);
            listItem.SubItems.Add(ParameterDisplayFormatHelper.DisplayFormats.FirstOrDefault(dt => dt.Value == parameterToAdd.DisplayFormat).Key);

            lvwParams.SuspendLayout();

            if(parameterToRemove != null)
            {
                lvwParams.Items.RemoveAt(GetParameterListViewItem(parameterToRemove.ParameterNumber));
            }

            lvwParams.Items.Add(listItem);
            lvwParams.ResumeLayout();
        }

        /// <summary>
        /// Builds a parameter from the definition controls, or returns null after a message when
        /// the name is a reserved word or contains a reserved substring. Spinner decimals are
        /// converted to the stored integer form at the chosen decimal places.
        /// </summary>
        private ICustomParameter CreateParameterFromUi()
        {
            if (StringsHelper.IsReservedWord(txtParamName.Text))
            {
                MessageBox.Show(string.Format(Resources.CustomMenuEditor2_ReservedWord, txtParamName.Text));
                return null;
            }

            if (StringsHelper.IsSubStringOfReadWriteFunctions(txtParamName.Text))
            {
                MessageBox.Show(Resources.CustomMenuEditor2_ContainsSubString);
                return null;
            }

            CustomParameter parameter = new CustomParameter()
            {
                ParameterNumber = (int)upDownParameterNumber.Value,
                ParameterName = txtParamName.Text,
                StorageType = (StorageTypeOptions)cboStorageType.SelectedIndex,
                DataType = (DataTypeOptions)cboDataType.SelectedIndex,
                DecimalPlaces = (int)upDownDecPlaces.Value,
                Unit = CustomParameter.ConvertUnitString(cboUnit.SelectedItem.ToString()),
                Caption = txtCaption.Text,
                Tooltip = txtTooltip.Text,
                IsPseudoReadOnly = ckBoxReadOnly.Checked,
                DisplayFormat = ParameterDisplayFormatHelper.DisplayFormats[(string)cbKeypadDisplayType.SelectedItem]
            };

            parameter.MaxValue = ValueHelper.ConvertDecimalToInt64(upDownMax.Value, parameter.DecimalPlaces);
            parameter.MinValue = ValueHelper.ConvertDecimalToInt64(upDownMin.Value, parameter.DecimalPlaces);

            // Don't let psuedo read only parameters have a default value
            parameter.DefaultValue = parameter.StorageType == StorageTypeOptions.PsuedoRo ? 0 : ValueHelper.ConvertDecimalToInt64(upDownDefault.Value, parameter.DecimalPlaces);

            return parameter;
        }

        /// <summary>
        /// Removes one parameter from the selected menu in the modifiable collection and from that
        /// menu's calculator. Returns false when the menu cannot be found or the removal throws.
        /// </summary>
        private bool DeleteParameter(int paramNumber)
        {
            bool bSuccess = false;

            _customMenuCollectionObject = GetParameterListToModify();

            var menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;

            ICustomMenuCollection menuCol = _customMenuCollectionObject.GetMenuCollection(0);
            
            if (menuCol != null)
            {
                ICustomMenu menu = menuCol.GetMenu(menuInfo.MenuNumber);

                if (menu != null)
                {
                    try
                    {
                        // The calculator is updated first because it needs the parameter object,
                        // which GetParameter cannot return once the menu has dropped it.
                        this.DataTypeManager.RemoveParameter(menu.GetParameter(paramNumber), menu.MenuType, menuInfo.MenuNumber);
                        menu.RemoveParameter(paramNumber);

                        if (menu.MenuType == CustomMenuType.TechModApplication)
                        {
                            menu.IsModified = true;
                            btnReset.Enabled = true;
                        }

                        bSuccess = true;
                    }
                    catch (Exception)
                    {
                        // On failure the list is rebuilt from the stored menu, so it shows what
                        // actually remains.
                        RefreshListView();
                        bSuccess = false;
                    }

                    // The definition group stays enabled only offline and while the menu still has
                    // parameters.
                    groupParameterDefinition.Enabled = (!_isOnline && (menu.ParametersList.Count != 0));
                }
            }

            return bSuccess;
        }

        private bool IsMenuNameUnique(string name)
        {
            // Checks the name against every menu in every collection, including the current one.
            return !_customMenuCollectionObject.MenuCollectionsList.Any(mColl => mColl.MenusList.Any(menu => menu.MenuName == name));    
        }

        /// <summary>
        /// Sets the collection and default name attributes for a specific menu number.
        /// </summary>
        /// <param name="menuInfo">The target menu.</param>
        private void SetMenuNumber(FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition menuInfo)
        {
            // Ensures collection 0 exists for the chosen menu and creates it from menuInfo if
            // needed, unless CopyingFromDriveToModule has already renumbered an existing menu into
            // it. Nothing happens when the object cannot be opened for modification.
            _customMenuCollectionObject = GetParameterListToModify();
            if (_customMenuCollectionObject != null)
            {
                if (!CopyingFromDriveToModule(menuInfo.MenuNumber))
                {
                    if (_customMenuCollectionObject.GetMenuCollection(0) == null)
                    {
                        _customMenuCollectionObject.AddMenuCollection(new CustomMenuCollection(menuInfo));
                    }
                }
            }
        }

        /// <summary>
        /// When menu 30 exists and menuNumber is 25 to 27, menu 30 and collection 0 take that
        /// number and the definition's name. The menu then gets a calculator under its type and new
        /// number. Returns true only in that case.
        /// </summary>
        private bool CopyingFromDriveToModule(int menuNumber)
        {
            bool bCopying = false;
            ICustomMenu menu = _customMenuCollectionObject.GetMenu(30);

            if (menu != null)
            {
                if ((menuNumber >= 25) && (menuNumber <= 27))
                {
                    menu.MenuNumber = menuNumber;

                    ICustomMenuCollection collection = _customMenuCollectionObject.GetMenuCollection(0);

                    if (collection != null)
                    {
                        collection.MenuNumber = menuNumber;
                        menu.MenuNumber = menuNumber;
                        menu.MenuName = DdfHelper.GetMenuDefinition(menuNumber).MenuName;

                        if (!DataTypeManager.Exists(menu.MenuType, menuNumber))
                        {
                            DataTypeManager.AddCalculator(this, menu.MenuType, menuNumber);
                        }

                        if (!DataTypeManager.IsInitialised(menu.MenuType, menuNumber))
                        {
                            DataTypeManager.Initialise(                               
                                new List<ICustomParameter>(menu.ParametersList.Values),
                                menu.MenuType,
                                menuNumber);
                        }

                        _datatypeRemainingDisplay.Initialise(DataTypeManager.GetCalculator(
                            menu.MenuType,
                            menuNumber));

                        bCopying = true;
                    }
                }
            }

            return bCopying;
        }
        
        private ICustomMenu GetMenuToRead()
        {
            // Refreshes _customMenuCollectionObject from the read object and returns the menu for
            // the combo's selected number from collection 0. It returns null when that collection
            // or menu is missing. The selected item is cast and used directly, so the combo needs
            // a selection.
            _customMenuCollectionObject = GetParameterListToRead();
            var menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;
            ICustomMenuCollection collection = _customMenuCollectionObject.GetMenuCollection(0);
            return collection == null ? null : collection.GetMenu(menuInfo.MenuNumber);
        }

        private ICustomMenu GetMenuToModify()
        {
            // Same lookup on the modifiable object; returns null when the object cannot be checked
            // out.
            _customMenuCollectionObject = GetParameterListToModify();
            if (_customMenuCollectionObject == null)
            {
                return null;
            }
            var menuInfo = (FenveZa.Elrevia.Plugins.CustomMenus.Helpers.DdfHelper.AvailableMenuDefinition)cboMenuNumbers.SelectedItem;
            ICustomMenuCollection collection = _customMenuCollectionObject.GetMenuCollection(0);
            return collection == null ? null : collection.GetMenu(menuInfo.MenuNumber);
        }

        /// <summary>
        /// A non-standard format selects its restricted data type if the combo lists it, then sets
        /// unit None and 0 decimal places. Setting the data type runs its handler, which re-enables
        /// decimal places, and the last line disables them again. The three controls are enabled
        /// only for standard formats.
        /// </summary>
        private void OnParameterDisplayTypeChanged(bool isStd, string restrictedDataType = null)
        {
            if (!isStd)
            {
                // Set data type usd as default.
                if (restrictedDataType != null && cboDataType.Items.Cast<string>().Contains(restrictedDataType))
                {
                    cboDataType.SelectedItem = restrictedDataType;
                }

                cboUnit.SelectedIndex = (int)UnitOptions.None;
                upDownDecPlaces.Value = decimal.Zero;
            }

            cboUnit.Enabled = upDownDecPlaces.Enabled = cboDataType.Enabled = isStd;
        }

        private void ShowRemainingSpace(ICustomMenu customMenu)
        {
            // Below 20 bytes the label turns red, the same threshold that blocks adds on the
            // Compatibility paths.
            int remaining = DataHelper.CalculateRemainingSpace(customMenu, _availableSpace);
            lblRemainingSpace.Text = remaining + " bytes";
            lblRemainingSpace.ForeColor = (remaining < 20) ? Color.Red : Color.Black;
        }

        /// <summary>
        /// Enables or disables all editing controls together. The definition group also needs at
        /// least one row, and Remove needs a selected row.
        /// </summary>
        private void SetUiState(bool bCanEdit)
        {
            SetAddButtonState(bCanEdit);
            SetRemoveButtonState(bCanEdit);

            btnReset.Enabled = bCanEdit;
            groupParameterDefinition.Enabled = (bCanEdit && lvwParams.Items.Count > 0);

            chkOpenLoop.Enabled = bCanEdit;
            chkRFC_A.Enabled = bCanEdit;
            chkRFC_S.Enabled = bCanEdit;
            chkRegen.Enabled = bCanEdit;
            txtMenuName.Enabled = bCanEdit;
        }

        private void SetAddButtonState(bool bCanEdit)
        {
            btnAdd.Enabled = bCanEdit;
            btnAddPlus.Enabled = bCanEdit;
        }

        private void SetRemoveButtonState(bool bCanEdit)
        {
            btnRemove.Enabled = (bCanEdit && lvwParams.SelectedItems.Count >= 1);
        }

        /// <summary>
        /// Rebuilds the list from the stored menu, sorts it and copies the stored menu name into
        /// the name box. When no menu is found, the list is left empty and the name and group state
        /// are left as they were.
        /// </summary>
        private void RefreshListView()
        {
            lvwParams.Items.Clear();

            var menu = GetMenuToRead();
            if (menu != null)
            {
                txtMenuName.Text = menu.MenuName;
                groupParameterDefinition.Enabled = (!_isOnline && (menu.ParametersList.Count != 0));
                foreach (var pair in menu.ParametersList)
                {
                    var listItem = new ListViewItem(pair.Value.ParameterNumber.ToString(CultureInfo.InvariantCulture));
                    listItem.SubItems.Add(pair.Value.ParameterName);
                    listItem.SubItems.Add(pair.Value.StorageTypeViaString);
                    listItem.SubItems.Add(pair.Value.DataTypeViaString);
                    listItem.SubItems.Add(ParameterDisplayFormatHelper.DisplayFormats.FirstOrDefault(dt => dt.Value == pair.Value.DisplayFormat).Key);
                    lvwParams.Items.Add(listItem);
                }

                lvwParams.Sort();
            }
        }

        /// <summary>
        /// Returns the index of the row that shows paramNumber. When no row matches, the result
        /// equals Items.Count.
        /// </summary>
        private int GetParameterListViewItem(int paramNumber)
        {
            int i = 0;

            foreach (ListViewItem lvi in lvwParams.Items)
            {
                if (lvi.Text == paramNumber.ToString(CultureInfo.InvariantCulture))
                {
                    return lvi.Index;
                }

                ++i;
            }

            return i;
        }

        /// <summary>
        /// Caps the upper and lower bounds of a value if it exceeds the data type or subtypes range.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The lower or upper bound decimal is the valued exceeds bounds otherwise the parameter is returned.</returns>
        private decimal ValidateValue(decimal value)
        {
            // Caps value to the data type's range at the current decimal places. Bool, 0 decimal
            // places and zero are returned unchanged. Otherwise the value is converted to its
            // stored integer and compared with the type's limits. An out-of-range value is
            // replaced by the limit divided by 10 once per decimal place, so a limit of 32767 with
            // 2 decimal places gives 327.67.
            DataTypeOptions type = (DataTypeOptions)cboDataType.SelectedIndex;
            int decimals = (int)upDownDecPlaces.Value;

            if (type == DataTypeOptions.Bool || decimals == 0 || value == decimal.Zero)
            {
                return value;
            }

            long val = ValueHelper.ConvertDecimalToInt64(value, decimals);
            long max = DataTypeConverters.MaximumDataSize(type);
            long min = DataTypeConverters.MinimumDataSize(type);

            if (val > max)
            {
                decimal temp = max;

                for (int i = 0; i < decimals; ++i)
                {
                    temp /= 10;
                }

                return temp;
            }
            else if (val < min)
            {
                decimal temp = min;

                for (int i = 0; i < decimals; ++i)
                {
                    temp /= 10;
                }

                return temp;
            }

            return value;
        }

        /// <summary>
        /// Retrieves state of inserting parameter into menu, then ensure state is restored.
        /// </summary>
        /// <param name="menu">The menu</param>
        /// <param name="parameter">The parameter</param>
        /// <returns>TRUE if can add otherwise FALSE</returns>
        private bool CanAddParameter(ICustomMenu menu, ICustomParameter parameter)
        {
            // Trial insertion: the candidate replaces whatever has its number, the remaining space
            // is measured, and then the candidate is removed and _editParameter is put back. The
            // menu therefore ends up holding _editParameter, which SaveParameter passes in as the
            // parameter being replaced.
            bool bCanAdd = false;

            // remove any previous data before adding the parameter
            menu.RemoveParameter(parameter.ParameterNumber);

            // create new state of datatype requirements.
            menu.AddParameter(parameter);

            // need at least 20 bytes left to complete a data file.
            if (DataHelper.CalculateRemainingSpace(menu, _availableSpace) > 20)
            {
                // we know for certain we can add.
                bCanAdd = true;
            }

            // remove any parameter we've added.
            menu.RemoveParameter(parameter.ParameterNumber);

            // nothing has really changed so reconstruct the editing state of the parameter.
            menu.AddParameter(_editParameter);

            // return back.
            return bCanAdd;
        }

        private void RemainingSpaceVisible(bool visible)
        {
            // Shows or hides the remaining-space caption and its value together.
            this.lblRemainingSpace.Visible = visible;
            this.lblRS.Visible = visible;
        }

        private void SetupToolTips()
        {
            _toolTip.SetToolTip(txtParamName, Resources.CustomMenuEditor2_NameToolTip);
            _toolTip.SetToolTip(cboStorageType, Resources.CustomMenuEditor2_StorageTypeToolTip);
            _toolTip.SetToolTip(cboDataType, Resources.CustomMenuEditor2_DataTypeToolTip);
            _toolTip.SetToolTip(cboUnit, Resources.CustomMenuEditor2_UnitsToolTip);
            _toolTip.SetToolTip(upDownDecPlaces, Resources.CustomMenuEditor2_DecimalPlaceToolTip);
            _toolTip.SetToolTip(upDownMin, Resources.CustomMenuEditor2_MinToolTip);
            _toolTip.SetToolTip(upDownMax, Resources.CustomMenuEditor2_MaxToolTip);
            _toolTip.SetToolTip(upDownDefault, Resources.CustomMenuEditor2_DefaultToolTip);
            _toolTip.SetToolTip(txtTooltip, Resources.CustomMenuEditor2_ToolTipToolTip);
            _toolTip.SetToolTip(btnAddPlus, Resources.CustomMenuEditor2_AddPlus);
            _toolTip.SetToolTip(btnReset, Resources.CustomMenuEditor2_Reset);
        }

        public IPrintPainter CreatePrintPainter(Int64 nPosition, Int32 nLength)
        {
            // Prints the collection last assigned to _customMenuCollectionObject.
            return new CustomMenusPrintPainter(_customMenuCollectionObject);
        }

        private static void LogParameterExceedMessage(CustomMenuType type)
        {
            // Drive and application menus report MaxMenuParameters and extended menus report
            // ExtendedMenusMaxParameters. Any other type reports 0.
            int maxParams = 0;

            switch (type)
            {
                case CustomMenuType.Drive:
                case CustomMenuType.TechModApplication:
                    maxParams = CustomMenuInfo.MaxMenuParameters;
                    break;
                case CustomMenuType.ExtendedDrive:
                    maxParams = CustomMenuInfo.ExtendedMenusMaxParameters;
                    break;
            }

            LogBuildMessage(
                      string.Format(
                          CultureInfo.CurrentCulture,
                          Resources.CustomMenuEditor2_MaxParamNumberExceeded,
                          maxParams),
                      Severity.Error);
        }

        /// <summary>
        /// Writes menus numbered below 50 from every collection into a parameter file chosen by the
        /// user, keeping invalid values, and logs the outcome. Nothing happens when the stored
        /// collection is not a CustomMenuCollections.
        /// </summary>
        private void OnBtnExportCustomMenu_Click(object sender, EventArgs e)
        {
            CustomMenuCollections customMenuCollections = _customMenuCollectionObject as CustomMenuCollections;
            if (customMenuCollections != null)
            {
                ParameterFile parameterList = new ParameterFile()
                {
                    ParameterSerialisationOptions = ParameterSerialisationOptions.KeepInvalidValues
                };

                foreach (ICustomMenuCollection collection in customMenuCollections.MenuCollectionsList)
                {
                    foreach (ICustomMenu customMenu in collection.MenusList)
                    {
                        if (customMenu.MenuNumber < 50)
                        {
                            FileMenu menu = ConvertToMenu(customMenu);

                            // Every exported menu carries the CRC of the whole collection list
                            // rather than one of its own.
                            menu.CRC = customMenuCollections.CalculateListCrc();

                            parameterList.AddMenu(menu);
                        }
                    }
                }

                const string filter = "Custom menu definition|*.customMenu";
                using (var saveFileDialog = new SaveFileDialog { Filter = filter })
                {
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        ParameterFileStatus status = (parameterList.SaveAs(saveFileDialog.FileName));
                        if (status == ParameterFileStatus.Sucess)
                        {
                            LogBuildMessage("Custom menu definition exported to " + saveFileDialog.FileName, Severity.Information);
                        }
                        else
                        {
                            LogBuildMessage(
                                    $"Custom menu definition failed to export to {saveFileDialog.FileName}. Save returned a status of {status}.",
                                    Severity.Warning);
                        }
                    }
                }
            }
        }

        private static FileMenu ConvertToMenu(ICustomMenu customMenu)
        {
            // The menu name also serves as keypad text, caption and name. Parameters whose data
            // type has no size are left out.
            FileMenu menu = new FileMenu(customMenu.MenuNumber, customMenu.MenuName)
            {
                Keypad = customMenu.MenuName,
                Caption = customMenu.MenuName,
                Type = MenuSubType.CustomMenu,
                IsUserCustomised = true,
                Name = customMenu.MenuName,
                Version = 1
            };

            foreach (var customParameter in customMenu.ParametersList)
            {
                IParameter parameter = ConvertToIParameter(customMenu.MenuNumber, customParameter.Value);

                if (parameter != null)
                {
                    menu.AddParameter(parameter);
                }
            }

            return menu;
        }

        private static IParameter ConvertToIParameter(int menu, ICustomParameter custom)
        {
            // An empty caption falls back to the parameter name, and the result is also used as
            // keypad text.
            string caption = string.IsNullOrEmpty(custom.Caption) ? custom.ParameterName : custom.Caption;

            int size = GetParameterSize(custom);
            if (size == 0)
            {
                return null;
            }

            // Writeable is the inverse of IsPseudoReadOnly, and the unit and display format are
            // written as their integer values.
            Parameter parameter = new Parameter(menu, custom.ParameterNumber)
            {
                Name = custom.ParameterName,
                Caption = caption,
                Minimum = custom.MinValue,
                Maximum = custom.MaxValue,
                Default = custom.DefaultValue,
                Precision = custom.DecimalPlaces,
                Size = size,
                Keypad = caption,
                Signed = custom.IsSigned,
                PseudoReadOnly = custom.IsPseudoReadOnly,
                Writeable = !custom.IsPseudoReadOnly,
                UnitId = (int)custom.Unit,
                DisplayFormat = (int)custom.DisplayFormat
            };

            return parameter;
        }

        private static int GetParameterSize(ICustomParameter customParmaeter)
        {
            // Bool gives 1, the Sint, Int and Dint pairs give 8, 16 and 32, and any other type
            // gives 0, which ConvertToIParameter treats as not exportable.
            switch (customParmaeter.DataType)
            {
                case DataTypeOptions.Bool:
                    return 1;
                case DataTypeOptions.Sint:
                case DataTypeOptions.Usint:
                    return 8;
                case DataTypeOptions.Int:
                case DataTypeOptions.Uint:
                    return 16;
                case DataTypeOptions.Dint:
                case DataTypeOptions.Udint:
                    return 32;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Compares list rows by column 0: as floats when the column is tagged Numeric, otherwise
        /// ordinally as text. With Numeric, 10 sorts after 9, while as text it would sort between 1
        /// and 2.
        /// </summary>
        private class Sorter : IComparer
        {
            private const int Column = 0;

            public int Compare(object x, object y) // IComparer Member
            {
                // Anything that is not a row compares equal.
                if (!(x is ListViewItem))
                {
                    return 0;
                }

                if (!(y is ListViewItem))
                {
                    return 0;
                }

                var listviewX = (ListViewItem)x;

                var listviewY = (ListViewItem)y;

                // An untagged column is tagged Text at its first comparison, so later comparisons
                // take the text branch.
                if (listviewX.ListView.Columns[Column].Tag == null)
                {
                    listviewX.ListView.Columns[Column].Tag = "Text";
                }

                if (listviewX.ListView.Columns[Column].Tag.ToString() == "Numeric")
                {
                    // Parameter numbers are written as integers with the invariant culture, so
                    // they parse here in any current culture.
                    float fx = float.Parse(listviewX.SubItems[Column].Text);

                    float fy = float.Parse(listviewY.SubItems[Column].Text);

                    return fx.CompareTo(fy);
                }
                else
                {
                    string sx = listviewX.SubItems[Column].Text;

                    string sy = listviewY.SubItems[Column].Text;

                    return String.Compare(sx, sy, StringComparison.Ordinal);
                }
            }
        }
    }
}
