/*
 * A WPF list control that shows the startup parameters of one section of a connector and lets the
 * user add, remove, modify and reorder them. Every edit is written straight to the connector's
 * HostParameterSet, which it gets through ConnectorEditorFrame, and Reload then rebuilds
 * Parameters from connector.GetStartupParameters(ParameterSection). Parameter ids live in the
 * range the section provider gives (FirstId up to FirstId + MaxParameters). Reordering clears that
 * range and writes the list back with consecutive ids, so list position and stored id order stay
 * the same. The chosen value display format is kept in the user configuration options and read
 * back when the control is constructed.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenveZa.ElreVia.Plugins.Common.Annotations;
using FenveZa.BririNia.DataTypes;
using FenveZa.BririNia.StartUpParameters.Parameters;
using FenveZa.MachineControlStudio.Common.WPF;
using FenveZa.OfflineCyclicData.StartupParameters;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.StartUpParameters.Editors
{
    /// <summary>
    /// Interaction logic for ParameterListControl.xaml
    /// </summary>
    public partial class ParameterListControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Evaluated again on every access, creating the sub key under the user configuration root
        /// if needed; it is null when no option storage or root key is available, and every caller
        /// checks for that.
        /// </summary>
        private static IOptionKey ValueDisplayFormatOptionKey =>
            SystemInstances.OptionStorage?
                .GetRootKey(OptionRoot.UserConfiguration)?
                .CreateSubKey(ValueDisplayFormatOptionKeyStr);

        /// <summary>
        /// Name of the option sub key that ValueDisplayFormatOptionKey opens; the format value
        /// itself is stored under ParamValueFormat inside it.
        /// </summary>
        private static readonly string ValueDisplayFormatOptionKeyStr = "{E8666957-4D20-4BB2-A7C8-E93AE783A15D}";

        public static readonly DependencyProperty ListTitleProperty =
            DependencyProperty.Register("ListTitle", typeof(string), typeof(ParameterListControl), new PropertyMetadata(null));

        public static readonly DependencyProperty CanEditProperty =
            DependencyProperty.Register("CanEdit", typeof(bool), typeof(ParameterListControl), new PropertyMetadata(false));

        /// <summary>
        /// Its change callback reloads the list, so binding a new connector refreshes the entries
        /// at once.
        /// </summary>
        public static readonly DependencyProperty ConnectorProperty =
            DependencyProperty.Register("Connector", typeof(IConnector), typeof(ParameterListControl), new PropertyMetadata(null, OnConnectorChanged));

        /// <summary>
        /// Has no change callback: setting the frame alone does not reload the list, so the owning
        /// controls refresh this binding and call Reload themselves.
        /// </summary>
        public static readonly DependencyProperty ConnectorEditorFrameProperty =
            DependencyProperty.Register("ConnectorEditorFrame", typeof(IConnectorEditorFrame2), typeof(ParameterListControl), new PropertyMetadata(null));

        /// <summary>
        /// Selects both the entries GetStartupParameters returns and, through SectionProvider, the
        /// id range and the maximum count used by the editing commands.
        /// </summary>
        public static readonly DependencyProperty ParameterSectionProperty =
            DependencyProperty.Register("ParameterSection", typeof(string), typeof(ParameterListControl), new PropertyMetadata(null));

        public string ParameterSection
        {
            get { return (string)GetValue(ParameterSectionProperty); }
            set { SetValue(ParameterSectionProperty, value); }
        }

        public IConnector Connector
        {
            get { return (IConnector)GetValue(ConnectorProperty); }
            set { SetValue(ConnectorProperty, value); }
        }

        public IConnectorEditorFrame2 ConnectorEditorFrame
        {
            get { return (IConnectorEditorFrame2)GetValue(ConnectorEditorFrameProperty); }
            set { SetValue(ConnectorEditorFrameProperty, value); }
        }

        public bool CanEdit
        {
            get { return (bool)GetValue(CanEditProperty); }
            set { SetValue(CanEditProperty, value); }
        }

        public string ListTitle
        {
            get { return (string)GetValue(ListTitleProperty); }
            set { SetValue(ListTitleProperty, value); }
        }

        /// <summary>
        /// Cleared and refilled by Reload; its CollectionChanged handler raises PropertyChanged for
        /// this property on every change.
        /// </summary>
        public ObservableCollection<IStartupParameter> Parameters { get; private set; }

        public IStartupParameter SelectedParameter
        {
            get { return _selectedParameter; }
            set
            {
                // Assigning the same parameter again returns here, so the button images are not
                // recomputed.
                if (Equals(value, _selectedParameter)) return;
                _selectedParameter = value;
                OnPropertyChanged();
                // The up, down, remove and modify images depend on the selection, so they are
                // recomputed after each change.
                UpdateButtonImages();
            }
        }

        /// <summary>
        /// Built anew from ParameterSection on every access; it supplies FirstId and MaxParameters
        /// for id allocation, clearing and the add limit.
        /// </summary>
        public IStartupParameterProvider SectionProvider
        {
            get { return ParameterSection.GetSectionProvider(); }
        }

        public bool ParameterModifyButtonsActive
        {
            get
            {
                return _parameterModifyButtonsActive;
            }
            set
            {
                if (_parameterModifyButtonsActive == value) return;

                _parameterModifyButtonsActive = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// This image property and the three after it hold resource URI strings that only
        /// UpdateButtonImages assigns, switching between the enabled and the disabled picture.
        /// </summary>
        public string UpButtonImage
        {
            get
            {
                return _upButtonImage;
            }
            set
            {
                if (_upButtonImage == value) return;

                _upButtonImage = value;
                OnPropertyChanged();
            }
        }

        public string DownButtonImage
        {
            get
            {
                return _downButtonImage;
            }
            set
            {
                if (_downButtonImage == value) return;

                _downButtonImage = value;
                OnPropertyChanged();
            }
        }

        public string RemoveButtonImage
        {
            get
            {
                return _removeButtonImage;
            }
            set
            {
                if (_removeButtonImage == value) return;

                _removeButtonImage = value;
                OnPropertyChanged();
            }
        }

        public string ModifyButtonImage
        {
            get
            {
                return _modifyButtonImage;
            }
            set
            {
                if (_modifyButtonImage == value) return;

                _modifyButtonImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Name of the value inside the option key; the format is stored there as an int.
        /// </summary>
        private const string ParamValueFormat = "UserStartupParameterValueFormat";

        private bool _parameterModifyButtonsActive;
        private IStartupParameter _selectedParameter;

        private string _upButtonImage;
        private string _downButtonImage;
        private string _removeButtonImage;
        private string _modifyButtonImage;
        private UserStartupParamValueFormat _valueFormat;

        public event PropertyChangedEventHandler PropertyChanged;

        public UserStartupParamValueFormat ValueFormat
        {
            get
            {
                return _valueFormat;
            }
            set
            {
                // Returning early also skips the write to the option storage, so assigning the
                // current format never touches it.
                if (_valueFormat == value) { return; }

                _valueFormat = value;
                OnPropertyChanged();

                // Writes only when no int value is stored yet or the stored one differs, e.g.
                // stored 1 and new value 1 writes nothing, stored 1 and new value 2 writes 2.
                if (ValueDisplayFormatOptionKey?.HasValue(ParamValueFormat, typeof(int)) ?? false)
                {
                    if ((UserStartupParamValueFormat)ValueDisplayFormatOptionKey[ParamValueFormat] != value)
                    {
                        SetUserValueFormat(ParamValueFormat, value);
                    }
                }
                else
                {
                    SetUserValueFormat(ParamValueFormat, value);
                }
            }
        }

        /// <summary>
        /// Called when [connector changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnConnectorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ParameterListControl)?.Reload();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterListControl"/> class.
        /// </summary>
        public ParameterListControl()
        {
            // Parameters must exist before UpdateButtonImages and any Reload run, since both read
            // it.
            Parameters = new ObservableCollection<IStartupParameter>();
            Parameters.CollectionChanged += Parameters_CollectionChanged;

            // Falls back to the enum's default when the storage, the key or an int value under
            // ParamValueFormat is missing.
            UserStartupParamValueFormat parameterValueFormat = (ValueDisplayFormatOptionKey?.HasValue(ParamValueFormat, typeof(int)) ?? false)
                ? (UserStartupParamValueFormat)(int)ValueDisplayFormatOptionKey[ParamValueFormat]
                : default(UserStartupParamValueFormat);

            // Goes through the setter, but _valueFormat already holds the default, so a default
            // format returns early and is not written; nothing is stored until a different format
            // is chosen.
            ValueFormat = parameterValueFormat;

            InitializeComponent();
            // The SelectedParameter setter has not run yet, so the initial images are set here
            // explicitly.
            UpdateButtonImages();
        }

        /// <summary>
        /// Example: with three entries and the first one selected, up shows UpDisabled.png, down
        /// shows Down.png, and remove and modify show their enabled images; with nothing selected
        /// all four are disabled.
        /// </summary>
        private void UpdateButtonImages()
        {
            UpButtonImage = CanExecuteMoveUpCommand(null)
                ? CreateResourceUriString("Up.png")
                : CreateResourceUriString("UpDisabled.png");

            DownButtonImage = CanExecuteMoveDownCommand(null)
                ? CreateResourceUriString("Down.png")
                : CreateResourceUriString("DownDisabled.png");

            if (Parameters.Count > 0 && SelectedParameter != null)
            {
                RemoveButtonImage = CreateResourceUriString("Remove.png");
                ModifyButtonImage = CreateResourceUriString("Modify.png");
            }
            else
            {
                RemoveButtonImage = CreateResourceUriString("RemoveDisabled.png");
                ModifyButtonImage = CreateResourceUriString("ModifyDisabled.png");
            }
        }

        private string CreateResourceUriString(string resourceFilename)
        {
            // Builds a pack-style path into the plugin assembly's Resources folder, e.g. "Up.png"
            // gives "/FenveZa.BririNia.plugin;component/Resources/Up.png".
            return $"/FenveZa.BririNia.plugin;component/Resources/{resourceFilename}";
        }

        private UserStartupParamValueFormat? SetUserValueFormat(string key, UserStartupParamValueFormat value)
        {
            // Returns the written value, or null when there is no option key; the callers in this
            // class ignore the result.
            if (ValueDisplayFormatOptionKey != null)
            {
                ValueDisplayFormatOptionKey[key] = (int)value;
                return value;
            }
            return null;
        }

        /// <summary>
        /// Gets the parameter names in the list 
        /// </summary>
        /// <returns>table of parameter names</returns>
        private string[] GetExistingParameterNames()
        {
            // The titles are handed to AddNewParameterWindow for both adding and modifying.
            return Parameters?.Select(p => p.Title).ToArray() ?? new string[0];
        }

        /// <summary>
        /// Checks to see if a parameter has no data and if so overrides the parameter UI
        /// element with a 'No Data' label.
        /// </summary>
        /// <param name="parameter">The parameter to test.</param>
        /// <param name="paramOverride">If the parameter has no data, this will contain the new 
        ///     parameter, otherwise it will be null.</param>
        private bool OverrideNoDataParameter(IStartupParameter parameter, out IStartupParameter paramOverride)
        {
            // Only applies when the value's runtime type has a property named Error and no data
            // type is set; the raw base value must then split into exactly four comma parts with
            // the third and fourth empty, e.g. "{x, y, , }" gives " " and " }", which trim to
            // empty, so the entry is rewritten.
            if (parameter.Value.GetType()?.GetProperty("Error") != null &&
                string.IsNullOrWhiteSpace(parameter.DataType))
            {
                var valSplit = parameter.BaseParameter.Value.Split(',');
                if (valSplit.Length == 4)
                {
                    var len = valSplit[2].Trim(' ');
                    var pack = valSplit[3].Trim(' ').Trim('}');
                    if (string.IsNullOrEmpty(len) && string.IsNullOrEmpty(pack))
                    {
                        // The same instance is changed and returned as the override, so the caller
                        // adds the original object with DataType "None" and a NoValue value.
                        parameter.DataType = "None";
                        parameter.Value = new NoValue(parameter);
                        paramOverride = parameter;
                        return true;
                    }
                }
            }
            paramOverride = null;
            return false;
        }

        #region AddCommand

        /// <summary>
        /// A new DelegateCommand is created on every read of the property, with the methods below
        /// as execute and can-execute.
        /// </summary>
        public ICommand AddCommand => new DelegateCommand(ExecuteAddCommand, CanExecuteAddCommand);

        private bool CanExecuteAddCommand(object obj)
        {
            // Adding is allowed only while the list holds fewer entries than the section's
            // MaxParameters.
            return Parameters.Count < SectionProvider.MaxParameters;
        }

        private void ExecuteAddCommand(object obj)
        {
            // check connector exists
            if (GetConnector(true) == null) { return; }
            // Takes the lowest free id in the section range, e.g. with FirstId 100, MaxParameters
            // 3 and ids 100 and 102 in use it returns 101; -1 means the range is full or there is
            // no connector.
            int parameterId = GetNextParameterId();
            if (parameterId == -1) { return; }
            
            AddNewParameterWindow newParameter;
            // The selected entry serves as a template only when exactly one row is selected;
            // otherwise the dialog opens without one and in hex, regardless of ValueFormat.
            if (SelectedParameter != null && ItemsListView.SelectedItems.Count == 1)
            {
                // provide template parameter to match path and data type
                newParameter = new AddNewParameterWindow(GetExistingParameterNames(), (CanStartupParameter)SelectedParameter, false, ValueFormat);
            }
            else
            {
                newParameter = new AddNewParameterWindow(GetExistingParameterNames(), null, false, UserStartupParamValueFormat.Hex);
            }
            var result = newParameter.ShowDialog();
            if (result == true)
            {
                // The new entry is written to the connector first; the list entry is only added
                // when that succeeds.
                var cp = AddConnectorParameter(parameterId, newParameter.ParameterName, newParameter.ParameterIndex, newParameter.ParameterSubIndex, newParameter.ParameterValue, newParameter.ParameterDataType);
                if (cp != null)
                {
                    // Order is one-based, so the appended entry gets the count after adding it.
                    Parameters.Add(new CanStartupParameter(Parameters.Count + 1, cp));
                    // A new parameter that fills a gap left by a removal has a lower id than the ones
                    // listed before it, so the ids are rewritten from list position to keep the
                    // stored order the same as the list.
                    if (Parameters.Any(p => p.Id > parameterId))
                    {
                        // Continuing the example, id 102 is above 101, so the range is rewritten
                        // in list order as 100, 101, 102 with the new entry last, and the list is
                        // reloaded.
                        ReorderParameters();
                    }
                    // Without reordering the new entry is the last one in the list; after
                    // reordering this selects the last entry of the reloaded list.
                    SelectedParameter = Parameters.LastOrDefault();
                }
            }
        }

        #endregion

        #region RemoveCommand

        public ICommand RemoveCommand => new DelegateCommand(ExecuteRemoveCommand, CanExecuteRemoveCommand);

        private bool CanExecuteRemoveCommand(object obj)
        {
            // Needs only a selection, while the removal itself covers every row selected in the
            // list view.
            return SelectedParameter != null;
        }

        private void ExecuteRemoveCommand(object obj)
        {
            // check connector exists
            if (ConnectorEditorFrame == null || SelectedParameter == null) { return; }
            // Asks for the connector with modify set to true, as the other writing paths do
            // through GetConnector(true).
            var connector = ConnectorEditorFrame.GetConnector(Connector.ConnectorId, true);
            if (connector == null) { return; }
            
            foreach (var itm in ItemsListView.SelectedItems)
            {
                if (itm is IStartupParameter itmSp)
                {
                    // Entries are removed by their Id and the remaining ids are not compacted; a
                    // later add fills the lowest gap and then triggers a reorder.
                    connector.HostParameterSet.RemoveParameter(itmSp.Id);
                }
            }
            // Reload runs after the loop, so the list view's selection is not changed while it is
            // being enumerated.
            Reload();
        }

        #endregion

        #region ModifyCommand

        public ICommand ModifyCommand => new DelegateCommand(ExecuteModifyCommand, CanExecuteModifyCommand);

        private bool CanExecuteModifyCommand(object obj)
        {
            // Modifying works on exactly one row, because the dialog edits a single template.
            return (SelectedParameter != null && ItemsListView.SelectedItems.Count == 1);
        }

        private void ExecuteModifyCommand(object obj)
        {
            // check connector exists
            var connector = GetConnector(true);
            if (connector == null) { return; }

            // Id and Order are kept before the dialog, because the later Reload replaces
            // SelectedParameter.
            var parameterId = SelectedParameter.Id;
            var parameterOrder = SelectedParameter.Order;

            var modifyParameter = new AddNewParameterWindow(GetExistingParameterNames(), (CanStartupParameter)SelectedParameter, true, ValueFormat);
            var result = modifyParameter.ShowDialog();
            // Nothing changes unless the dialog is confirmed and reports a modification.
            if (result == true && modifyParameter.ParameterModified)
            {
                // The old entry is removed and rewritten under the same id, so its stored position
                // does not move.
                connector.HostParameterSet.RemoveParameter(parameterId);
                var cp = AddConnectorParameter(parameterId, modifyParameter.ParameterName, modifyParameter.ParameterIndex, modifyParameter.ParameterSubIndex, modifyParameter.ParameterValue, modifyParameter.ParameterDataType);
                if (cp != null)
                {
                    Parameters.Add(new CanStartupParameter(parameterOrder, cp));
                }
                else
                {
                    // The old entry has already been removed from the connector at this point, so
                    // when the add fails the parameter is no longer stored.
                    throw new InvalidOperationException("Modified parameter is invalid and will be removed");
                }
                Reload();
                // Order is one-based, e.g. order 3 selects Parameters[2] of the reloaded list,
                // which holds the rewritten entry as long as the reloaded list keeps the same
                // order.
                SelectedParameter = Parameters[parameterOrder - 1];
            }
        }

        #endregion

        #region MoveUpCommand

        public ICommand MoveUpCommand => new DelegateCommand(ExecuteMoveUpCommand, CanExecuteMoveUpCommand);

        private bool CanExecuteMoveUpCommand(object obj)
        {
            // Interface comparison is by reference, so the first entry of the list cannot move up.
            return SelectedParameter != null && SelectedParameter != Parameters.FirstOrDefault();
        }

        private void ExecuteMoveUpCommand(object obj)
        {
            MoveParameter(true);
        }

        #endregion

        #region MoveDownCommand

        public ICommand MoveDownCommand => new DelegateCommand(ExecuteMoveDownCommand, CanExecuteMoveDownCommand);

        private bool CanExecuteMoveDownCommand(object obj)
        {
            // Likewise, the last entry cannot move down.
            return SelectedParameter != null && SelectedParameter != Parameters.LastOrDefault();
        }

        private void ExecuteMoveDownCommand(object obj)
        {
            MoveParameter(false);
        }

        #endregion

        /// <summary>
        /// Adds the connector parameter.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="name">The name.</param>
        /// <param name="index">The index.</param>
        /// <param name="subindex">The subindex.</param>
        /// <param name="value">The value.</param>
        /// <param name="datatype">The data type.</param>
        private IParameter18 AddConnectorParameter(long id, string name, int index, ushort subindex, string value, string datatype)
        {
            IConnector connector = GetConnector(true);
            if (connector != null)
            {
                // The parameter is created with the "localTypes:CTStartupCANObject" type and read
                // access; it is null when the created object is not an IParameter18.
                var param = connector.HostParameterSet.AddParameter(id, name, AccessRight.Read, AccessRight.Read, ChannelType.Configuration, "localTypes:CTStartupCANObject") as IParameter18;
                if (param != null)
                {
                    // X4 pads to at least four hex digits, e.g. index 4120 becomes "0x1018"; the
                    // subindex uses two digits, so 5 becomes "0x05".
                    param.SubElements["Index"].Value = "0x" + index.ToString("X4");
                    // Sub element values that already start with "$" are left unchanged, both here
                    // and for Value below.
                    if (!param.SubElements["SubIndex"].Value.StartsWith("$"))
                    {
                        param.SubElements["SubIndex"].Value = "0x" + subindex.ToString("X2");
                    }
                    param.SubElements["DataType"].Value = datatype;
                    if (!param.SubElements["Value"].Value.StartsWith("$"))
                    {
                        param.SubElements["Value"].Value = value;
                    }
                }
                return param;
            }
            return null;
        }

        private void RemoveConnectorCustomParameters()
        {
            IConnector connector = GetConnector(true);
            if (connector != null)
            {
                // Removes every existing id from FirstId up to but not including FirstId +
                // MaxParameters, e.g. 100, 101 and 102 for FirstId 100 and MaxParameters 3; ids
                // outside that range are not touched.
                for (int i = SectionProvider.FirstId; i < SectionProvider.FirstId + SectionProvider.MaxParameters; i++)
                {
                    if (connector.HostParameterSet.Contains(i))
                    {
                        connector.HostParameterSet.RemoveParameter(i);
                    }
                }
            }
        }

        /// <summary>
        /// Reorders the parameters using the new order MCS provides.
        /// </summary>
        private void ReorderParameters()
        {
            // The whole section range is emptied first, so rewriting can hand out consecutive ids
            // without clashing with ids that are still stored.
            RemoveConnectorCustomParameters();
            //Update the id from the order, order is kept constant as it is returned from MCS.
            int currentParameterId = SectionProvider.FirstId;
            // Only entries that implement ICanStartupParameter are written back, in their current
            // list order, with ids counting up from FirstId and the value written as
            // Value.ToString().
            foreach (FenveZa.OfflineCyclicData.StartupParameters.ICanStartupParameter parameter in Parameters.OfType<FenveZa.OfflineCyclicData.StartupParameters.ICanStartupParameter>())
            {
                AddConnectorParameter(currentParameterId, parameter.Title, parameter.Index, parameter.SubIndex, parameter.Value.ToString(), parameter.DataType);

                currentParameterId++;
            }
            // Rebuilds Parameters from the connector, so the list then reflects the rewritten ids.
            Reload();
        }

        /// <summary>
        /// Moves the specified parameter within the collection.
        /// </summary>
        /// <param name="up">If set to <c>true</c> move up.</param>
        private void MoveParameter(bool up)
        {
            // check connector exists
            if (ConnectorEditorFrame == null || SelectedParameter == null) { return; }
            // The can-execute checks keep the selection away from the ends, so newIndex stays
            // inside the list.
            int oldIndex = Parameters.IndexOf(SelectedParameter);
            int newIndex = up ? oldIndex - 1 : oldIndex + 1;

            // Moving in the collection first sets the order that ReorderParameters writes back,
            // e.g. A, B, C with C moved up becomes A, C, B with ids FirstId, FirstId + 1, FirstId
            // + 2.
            Parameters.Move(oldIndex, newIndex);
            ReorderParameters();
            // The reload selected the last entry, so the moved entry is selected again at its new
            // position.
            SelectedParameter = Parameters.ElementAt(newIndex);
        }

        private int GetNextParameterId()
        {
            // Reads the connector without asking to modify it, because this only looks up free
            // ids.
            IConnector connector = GetConnector(false);
            if (connector != null)
            {
                var range = new { first = SectionProvider.FirstId, last = SectionProvider.FirstId + SectionProvider.MaxParameters };
                // The upper bound is exclusive, so at most MaxParameters ids can be handed out.
                for (int i = range.first; i < range.last; i++)
                {
                    if (!connector.HostParameterSet.Contains(i))
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        private IConnector GetConnector(bool modify)
        {
            // Returns null when no frame is set; it expects Connector to be set whenever the frame
            // is, and the modify flag is passed on unchanged.
            return ConnectorEditorFrame?.GetConnector(Connector.ConnectorId, modify);
        }

        /// <summary>
        /// Reloads this instance.
        /// </summary>
        internal void Reload()
        {
            // Without a connector the current entries are kept, but the selection is still moved
            // to the last one.
            IConnector connector = GetConnector(false);

            if (connector != null)
            {
                Parameters.Clear();
                // Only the key of each returned pair is used as the list entry.
                var parameters = connector.GetStartupParameters(ParameterSection);
                foreach (var paramPair in parameters)
                {
                    // Entries that OverrideNoDataParameter rewrites are added in place of the
                    // originals, so they show with data type "None".
                    if (OverrideNoDataParameter(paramPair.Key, out IStartupParameter paramOverride))
                    {
                        Parameters.Add(paramOverride);
                    }
                    else
                    {
                        Parameters.Add(paramPair.Key);
                    }
                }
            }
            // Leaves the last entry selected after every reload, or nothing when the list is
            // empty.
            SelectedParameter = Parameters.LastOrDefault();
        }

        private void Parameters_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raised for every add, remove, move and clear, so bindings on Parameters are
            // refreshed.
            OnPropertyChanged("Parameters");
        }

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Raised with the name of the calling member unless a name is passed, as the
            // collection handler does.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
