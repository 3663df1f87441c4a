/*
 * Adjusts the device editor for one family of Modbus TCP devices and hides the IO mapping page's
 * warning panel. ModifyView first shrinks the editor's tab headers, then walks each device
 * editor's pages: an IO mapping page leads to the slot device above the edited object, whose guid
 * is kept in _mciParent, and a Modbus TCP slave page whose device id starts with "1060" has its
 * unit-ID label rewritten and its private text boxes and IP address control wired to a check. That
 * check clears the page's ErrorProvider once the unit ID parses into 0..255. After a logout of the
 * application below _mciParent, the page's inputs are re-enabled, and OnDispose detaches every
 * handler that was added.
 */
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Customisation.ViewModifiers
{
    [TypeGuid ( "{14B14546-4CC4-4F2D-8708-424F7B50B948}" )]
    public class ModbusTcpSlavePageViewModifier : ViewModifierBase
    {
        /// <summary>
        /// Page identifier of the Modbus TCP slave page whose fields are relabelled and wired up.
        /// </summary>
        private const string ModbusTcpSlavePageIdentifier = "ModbusTCPMasterSlavePage";
        private const BindingFlags _Binding = BindingFlags.Instance | BindingFlags.NonPublic;

        private ErrorProvider? _errorProvider;
        private TextBox? _unitTextBox;
        private Panel? _warningPanel;
        /// <summary>
        /// Text boxes of the Modbus page other than the unit-ID box; cleared and refilled on each
        /// ModifyView call.
        /// </summary>
        private List<TextBox>? _textBoxes;
        private IPAddressControl? _ipAddressControl;
        /// <summary>
        /// Guid of the device object above the slot device; while it is empty, logout events are
        /// ignored.
        /// </summary>
        private Guid _mciParent = Guid.Empty;

        #region Properties

        public override List<Guid> SupportedViewGuids => new List<Guid>() { ViewGuids.Elrevia.DeviceEditor };
        public override ViewModifyMode ViewModifyMode => ViewModifyMode.Lazy;

        #endregion

        public override void ModifyView ( IView view )
        {
            // Null when the view is not an IDeviceEditorFrame2 or has no editors; nothing is
            // changed then, not even the tab control.
            IEnumerable<IBaseDeviceEditor> pages = (view as IDeviceEditorFrame2)?.BaseDeviceEditors?.OfType<IBaseDeviceEditor> ();

            if ( pages is not null )
            {
                bool customizationPerformed = false;
                if ( this._textBoxes == null ) this._textBoxes = new List<TextBox> ();
                else this._textBoxes.Clear ();

                // Runs once per call, before any page is examined.
                ModifyStandardDeviceEditor ( view );

                foreach ( var page in pages )
                {//Find the IOMapping page to get the TcpSlavePage bindings together
                    // Only the IO mapping page gives access to the slot device and the warning
                    // panel.
                    var ioMapPage = page.Pages.OfType<IEditorPageAppearance> ().FirstOrDefault ( p => p.PageIdentifier == "IOMappingEditor" );
                    if ( ioMapPage != null )
                    {
                        var id = ( view as IEditorView )?.Editor?.ObjectGuid;
                        if ( id != null && id is Guid guid && guid != Guid.Empty )
                        {
                            var slotDeviceObject = ProjectHelper.FindObjectAbove<ISlotDeviceObject> ( guid );
                            if ( slotDeviceObject is not null )
                            {
                                if ( ioMapPage.GetType ().GetField ( "_panelWarning", _Binding )?.GetValue ( ioMapPage ) is Panel panel )
                                {
                                    this._warningPanel = panel;
                                    if ( this._warningPanel.Visible )
                                        this._warningPanel.Visible = false;
                                    // Hiding once is not enough, so the handler hides the panel
                                    // again whenever it becomes visible.
                                    this._warningPanel.VisibleChanged += this.WarningPanel_VisibleChanged;
                                }
                                if ( slotDeviceObject.GetDeviceObject () is IDeviceObject deviceObject )
                                    this._mciParent = deviceObject.MetaObject.ObjectGuid;
                            }
                        }
                        // Set even when no guid or slot device was found, which is enough to
                        // subscribe to logout later.
                        customizationPerformed = true;
                    }
                    //Find out of the TcpSlvavAddrPage is open
                    var tcpPage = page.Pages.OfType<IEditorPageAppearance> ().FirstOrDefault ( p => p.PageIdentifier == ModbusTcpSlavePageIdentifier );
                    if ( tcpPage != null )
                    {
                        IDeviceObject deviceObject = ( view as IEditorView )?.Editor.GetObjectToRead ().Object as IDeviceObject;
                        // This return leaves all of ModifyView: pages not yet visited are skipped
                        // and the logout subscription is not made, while a warning panel handler
                        // already attached stays.
                        if ( deviceObject == null || !deviceObject.DeviceIdentification.Id.StartsWith ( "1060" ) )
                            return;
                        // Means its Elrevia MB TCP 
                        var label = ReflectionHelper.GetField<Label> ( tcpPage, "label1", true );
                        if ( label != null )
                        {
                            label.Text = "Unit-ID [0..255] (Blank = 0):";
                        }

                        // The error provider must be read before the checks below run, because
                        // every check returns early while it is null.
                        this._errorProvider = ReflectionHelper.GetField<ErrorProvider> ( tcpPage, "errorProvider", true );

                        // FieldType must equal TextBox or IPAddressControl exactly, so fields
                        // declared with a derived type are skipped.
                        foreach ( var field in tcpPage.GetType ().GetFields ( _Binding ) )
                        {
                            if ( field.FieldType.Equals ( typeof ( TextBox ) ) )
                            {
                                if ( field.GetValue ( tcpPage ) is TextBox textBox )
                                {
                                    if ( textBox.Name == "_tbSlaveAddress" )
                                        this._unitTextBox = textBox;
                                    else
                                        this._textBoxes.Add ( textBox );
                                    // Both events run the same check, so typing and leaving a
                                    // field each re-evaluate the unit ID.
                                    textBox.TextChanged += this.OnCheckForAllowedValuesHandler;
                                    textBox.Validated += this.OnCheckForAllowedValuesHandler;
                                }
                            }
                            else if ( field.FieldType.Equals ( typeof ( IPAddressControl ) ) )
                            {
                                this._ipAddressControl = field.GetValue ( tcpPage ) as IPAddressControl;
                                if ( this._ipAddressControl != null )
                                {
                                    this._ipAddressControl.PropertyChanged += this.OnCheckForAllowedValuesHandler;
                                    this._ipAddressControl.Validated += this.OnCheckForAllowedValuesHandler;
                                }
                            }
                        }

                        // Checks the current value once at setup, so an error left on a unit ID
                        // that is already valid is cleared right away.
                        if ( this._unitTextBox != null )
                            this.CheckForAllowedValue ( this._unitTextBox );

                        customizationPerformed = true;
                    }

                }
                // Subscribed at most once per call, and only when an IO mapping page or a matching
                // Modbus page was handled.
                if ( customizationPerformed )
                    APEnvironment.OnlineMgr.AfterApplicationLogout += this.OnlineMgr_AfterApplicationLogout;
            }
        }

        protected override void OnDispose ( bool disposing )
        {
            if ( this._textBoxes != null )
            {
                foreach ( var textBox in this._textBoxes )
                {
                    textBox.Validated -= this.OnCheckForAllowedValuesHandler;
                    textBox.TextChanged -= this.OnCheckForAllowedValuesHandler;
                }
                this._textBoxes.Clear ();
            }

            if ( this._ipAddressControl != null )
            {
                this._ipAddressControl.Validated -= this.OnCheckForAllowedValuesHandler;
                this._ipAddressControl.PropertyChanged -= this.OnCheckForAllowedValuesHandler;
            }

            if ( this._unitTextBox != null )
            {
                this._unitTextBox.Validated -= this.OnCheckForAllowedValuesHandler;
                this._unitTextBox.TextChanged -= this.OnCheckForAllowedValuesHandler;
            }

            if ( this._warningPanel != null )
            {
                this._warningPanel.VisibleChanged -= this.WarningPanel_VisibleChanged;
            }

            // Runs unconditionally; removing a handler that was never added has no effect.
            APEnvironment.OnlineMgr.AfterApplicationLogout -= this.OnlineMgr_AfterApplicationLogout;
            this._unitTextBox = null;
            this._errorProvider = null;
            this._warningPanel = null;
        }


        #region Private Funcs

        /// <summary>
        /// Whatever control raised the event, the check always reads the unit-ID box, not the
        /// sender.
        /// </summary>
        private void OnCheckForAllowedValuesHandler ( object? sender, EventArgs e ) => this.CheckForAllowedSlaveAddressValue ( sender );

        private void WarningPanel_VisibleChanged ( object? sender, EventArgs e )
        {
            if ( this._warningPanel != null && this._warningPanel.Visible )
                this._warningPanel.Visible = false;
        }

        /// <summary>
        /// Compares the guid of the application object below the recorded device with the guid in
        /// the event, so logouts of other applications are ignored.
        /// </summary>
        private void OnlineMgr_AfterApplicationLogout ( object? sender, OnlineEventArgs e )
        {
            //Only react on events for mci
            if ( this._mciParent != Guid.Empty && ProjectHelper.FindObjectIdBelow<IApplicationObject> ( this._mciParent ) == e.GuidObject )
            {
                if ( this._textBoxes != null )
                {
                    foreach ( TextBox tbox in this._textBoxes )
                    {
                        if ( !tbox.Enabled ) tbox.Enabled = true;
                    }
                }
                if ( this._ipAddressControl != null )
                {
                    // The address control's child controls are re-enabled one by one as well as
                    // the control itself.
                    foreach ( Control control in this._ipAddressControl.Controls )
                    {
                        if ( !control.Enabled ) control.Enabled = true;
                    }
                    if ( !this._ipAddressControl.Enabled )
                        this._ipAddressControl.Enabled = true;
                }
                if ( this._unitTextBox != null && !this._unitTextBox.Enabled )
                    this._unitTextBox.Enabled = true;
            }
        }

        private void ModifyStandardDeviceEditor ( IView view )
        {
            var tabControl = ReflectionHelper.GetField<TabControl> ( view, "_tabControl", true );
            // Writes private layout fields of the tab control by name; the values are in the
            // control's own units.
            ReflectionHelper.SetField ( tabControl, "_markerWidth", 1, true );
            ReflectionHelper.SetField ( tabControl, "_textMargin", 2, true );

            var itemSize = ReflectionHelper.GetProperty<Size> ( tabControl, "ItemSize" );
            // Takes 50 from the current tab height and writes the adjusted Size back through the
            // property.
            itemSize.Height -= 50;
            ReflectionHelper.SetProperty ( tabControl, "ItemSize", itemSize );
        }

        private void CheckForAllowedValue ( object? sender )
        {
            // Acts only when an error is already shown on this text box; otherwise there is
            // nothing to clear.
            if ( sender is TextBox tb && this._errorProvider != null && this._errorProvider.GetError ( tb ) != string.Empty )
            {
                // For example "17" clears the error, while "256", "-1", "abc" or an empty text
                // fail the range or the parse and keep it.
                if ( int.TryParse ( tb.Text, out var value ) && value >= 0 && value <= 255 )
                {
                    // Clear removes the errors from all controls bound to this provider, not just
                    // this text box.
                    this._errorProvider.Clear ();
                }
            }
        }

        private void CheckForAllowedSlaveAddressValue ( object? sender )
        {
            if ( sender is TextBox || sender is IPAddressControl )
            {
                // Same rule as CheckForAllowedValue, applied to the unit-ID box whatever raised
                // the event: with "42" the error is cleared, with "300" it stays.
                if ( this._unitTextBox != null && this._errorProvider != null && this._errorProvider.GetError ( this._unitTextBox ) != string.Empty )
                {
                    if ( int.TryParse ( this._unitTextBox.Text, out var value ) && value >= 0 && value <= 255 )
                    {
                        this._errorProvider.Clear ();
                    }
                }
            }
        }
        #endregion
    }
}
