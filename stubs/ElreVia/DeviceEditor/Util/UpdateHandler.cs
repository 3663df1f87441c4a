// Stand-in for the host platform: joins a page's data model to the connector of its editor: a
// parameter change reloads the model (when the model wants it); the model's first change opens
// the device for modification; Save writes the model to the connector.
using System;
using System.ComponentModel;
using _3S.ElreVia.DeviceObject;

namespace _3S.ElreVia.DeviceEditor.Util
{
    public class UpdateHandler : IDisposable
    {
        private readonly IConnectorEditor _editor;
        private readonly IParameterDataModel _model;
        private bool _bChanged, _bLoading, _bSaving;

        public UpdateHandler(IConnectorEditor editor, IParameterDataModel model)
        {
            _editor = editor;
            _model = model;
            if (_editor?.ConnectorEditorFrame != null)
                _editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            _model.PropertyChanged += OnModelChanged;
        }

        public IConnectorEditor Editor => _editor;

        public IConnector GetConnector(bool bToModify) => _editor?.ConnectorEditorFrame?.GetConnector(_editor.ConnectorId, bToModify);

        public void Reload()
        {
            if (_bLoading)
                return;
            _bLoading = true;
            try
            {
                _model.LoadData(GetConnector(false));
            }
            finally
            {
                _bLoading = false;
                _bChanged = false;
            }
        }

        /// <summary>Writes the model when bCommit is set.</summary>
        public void Save(bool bCommit)
        {
            if (!bCommit)
                return;
            _bSaving = true;
            try
            {
                _model.SaveData(GetConnector(true));
            }
            finally
            {
                _bSaving = false;
                _bChanged = false;
            }
        }

        private void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
            if (!_bSaving && _model.CheckReload(sender, e))
                Reload();
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_bLoading || _bChanged)
                return;
            _bChanged = true;
            if (GetConnector(true) == null)
                Reload();
        }

        public void Dispose()
        {
            if (_editor?.ConnectorEditorFrame != null)
                _editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;
            _model.PropertyChanged -= OnModelChanged;
        }
    }
}
