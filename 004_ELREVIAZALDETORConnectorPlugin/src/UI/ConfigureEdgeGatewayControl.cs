/*
 * A user control for pointing at a local edge gateway by host and port, showing what that gateway
 * reports, choosing a server URL, and running connect, replace, repair, enable, disable,
 * certificate-renewal, proxy and disconnect actions on it. All state lives in the injected
 * IEdgeConfigurationModel. Its ModelUpdated event only sets _dirty, and RefreshAll later copies
 * the model into the controls, showing or hiding rows from the model's PossibleActions flags and
 * the details checkbox. Every action goes through StartTaskAsync, which disables the control,
 * awaits the model call with a progress callback, reports exceptions and refreshes. _duringRefresh
 * keeps selection handlers from starting checks while RefreshAll edits the lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;

namespace ELREVIA.ZALDETOR.Connector.Plugin.UI
{
    [AssociatedOnlineHelpTopic( "elrevia_automation_server.chm::/_casc_cmd_connect_edge_gateway.htm" )]
    [TypeGuid( "{19280642-2897-4FE8-B478-091C43081017}" )]
    [ExcludeFromCodeCoverage]
    public partial class ConfigureEdgeGatewayControl : UserControl, IView, ICloseViewOnClose
    {
        /// <summary>
        /// Help topic that _configModeDisabledCheckHelpLinkLabel_LinkClicked opens.
        /// </summary>
        public const string ConfigModeOnlineHelpTopic = "elrevia_automation_server.chm::/_zaldetor_add_plc_to_server.htm";

        /// <summary>
        /// Entry of the gateway address combo box, pairing a configured gateway with its config.
        /// Value equality lets SynchronizeList recognise the same gateway across refreshes and keep
        /// it in place instead of removing and re-adding it.
        /// </summary>
        private class GatewayComboboxItem : IEquatable<GatewayComboboxItem>
        {
            internal GatewayComboboxItem( IGateway gw, IGatewayConfig config )
            {
                Gateway = gw;
                Config = config;
                // A blank gateway name gives a label of only host and port, for example
                // "plc1:1217"; a gateway named "Line1" gives "Line1 (plc1:1217)".
                Text = string.IsNullOrWhiteSpace( Gateway.Name )
                                    ? string.Format( "{0}:{1}", Config.Host, Config.Port )
                                    : string.Format( "{0} ({1}:{2})", Gateway.Name, Config.Host, Config.Port );
            }
            public IGatewayConfig Config { get; }
            public IGateway Gateway { get; }
            public string Text { get; }
            /// <summary>
            /// The designer binds the combo box's ValueMember to this property; a null Config
            /// yields an empty string rather than null.
            /// </summary>
            public string Host => Config?.Host ?? "";

            /// <summary>
            /// Returning the label keeps the text consistent wherever the item is turned into a
            /// string, and ApplicationOnIdle compares the combo text against it.
            /// </summary>
            public override string ToString()
            {
                return Text;
            }

            public bool Equals( GatewayComboboxItem other )
            {
                if (other is null) {
                    return false;
                }
                if (ReferenceEquals( this, other )) {
                    return true;
                }
                // Equal means the same runtime type, the same gateway GUID (two null gateways also
                // match) and Config values equal by their own Equals; the label is not compared.
                return other.GetType() == GetType() && Gateway?.GatewayGuid == other.Gateway?.GatewayGuid && Equals( Config, other.Config );
            }
            public override bool Equals( object obj ) => Equals( obj as GatewayComboboxItem );
            /// <summary>
            /// Only the GUID feeds the hash, which stays consistent with Equals because equal items
            /// always share a GUID; items without a gateway hash to 0.
            /// </summary>
            public override int GetHashCode() => Gateway?.GatewayGuid.GetHashCode() ?? 0;
        }


        /// <summary>
        /// When set, ServerUrl returns this value instead of the combo text, and RefreshAll returns
        /// early because UnitTestActive becomes true.
        /// </summary>
        internal string ServerUrlForTestingOnly { get; set; }

        internal bool UnitTestActive => ServerUrlForTestingOnly != null;

        /// <summary>
        /// Virtual so the URL source can be overridden; TriggerServerRefresh reads the server
        /// address only through this property.
        /// </summary>
        internal virtual string ServerUrl => ServerUrlForTestingOnly ?? _serverUrlComboBox.Text;

        /// <summary>
        /// Builds the controls only; without a model, RefreshAll disables the whole control on
        /// load.
        /// </summary>
        public ConfigureEdgeGatewayControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The model is held for the control's lifetime and disposed in OnDisposed. Setting _dirty
        /// makes the first RefreshAll in OnLoad fill every control. A padding of -20 places the
        /// error icon over the right part of each proxy text box instead of beside it.
        /// Application.Idle is a static event, so OnDisposed must unhook it.
        /// </summary>
        public ConfigureEdgeGatewayControl( IEdgeConfigurationModel model ) : this()
        {
            this._dataModel = model;
            _dataModel.ModelUpdated += DataModelOnModelUpdated;
            Disposed += OnDisposed;
            _knownGatewaysListBox.DisplayMember = nameof(IEdgeInfo.ReprString);
            _dirty = true;
            _Errors.SetIconPadding( _proxyUrlTextBox, -20 );
            _Errors.SetIconPadding( _proxyUserTextBox, -20 );
            _Errors.SetIconPadding( _proxyPasswordTextBox, -20 );
            _serverUrlComboBox.PreviewKeyDown += OnPreviewKeyDown;
            _edgeGatewayAddressComboBox.PreviewKeyDown += OnPreviewKeyDown;
            Application.Idle += ApplicationOnIdle;
        }

        /// <summary>
        /// Runs whenever the message loop goes idle. When a gateway entry is selected and the box
        /// still shows its full label, the selection is dropped and only the host is left as
        /// editable text. For example, picking "Line1 (plc1:1217)" leaves "plc1", which the
        /// TextChanged validation and TriggerEdgeGatewayRefresh can treat as a host name.
        /// </summary>
        void ApplicationOnIdle( object sender, EventArgs e )
        {
            if (_edgeGatewayAddressComboBox.SelectedItem is GatewayComboboxItem gw
                && _edgeGatewayAddressComboBox.Text == gw.Text) {
                _edgeGatewayAddressComboBox.SelectedItem = null;
                _edgeGatewayAddressComboBox.Text = gw.Host;
            }
            // workaround - weston/mono does not remove selections after focus loss
            if (!_serverUrlComboBox.Enabled && _serverUrlComboBox.SelectionLength > 0) {
                _serverUrlComboBox.SelectionLength = 0;
            }
        }

        /// <summary>
        /// Marking Delete as an input key makes the combo box handle it itself for text editing
        /// instead of letting it be preprocessed as a command key.
        /// </summary>
        void OnPreviewKeyDown( object sender, PreviewKeyDownEventArgs e )
        {
            if (e.KeyData == Keys.Delete && sender is ComboBox) {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// The control owns the model: it unsubscribes and then disposes it, and also drops the
        /// static idle handler so the disposed control is no longer called.
        /// </summary>
        void OnDisposed( object sender, EventArgs args )
        {
            if (_dataModel != null) {
                _dataModel.ModelUpdated -= DataModelOnModelUpdated;
                _dataModel.Dispose();
            }
            Application.Idle -= ApplicationOnIdle;
        }

        /// <summary>
        /// The first full fill happens here, since the constructor left _dirty set.
        /// </summary>
        protected override void OnLoad( EventArgs e )
        {
            base.OnLoad( e );

            RefreshAll();

            // compatible text rendering does not currently work on mono... set to off hard coded
            FixCompatibleTextRenderingRecursively( this );
        }

        /// <summary>
        /// Walks every descendant. LinkLabel derives from Label, so link labels are included; other
        /// control types keep their setting.
        /// </summary>
        static void FixCompatibleTextRenderingRecursively( Control control )
        {
            if (control is Label label) {
                label.UseCompatibleTextRendering = false;
            }
            if (control is Button button) {
                button.UseCompatibleTextRendering = false;
            }
            foreach (var item in control.Controls) {
                FixCompatibleTextRenderingRecursively( (Control)item );
            }
        }

        /// <summary>
        /// Only marks the view stale. The controls are updated on the next RefreshAll, which runs
        /// on load, after each StartTaskAsync and when the details checkbox changes. Raising the
        /// event from a worker thread throws instead of touching controls across threads.
        /// </summary>
        void DataModelOnModelUpdated( object sender, EventArgs e )
        {
            if (InvokeRequired)
                throw new InvalidOperationException( "IEdgeConfigurationModel.ModelUpdated events must be fired on the primary thread!" );
            _dirty = true;
        }

        
        
        /// <summary>
        /// Proxy the operating system would use for the edge's configured server URL, or else the
        /// last checked server URL. GetProxy returns the destination itself when no proxy applies,
        /// so an equal result maps to null. Used only to prefill an empty proxy URL field.
        /// </summary>
        Uri SystemProxyUri
        {
            get
            {
                if (_dataModel is null)
                    return null;
                var serverUrl = _dataModel.EdgeServerUrl ?? _dataModel.CheckedServerUrl;
                if (serverUrl == null) {
                    return null;
                }
                var proxy = WebRequest.GetSystemWebProxy().GetProxy( serverUrl );
                if (proxy != serverUrl) {
                    return proxy;
                }
                return null;
            }
        }

        /// <summary>
        /// The guards run in order: no model disables the control, a clean view does nothing, and a
        /// refresh already in progress or a unit-test run also returns. Inside, the edge panel, the
        /// server panel and then the action buttons are updated, and the finally block always
        /// re-enables the control.
        /// </summary>
        void RefreshAll()
        {
            if (_dataModel is null) {
                Enabled = false;
                return;
            }
            if (!_dirty) {
                return;
            }
            if (_duringRefresh || UnitTestActive) {
                return;
            }

            try {
                _duringRefresh = true;
                // Suspending the parent form's layout avoids a relayout for each of the many
                // visibility changes below.
                ParentForm?.SuspendLayout();

                bool showDetails = _showDetailsCheckbox.Checked;
                // Edge detail rows appear only after an edge check that produced no error and knew
                // both address and port.
                bool showDetailsEdge = string.IsNullOrWhiteSpace( _dataModel.EdgeErrorMessage )
                    && !string.IsNullOrWhiteSpace( _dataModel.GatewayAddress )
                    && _dataModel.GatewayPort != null;
                bool showDetailsServerUrl = _dataModel.CheckedServerUrl != null
                    && string.IsNullOrWhiteSpace( _dataModel.ServerCheckError );
                // Server certificate rows need a successful server check and the details checkbox;
                // the edge rows above ignore the checkbox.
                bool showDetailsServer = showDetailsServerUrl && showDetails;

                // The list is refreshed first so the defaulting below can take the first entry.
                RefreshGatewayList();

                // begin edge panel

                if (_edgeGatewayAddressComboBox.Items.Count > 0
                    && string.IsNullOrWhiteSpace( _edgeGatewayAddressComboBox.Text )) {
                    // An empty address takes the host of the first entry (the list is sorted by
                    // label); if there are no entries, the next step falls back to "localhost".
                    _edgeGatewayAddressComboBox.Text = (_edgeGatewayAddressComboBox.Items[0] as GatewayComboboxItem)?.Host ?? "";
                }
                if (string.IsNullOrWhiteSpace( _edgeGatewayAddressComboBox.Text )) {
                    _edgeGatewayAddressComboBox.Text = "localhost";
                }

                _edgeServerUrlTextBox.Text = _dataModel.EdgeServerUrl?.AbsoluteUri ?? "<not configured>";
                _edgeServerUrlTextBox.Visible = _edgeServerUrlLabel.Visible = showDetailsEdge;

                _configModeEnabledLabel.Visible = showDetailsEdge;
                _ConfigModeIsEnabledLabel.Visible = showDetailsEdge && _dataModel.EdgeConfigModeEnabled;
                _configModeDisabledCheckHelpLinkLabel.Visible = showDetailsEdge && !_dataModel.EdgeConfigModeEnabled;

                // && binds tighter than ||, so the state row shows either when details are shown
                // and the edge has a server URL, or whenever communication is enabled, even with
                // details hidden.
                bool showComState = showDetailsEdge && _dataModel.EdgeServerUrl is not null || _dataModel.EdgeCommunicationStateEnabled;
                _edgeCommunicationEnabledLabel.Visible = showComState;
                _edgeCommunicationIsEnabledLabel.Visible = showComState && _dataModel.EdgeCommunicationStateEnabled;
                // This depends on the URL text written a few lines above and on the label's own
                // previous visibility, so it must stay after that assignment.
                _edgeCommunicationNotConfiguredLabel.Visible = showComState && string.IsNullOrEmpty( _edgeServerUrlTextBox.Text ) && !_edgeCommunicationNotConfiguredLabel.Visible; // otherwise not configured stays visible
                // The disabled label is the remaining case and must be computed after the other
                // two labels.
                _edgeCommunicationIsDisabledLabel.Visible = showComState && !_edgeCommunicationNotConfiguredLabel.Visible && !_edgeCommunicationIsEnabledLabel.Visible;

                // Certificate problems take precedence over the info text and get a warning
                // prefix.
                _edgeCertificateStateTextBox.Text = string.IsNullOrEmpty( _dataModel.EdgeCertificateProblems ) ? _dataModel.EdgeCertificateInfo
                                                      : "⚠️ " + _dataModel.EdgeCertificateProblems;
                _edgeCertificateStateLabel.Visible = _edgeCertificateStateTextBox.Visible = showDetailsEdge && !string.IsNullOrWhiteSpace( _edgeCertificateStateTextBox.Text );

                // Proxy inputs need edge details and the ConfigureProxySettings flag; the save and
                // delete buttons additionally need a server URL configured on the edge.
                _proxyUserLabel.Visible = _proxyUrlLabel.Visible
                    = _proxyPasswordLabel.Visible = _proxyUserTextBox.Visible = _proxyUrlTextBox.Visible
                    = _proxyPasswordTextBox.Visible = showDetailsEdge && _dataModel.PossibleActions.HasFlag( PossibleActions.ConfigureProxySettings );
                _proxyActionFlowLayout.Visible = showDetailsEdge && _dataModel.EdgeServerUrl is not null && _dataModel.PossibleActions.HasFlag( PossibleActions.ConfigureProxySettings );

                // When the flag is set, the fields are rewritten from the model on every refresh,
                // so unsaved edits are replaced. A blank model URL falls back to the system proxy.
                if (_dataModel.PossibleActions.HasFlag( PossibleActions.ConfigureProxySettings )) {
                    _proxyUrlTextBox.Text = _dataModel.ProxyUrl?.ToString();
                    if (string.IsNullOrWhiteSpace( _proxyUrlTextBox.Text )) {
                        _proxyUrlTextBox.Text = SystemProxyUri?.ToString();
                    }
                    _proxyUserTextBox.Text = _dataModel.ProxyUser;
                    _proxyPasswordTextBox.Text = _dataModel.ProxyPassword;
                }

                _edgeCertThumbPrintTextBox.Text = _dataModel.EdgeCertificateThumbPrint ?? "";
                // This row and the following detail rows depend only on the details checkbox and
                // on the value being non-blank, not on showDetailsEdge.
                _edgeCertThumbPrintLabel.Visible = _edgeCertThumbPrintTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _edgeCertThumbPrintTextBox.Text );

                _runtimeNameTextBox.Text = _dataModel.EdgeDeviceName ?? "";
                _gatewayNameLabel.Visible = _runtimeNameTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _runtimeNameTextBox.Text );

                _vendorNameTextBox.Text = _dataModel.EdgeVendorName ?? "";
                _vendorLabel.Visible = _vendorNameTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _vendorNameTextBox.Text );

                _versionNameTextBox.Text = _dataModel.EdgeVersionInfo ?? "";
                _versionLabel.Visible = _versionNameTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _versionNameTextBox.Text );

                _coreVersionTextBox.Text = _dataModel.EdgeNodeName ?? "";
                _coreNodeName.Visible = _coreVersionTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _coreVersionTextBox.Text );

                _targetIdTypeTextBox.Text = _dataModel.EdgeTargetIdTypeInfo;
                _targetIdTypeLabel.Visible = _targetIdTypeTextBox.Visible = showDetails && !string.IsNullOrWhiteSpace( _targetIdTypeTextBox.Text );

                // With a server already configured on the edge, the combo box is locked and shows
                // that server's authority (host plus any non-default port) passed through
                // ToWithHttps.
                if (_dataModel.EdgeServerUrl != null) {
                    // if a server is configured in the plc, don't allow changing the combo box with server urls.
                    _serverUrlComboBox.Enabled = false;
                    _serverUrlComboBox.Text = _dataModel.EdgeServerUrl.Authority.ToWithHttps();
                }
                else {
                    // otherwise it can be freely modified
                    _serverUrlComboBox.Enabled = true;
                    // The service's current server URL is inserted at the front unless it is
                    // already the first item. SynchronizeList then keeps only entries that appear
                    // in the recent-URL list and appends recent URLs that are missing; an empty
                    // recent list clears the box.
                    var currentUrl = APEnvironment.EdgeGatewayService.CurrentServerUrl();
                    if (!string.IsNullOrWhiteSpace( currentUrl )) {
                        if (_serverUrlComboBox.Items.Count == 0 || !currentUrl.Equals( _serverUrlComboBox.Items[0] )) {
                            _serverUrlComboBox.Items.Insert( 0, currentUrl );
                        }
                    }
                    SynchronizeList( APEnvironment.OptionsHelper.GetRecentServerUrls(), _serverUrlComboBox.Items );
                }

                // end edge panel
                // begin server panel

                _gatewayOnServerName.Visible = _gatewayOnServerNameTextBox.Visible
                    = _gatewayOnServerDescription.Visible = _gatewayOnServerDescriptionTextBox.Visible
                    = _dataModel.PossibleActions.HasFlag( PossibleActions.ConnectToServer );

                // A server entry matching this edge pins the server side: the known-gateway list
                // is hidden and its selection fixed, and neither the list nor the server check
                // button can be used.
                var edgeOnServer = _dataModel.EdgeMatch;

                // Synchronizing in place keeps an existing selection when the entry is still
                // present.
                SynchronizeList( _dataModel.KnownEdgeGateways, _knownGatewaysListBox.Items );
                _knownGatewaysLabel.Visible = _knownGatewaysListBox.Visible = edgeOnServer == null && _knownGatewaysListBox.Items.Count > 0;
                if (edgeOnServer is not null)
                    _knownGatewaysListBox.SelectedItem = edgeOnServer;
                _knownGatewaysListBox.Enabled = _checkRefreshServerButton.Enabled = edgeOnServer is null;

                _gatewayOnServerTextBox.Text = _dataModel.EdgeMatch?.ReprString ?? "";
                _gatewayOnServerLabel.Visible = _gatewayOnServerTextBox.Visible = !string.IsNullOrWhiteSpace( _gatewayOnServerTextBox.Text );
                _toolTips.SetToolTip( _gatewayOnServerTextBox, _dataModel.EdgeMatch?.Description ?? "" );

                // Precedence is certificate error, then certificate info, then empty; an empty
                // text also hides the row.
                if (!string.IsNullOrWhiteSpace( _dataModel.ServerCertError )) {
                    _certStateTextBox.Text = "⚠️ " + _dataModel.ServerCertError;
                }
                else if (!string.IsNullOrWhiteSpace( _dataModel.ServerCertInfo )) {
                    _certStateTextBox.Text = "✓ " + _dataModel.ServerCertInfo;
                }
                else {
                    _certStateTextBox.Text = "";
                }
                _certStateLabel.Visible = _certStateTextBox.Visible = showDetailsServerUrl && !string.IsNullOrWhiteSpace( _certStateTextBox.Text );

                // TryGetSelectedEdgeForLinks reads the Visible values set just above, so this line
                // must come after them.
                _showEdgeGatewayOnServerLinkLabel.Visible = _networkScanOnServerLinkLabel.Visible = TryGetSelectedEdgeForLinks() != null;
                _primaryCertOnServerTextBox.Text = edgeOnServer?.CertThumbprint ?? "";
                _primaryCertOnServerLabel.Visible = _primaryCertOnServerTextBox.Visible = showDetailsServer && !string.IsNullOrWhiteSpace( _primaryCertOnServerTextBox.Text );
                _secondaryCertOnServerTextBox.Text = edgeOnServer?.SecondaryCert ?? "";
                _secondaryCertOnServerLabel.Visible = _secondaryCertOnServerTextBox.Visible = showDetailsServer && !string.IsNullOrWhiteSpace( _secondaryCertOnServerTextBox.Text );

                // end server panel
                // edge and server actions

                EnableButtonFor( _disableConfigModeButton, PossibleActions.DisableConfigMode );
                EnableButtonFor( _disconnectButton, PossibleActions.DisconnectEdge );

                // EnableButtonFor shows and enables each button exactly when its flag is set. The
                // connect and replace buttons are narrowed again by CheckAddReplaceButtonEnabled
                // at the end.
                EnableButtonFor( _connectButton, PossibleActions.ConnectToServer );
                EnableButtonFor( _repairButton, PossibleActions.RepairReconnect );
                EnableButtonFor( _enableButton, PossibleActions.EnableCommunicationState );
                EnableButtonFor( _disableButton, PossibleActions.DisableCommunicationState );
                EnableButtonFor( _renewCertButton, PossibleActions.RefreshCertificate );
                EnableButtonFor( _replaceButton, PossibleActions.ReplaceEdgeGateway );
                // The auto-disable checkbox follows the seven action buttons: enabled if any is
                // enabled, visible if any is visible. The disable-config-mode button is not
                // counted.
                _autoDisableConfigMode.Enabled = _connectButton.Enabled || _replaceButton.Enabled || _renewCertButton.Enabled || _disableButton.Enabled || _enableButton.Enabled || _repairButton.Enabled || _disconnectButton.Enabled;
                _autoDisableConfigMode.Visible = _connectButton.Visible || _replaceButton.Visible || _renewCertButton.Visible || _disableButton.Visible || _enableButton.Visible || _repairButton.Visible || _disconnectButton.Visible;

                // Model values override the defaults set earlier. The port must lie in the
                // designer range of 1 to 65535, or NumericUpDown throws
                // ArgumentOutOfRangeException.
                if (_dataModel.GatewayAddress != null) {
                    _edgeGatewayAddressComboBox.Text = _dataModel.GatewayAddress;
                }
                if (_dataModel.GatewayPort is not null) {
                    _edgeGatewayPortNumeric.Value = _dataModel.GatewayPort.Value;
                }
                // Runs last so that its stricter rules win over the plain flag check for connect
                // and replace.
                CheckAddReplaceButtonEnabled();
            }
            finally {
                // finally reset everything to a usable state.
                Enabled = true; // ensure everything is enabled for a functional dialog (compare differences, replace edge etc)
                // Both lines run in finally, so an exception during the refresh cannot leave the
                // layout suspended or block later refreshes.
                ParentForm?.ResumeLayout();
                _duringRefresh = false;
            }
        }

        /// <summary>
        /// Builds one entry per configured gateway, drops gateways without a config, and lets the
        /// HashSet merge equal entries. Runs on each refresh and each time the list drops down.
        /// </summary>
        private void RefreshGatewayList()
        {
            SynchronizeList( new HashSet<GatewayComboboxItem>( APEnvironment.EdgeGatewayService.GetConfiguredGateways()
                .Select( CreateComboBoxItemIf )
                // ReSharper disable once AssignNullToNotNullAttribute
                .Where( i => i != null ) ), _edgeGatewayAddressComboBox.Items );
        }

        /// <summary>
        /// Diffs the control's item list in place against the requested set. A null or empty
        /// request clears it. Items that are of another type or not requested are removed, kept
        /// items are struck from the to-add set, and what remains is appended. Example: items [A,
        /// B, C] with requested {B, D}: A and C are removed, B stays, and D is added, giving [B,
        /// D].
        /// </summary>
        private static void SynchronizeList<TItem>( IReadOnlyCollection<TItem> requested, IList formCollection ) where TItem : class
        {
            if (requested == null || requested.Count == 0) {
                formCollection.Clear();
                return;
            }
            var requestedToAdd = new HashSet<TItem>( requested );
            if (requestedToAdd.Count == 0) {
                formCollection.Clear();
                return;
            }
            // sync existing combox entries with the incoming new items
            // this removes many unneccesary updates
            // (which then do not cause ComboBox.SelectionChanged events to be fired since no selection changed)
            for (var i = 0; i < formCollection.Count;) {
                if (formCollection[i] is not TItem old || !requestedToAdd.Contains( old )) {
                    formCollection.RemoveAt( i );
                    continue;
                }
                requestedToAdd.Remove( old );
                i++;
            }
            // add new items to end of combobox
            foreach (var item in requestedToAdd) {
                formCollection.Add( item );
            }
        }

        /// <summary>
        /// Visibility follows the flag alone; enabling also needs the optional validator to return
        /// true, and a missing validator counts as true.
        /// </summary>
        private void EnableButtonFor( Button button, PossibleActions flag, Func<bool> validateDependencies = null )
        {
            bool localEnabled = _dataModel.PossibleActions.HasFlag( flag );
            button.Visible = localEnabled;
            button.Enabled = localEnabled && (validateDependencies?.Invoke() ?? true);
            return;
        }

        /// <summary>
        /// Returns null for a gateway without a config so that RefreshGatewayList can filter it
        /// out.
        /// </summary>
        private static GatewayComboboxItem CreateComboBoxItemIf( IGateway gw )
        {
            var cfg = APEnvironment.EdgeGatewayService.GetGatewayConfig( gw );
            if (cfg == null) {
                return null;
            }
            return new GatewayComboboxItem( gw, cfg );
        }

        #region IView Members
        /// <summary>
        /// Static, so every instance shares one pair of icons created from the same resource at 16
        /// and 32 pixels.
        /// </summary>
        internal readonly static Icon SmallIcon = new Icon( Resources.EdgeConnectIcon, new Size( 16, 16 ) );
        internal readonly static Icon LargeIcon = new Icon( Resources.EdgeConnectIcon, new Size( 32, 32 ) );

        public Control Control => this;
        public Control[] Panes => null;
        public string Caption => Resources.ConfigureEdgeGatewayViewCaption;
        public string Description => Resources.ConfigureEdgeGatewayViewDescription;

        Icon IView.SmallIcon => SmallIcon;
        Icon IView.LargeIcon => LargeIcon;
        public DockingPosition DefaultDockingPosition => DockingPosition.Floating;
        public DockingPosition PossibleDockingPositions => (DockingPosition)63; // all anchors combined


        /// <summary>
        /// This view handles no standard commands, so ExecuteStandardCommand is never meaningful.
        /// </summary>
        public bool CanExecuteStandardCommand( Guid commandGuid )
        {
            return false;
        }

        public void ExecuteStandardCommand( Guid commandGuid )
        {
        }
        #endregion

        /// <summary>
        /// Shared runner for every model operation. Disabling, repainting and pumping events makes
        /// the disabled state visible before the awaited work starts. _dirty is set beforehand so
        /// that the RefreshAll in finally actually runs. Exceptions go to the UI service and are
        /// not rethrown, so async void callers never see them. Virtual so that the operation runner
        /// can be overridden.
        /// </summary>
        internal virtual async Task StartTaskAsync( Func<IProgressCallback, Task> asyncFunc )
        {
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            try {
                Enabled = false; // used to prohibit second click / executing UI actions (replace/repair) while another one is about to finish
                Refresh();
                AsyncHelper.DoEvents();

                _dirty = true; // force refresh
                await asyncFunc( progress );
            }
            catch (Exception ex) {
                APEnvironment.EdgeGatewayServiceUI.HandleException( ex );
            }
            finally {
                Enabled = true;
                progress.Finish();
                RefreshAll();
            }
        }

        #region control event handlers

        /// <summary>
        /// Opens the config-mode help topic through a newly created online help service.
        /// </summary>
        private void _configModeDisabledCheckHelpLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // help
            var service = APEnvironment.CreateOnlineHelpService();
            service.ShowTopic( ConfigModeOnlineHelpTopic );
        }

        /// <summary>
        /// Selecting a configured gateway copies its port, which must fit the numeric range. A
        /// check starts only outside RefreshAll, because SynchronizeList and the defaulting code
        /// also change the selection.
        /// </summary>
        private void _configuredLocalGatewaysComboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            if (!(_edgeGatewayAddressComboBox.SelectedItem is GatewayComboboxItem gw)) {
                return;
            }
            _edgeGatewayPortNumeric.Value = gw.Config.Port;

            if (!_duringRefresh)
                TriggerEdgeGatewayRefresh( this, EventArgs.Empty );
        }

        /// <summary>
        /// Wired by the designer to KeyUp on the address combo box, the check button and the port
        /// field, so Enter in any of them starts an edge check.
        /// </summary>
        private void _edgeGatewayAddressEnterKeypress( object sender, KeyEventArgs e )
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
                TriggerEdgeGatewayRefresh( sender, e );
        }

        /// <summary>
        /// Respects the check button's Enabled state, which the address validation sets, so an
        /// invalid address never reaches the model. The host comes from the selected entry when
        /// there is one, otherwise from the typed text. The port field's 1 to 65535 range fits the
        /// ushort cast.
        /// </summary>
        async void TriggerEdgeGatewayRefresh( object sender, EventArgs e )
        {
            if (_dataModel is null || !_checkRefreshGatewayButton.Enabled)
                return;

            string host = (_edgeGatewayAddressComboBox.SelectedItem as GatewayComboboxItem)?.Host ?? _edgeGatewayAddressComboBox.Text;
            await StartTaskAsync( p => _dataModel.CheckRefreshEdgeGateway( p, host, ( ushort )_edgeGatewayPortNumeric.Value ) );
        }

        /// <summary>
        /// Validation keeps the check button and the error icon in step: a valid address with a
        /// model enables checking, and anything else disables it and shows the format error.
        /// </summary>
        private void _edgeGatewayAddressComboBox_TextChanged( object sender, EventArgs e )
        {
            string addr = (_edgeGatewayAddressComboBox.SelectedItem as GatewayComboboxItem)?.Host ?? _edgeGatewayAddressComboBox.Text;
            if (ValidationHelper.IsValidIpAddressOrHostName( addr )) {
                _Errors.SetError( _edgeGatewayAddressComboBox, null );
                _checkRefreshGatewayButton.Enabled = _dataModel != null;
            }
            else {
                _checkRefreshGatewayButton.Enabled = false;
                _Errors.SetError( _edgeGatewayAddressComboBox, Resources.ConnectEdge_Error_AddressWrongFormat );
            }
        }

        /// <summary>
        /// Gated by the server check button, which is disabled for an invalid URL or when the edge
        /// already matches a server entry.
        /// </summary>
        internal async void TriggerServerRefresh( object sender, EventArgs e )
        {
            if (_dataModel is null || !_checkRefreshServerButton.Enabled)
                return;

            await StartTaskAsync( p => _dataModel.CheckRefreshServer( p, new Uri( ServerUrl.ToWithHttps() ) ) );
        }

        /// <summary>
        /// Wired to KeyUp in the designer; Enter starts a server check.
        /// </summary>
        private void _serverUrlComboBox_KeyDown( object sender, KeyEventArgs e )
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
                TriggerServerRefresh( this, e );
        }

        /// <summary>
        /// Wired to TextChanged. A valid URL also needs no EdgeMatch to allow checking, as in
        /// RefreshAll. When the text exactly equals a list entry, that entry is selected, which
        /// fires SelectedIndexChanged and so can start a server check.
        /// </summary>
        private void _serverUrlComboBox_TextUpdate( object sender, EventArgs e )
        {
            if (ExtensionUtils.TryParseZaldetorUrl( _serverUrlComboBox.Text, out var _ )) {
                _Errors.SetError( _serverUrlComboBox, null );
                _checkRefreshServerButton.Enabled = _dataModel != null && _dataModel.EdgeMatch == null;
                int idx = _serverUrlComboBox.Items.IndexOf( _serverUrlComboBox.Text );
                if (idx >= 0) {
                    _serverUrlComboBox.SelectedIndex = idx;
                }
            }
            else {
                _Errors.SetError( _serverUrlComboBox, Resources.InvalidServerUrl );
                _checkRefreshServerButton.Enabled = false;
            }
        }

        /// <summary>
        /// Only non-blank string entries start a check, and none starts while RefreshAll is
        /// rebuilding the list.
        /// </summary>
        void _serverUrlComboBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            if (string.IsNullOrWhiteSpace( _serverUrlComboBox.SelectedItem as string ))
                return;

            if (!_duringRefresh)
                TriggerServerRefresh( this, EventArgs.Empty );
        }

        /// <summary>
        /// Changing the selection changes both what the server links act on and whether replace is
        /// possible.
        /// </summary>
        private void _knownGatewaysListBox_SelectedIndexChanged( object sender, EventArgs e )
        {
            var edgeInfo = TryGetSelectedEdgeForLinks();
            _showEdgeGatewayOnServerLinkLabel.Visible = _networkScanOnServerLinkLabel.Visible = edgeInfo != null;
            CheckAddReplaceButtonEnabled();
        }

        private void _gatewayOnServerNameTextBox_TextChanged( object sender, EventArgs e )
        {
            CheckAddReplaceButtonEnabled();
        }

        /// <summary>
        /// Connect needs an error-free checked server URL and a non-blank gateway name. Replace
        /// needs a selected known gateway. Visibility stays as EnableButtonFor set it.
        /// </summary>
        private void CheckAddReplaceButtonEnabled()
        {
            _connectButton.Enabled = _dataModel?.CheckedServerUrl != null
                && string.IsNullOrWhiteSpace( _dataModel.ServerCheckError )
                && !string.IsNullOrWhiteSpace( _gatewayOnServerNameTextBox.Text );
            _replaceButton.Enabled = _knownGatewaysListBox.SelectedItem is IEdgeInfo;
        }

        /// <summary>
        /// RefreshAll returns early unless the view is marked dirty.
        /// </summary>
        private void _showDetailsCheckbox_CheckedChanged( object sender, EventArgs e )
        {
            RefreshAll();
        }

        #endregion

        #region EdgeGateway on server


        /// <summary>
        /// The known-gateway list wins while it is visible; otherwise the matched server entry is
        /// used when its text box is shown. Control.Visible is also false while a parent is hidden,
        /// so before the control is displayed this returns null.
        /// </summary>
        private IEdgeInfo TryGetSelectedEdgeForLinks()
        {
            if (_dataModel is null)
                return null;

            if (_knownGatewaysListBox.Visible)
                return _knownGatewaysListBox.SelectedItem as IEdgeInfo;
            if (_gatewayOnServerTextBox.Visible && !string.IsNullOrWhiteSpace( _gatewayOnServerTextBox.Text ))
                return _dataModel.EdgeMatch;
            return null;
        }

        /// <summary>
        /// Asks the model to show the chosen gateway's server entry; no entry, no action.
        /// </summary>
        private void _showEdgeGatewayOnServerLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            var edgeInfo = TryGetSelectedEdgeForLinks();
            if (edgeInfo is null)
                return;

            _dataModel?.ShowEdgeOnServer( edgeInfo );
        }

        /// <summary>
        /// Asks the model to run a network scan for the chosen gateway on the server.
        /// </summary>
        private void _networkScanOnServerLinkLabel_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            var edgeInfo = TryGetSelectedEdgeForLinks();
            if (edgeInfo is null)
                return;

            _dataModel?.ScanEdgeOnServer( edgeInfo );
        }
        #endregion

        #region actions

        /// <summary>
        /// The model method is passed directly as the progress-taking operation.
        /// </summary>
        private async void _disableConfigModeButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null)
                return;

            await StartTaskAsync( _dataModel.DisableConfigMode );
        }

        /// <summary>
        /// Each action hands the auto-disable checkbox state to the model.
        /// </summary>
        private async void _disconnectButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null)
                return;

            await StartTaskAsync( p => _dataModel.DisconnectEdge( p, _autoDisableConfigMode.Checked ) );
        }

        /// <summary>
        /// Invalid proxy input marks the offending fields and cancels the action before any model
        /// call.
        /// </summary>
        private async void _repairButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null || !ValidateProxySettings( out var proxyUrl ))
                return;

            await StartTaskAsync( p => _dataModel.RepairReconnect( p, proxyUrl, _proxyUserTextBox.Text, _proxyPasswordTextBox.Text, _autoDisableConfigMode.Checked ) );
        }

        private async void _enableButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null)
                return;

            await StartTaskAsync( p => _dataModel.EnableCommunicationState( p, _autoDisableConfigMode.Checked ) );
        }

        private async void _disableButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null)
                return;

            await StartTaskAsync( p => _dataModel.DisableCommunicationState( p, _autoDisableConfigMode.Checked ) );
        }

        private async void _renewCertButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null)
                return;

            await StartTaskAsync( p => _dataModel.RenewCertificate( p, _autoDisableConfigMode.Checked ) );
        }

        /// <summary>
        /// Besides valid proxy input, replacing needs a gateway selected in the known-gateway list.
        /// </summary>
        private async void _replaceButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null || !ValidateProxySettings( out var proxyUrl ))
                return;

            if (!(_knownGatewaysListBox.SelectedItem is IEdgeInfo selectedEdge))
                return;

            await StartTaskAsync( p => _dataModel.ReplaceEdgeGateway( p, selectedEdge, proxyUrl, _proxyUserTextBox.Text, _proxyPasswordTextBox.Text, _autoDisableConfigMode.Checked ) );
        }

        /// <summary>
        /// The server URL comes from the last successful check, not from the current combo text, so
        /// editing the text after a check does not change the target.
        /// </summary>
        private async void _connectButton_Click( object sender, EventArgs e )
        {
            if (_dataModel is null || !ValidateProxySettings( out var proxyUrl))
                return;

            await StartTaskAsync( p => _dataModel.ConnectToServer( p, _dataModel.CheckedServerUrl,
                    _gatewayOnServerNameTextBox.Text, _gatewayOnServerDescriptionTextBox.Text,
                    proxyUrl, _proxyUserTextBox.Text, _proxyPasswordTextBox.Text, _autoDisableConfigMode.Checked ) );
        }

        /// <summary>
        /// Rebuilding on drop-down picks up gateways configured since the last refresh.
        /// </summary>
        private void _edgeGatewayAddressComboBox_DropDown( object sender, EventArgs e )
        {
            RefreshGatewayList();
        }

        /// <summary>
        /// Saves through the same runner, so the fields are reloaded from the model afterwards.
        /// </summary>
        private async void _saveProxySettingsButton_Click( object sender, EventArgs e )
        {
            if (!ValidateProxySettings( out var proxyUrl ))
                return;
           await StartTaskAsync( p => _dataModel.SaveProxySettings( p, proxyUrl, _proxyUserTextBox.Text, _proxyPasswordTextBox.Text, _autoDisableConfigMode.Checked ) );
        }

        private bool ValidateProxySettings( out Uri proxyUrl )
        {
            bool error = false;
            proxyUrl = null;
            _Errors.SetError( _proxyUrlTextBox, null );
            _Errors.SetError( _proxyUserTextBox, null );
            _Errors.SetError( _proxyPasswordTextBox, null );
            var proxyUrlStr = _proxyUrlTextBox.Text;
            if (!string.IsNullOrWhiteSpace( proxyUrlStr ) && !proxyUrlStr.Contains( "://" )) {
                proxyUrlStr = (proxyUrlStr.Contains( ":443" ) ? Uri.UriSchemeHttps : Uri.UriSchemeHttp) + "://" + proxyUrlStr;
            }
            if (!string.IsNullOrWhiteSpace( proxyUrlStr )) {
                if (!Uri.TryCreate( proxyUrlStr, UriKind.Absolute, out proxyUrl )
                    || (proxyUrl.Scheme != Uri.UriSchemeHttp && proxyUrl.Scheme != Uri.UriSchemeHttps)) {
                    error = true;
                    _Errors.SetError( _proxyUrlTextBox, Resources.ProxyUrlWrongFormat );
                }
            }
            if (!string.IsNullOrWhiteSpace( proxyUrlStr )) {
                if (!string.IsNullOrWhiteSpace( _proxyUserTextBox.Text ) && string.IsNullOrWhiteSpace( _proxyPasswordTextBox.Text )) {
                    _Errors.SetError( _proxyPasswordTextBox, Resources.ProxyUserPasswordOrNone );
                    error = true;
                }
                else if (!string.IsNullOrWhiteSpace( _proxyPasswordTextBox.Text ) && string.IsNullOrWhiteSpace( _proxyUserTextBox.Text )) {
                    _Errors.SetError( _proxyUserTextBox, Resources.ProxyUserPasswordOrNone );
                    error = true;
                }
            }

            return !error;
        }

        /// <summary>
        /// Clears the errors and fields, then saves null values, which removes the stored proxy
        /// settings through the model.
        /// </summary>
        private async void _deleteProxySettingsButton_Click( object sender, EventArgs e )
        {
            _Errors.SetError( _proxyUrlTextBox, null );
            _Errors.SetError( _proxyUserTextBox, null );
            _Errors.SetError( _proxyPasswordTextBox, null );
            _proxyUrlTextBox.Text = null;
            _proxyUserTextBox.Text = null;
            _proxyPasswordTextBox.Text = null;
            await StartTaskAsync( p => _dataModel.SaveProxySettings( p, null, null, null, _autoDisableConfigMode.Checked ) );
        }

        /// <summary>
        /// Any edit removes that field's error icon until the next validation.
        /// </summary>
        private void _proxyUrlTextBox_TextChanged( object sender, EventArgs e )
        {
            _Errors.SetError( _proxyUrlTextBox, null );
        }

        private void _proxyUserTextBox_TextChanged( object sender, EventArgs e )
        {
            _Errors.SetError( _proxyUserTextBox, null );
        }

        private void _proxyPasswordTextBox_TextChanged( object sender, EventArgs e )
        {
            _Errors.SetError( _proxyPasswordTextBox, null );
        }

        /// <summary>
        /// Wired to KeyDown on the three proxy fields, so Enter in any of them saves the proxy
        /// settings.
        /// </summary>
        private void _proxyEnterPressed( object sender, KeyEventArgs e )
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Return)
                _saveProxySettingsButton_Click( sender, e );
        }

        #endregion
        /// <summary>
        /// Owned by this control and disposed with it; every handler checks it for null because the
        /// parameterless constructor leaves it unset.
        /// </summary>
        internal readonly IEdgeConfigurationModel _dataModel;
        /// <summary>
        /// True while RefreshAll runs; it blocks re-entry and suppresses checks caused by selection
        /// changes.
        /// </summary>
        private bool _duringRefresh;
        /// <summary>
        /// Set by model updates and before each operation; RefreshAll does nothing while it is
        /// false.
        /// </summary>
        private bool _dirty;
    }
}
