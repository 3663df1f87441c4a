/*
 * Keeps one view model and the connector parameters in step for an editor. The constructor
 * subscribes to the frame's ParameterChanged and the model's PropertyChanged events, and Dispose
 * removes both. A parameter change from outside reloads the model, unless the handler is saving or
 * CheckReload declines. Editing the model marks it changed, and if no writable connector is
 * available the model is reloaded instead. The _loading and _saving flags stop the handler's own
 * loads and saves from triggering reloads or change marks.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using System;
using _3S.ElreVia.DeviceObject;
using System.ComponentModel;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util
{
    public class UpdateHandler : IDisposable
    {
        bool _editable;
        bool _loading;
        AbstractViewModel _model;
        bool _modelChanged;
        bool _saving;


        public UpdateHandler(IConnectorEditor editor, AbstractViewModel model)
        {
            Editor = editor;
            // The editor's ConnectorEditorFrame must already be set when the handler is built,
            // because it is used here.
            Editor.ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            _model = model;
            _model.PropertyChanged += OnModelChanged;
        }

        public IConnectorEditor Editor
        { get; }

        private void LoadData()
        {
            // Setting properties during a load raises PropertyChanged back into OnModelChanged.
            // _loading makes those events be ignored and also blocks a nested load.
            if (!_loading)
            {
                _loading = true;
                try
                {
                    _model.LoadData(GetConnector(false));
                }
                finally
                {
                    _loading = false;
                    // The flag is cleared after a load because the model now matches the
                    // connector.
                    _modelChanged = false;
                }
            }
        }

        private void OnModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the first edit after a load or save is handled here; later edits skip the
            // writable check until the flag is cleared.
            if (!_modelChanged && !_loading)
            {
                _modelChanged = true;
                // Without a writable connector the edit could not be saved, so the model is
                // reloaded and the edit is replaced with connector values.
                _editable = GetConnector(true) != null;
                if (!_editable)
                    LoadData();
            }
        }
        private void OnParameterChanged(object sender, _3S.ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            // _saving stops the parameter events caused by this handler's own save from reloading
            // the model in the middle of the save.
            if (!_saving && _model.CheckReload(sender, e))
                LoadData();
        }

        private void SaveData(bool force)
        {
            if (_modelChanged || force)
            {
                _saving = true;
                try
                {
                    _model.SaveData(GetConnector(true));
                }
                finally
                {
                    _saving = false;
                    _modelChanged = false;
                }
            }
        }
        internal void Reload()
        {
            LoadData();
        }
        /// <summary>
        /// A non-committing save does nothing. A committing save writes through SaveData(true) even
        /// when no edit was recorded.
        /// </summary>
        internal void Save(bool bCommit)
        {
            if (bCommit)
            {
                SaveData(true);
            }
        }

        public void Dispose()
        {
            if (Editor != null)
                Editor.ConnectorEditorFrame.ParameterChanged -= OnParameterChanged;
            if (_model != null)
                _model.PropertyChanged -= OnModelChanged;
        }

        /// <summary>
        /// Returns null when there is no editor; otherwise the frame resolves the connector by the
        /// editor's ConnectorId.
        /// </summary>
        public IConnector GetConnector(bool writable)
        {
            IConnector c = null;
            if (Editor != null)
                c = Editor.ConnectorEditorFrame.GetConnector(Editor.ConnectorId, writable);
            return c;
        }
    }
}
