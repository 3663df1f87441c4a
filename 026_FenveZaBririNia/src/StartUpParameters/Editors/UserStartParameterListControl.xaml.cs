using System;
using System.Windows.Controls;

using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace FenveZa.BririNia.StartUpParameters.Editors
{
    /// <summary>
    /// Interaction logic for UserStartParameterListControl.xaml
    /// </summary>
    public partial class UserStartParameterListControl : UserControl
    {
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _connectorEditor.ConnectorEditorFrame; }
        }

        public IConnector Connector { get; private set; }


        private IConnectorEditor _connectorEditor;

        /// <summary>
        /// Initializes a new instance of the <see cref="UserStartParameterListControl"/> class.
        /// </summary>
        /// <param name="connectorEditor">The connector editor.</param>
        /// <param name="connector">The connector.</param>
        /// <exception cref="System.ArgumentNullException">
        /// connectorEditor
        /// or
        /// connector
        /// </exception>
        public UserStartParameterListControl(IConnectorEditor connectorEditor, IConnector connector)
        {
            // Both arguments are required. ConnectorEditorFrame is read through the editor on
            // every access.
            if (connectorEditor == null) { throw new ArgumentNullException(nameof(connectorEditor)); }
            if (connector == null) { throw new ArgumentNullException(nameof(connector)); }
            Connector = connector;
            _connectorEditor = connectorEditor;
            InitializeComponent();
            // DataContext is set to this control after InitializeComponent, so bindings in its
            // XAML resolve against Connector and ConnectorEditorFrame.
            DataContext = this;
        }

        public void Reload()
        {
            // Rebuilds the single user list from the connector.
            // The host sets the editor's frame after creating it: the lists read it again here.
            UserStartupParameterList?.GetBindingExpression(ParameterListControl.ConnectorEditorFrameProperty)?.UpdateTarget();
            UserStartupParameterList?.Reload();
        }

        public void Save(bool bCommit)
        {
        }
    }
}
