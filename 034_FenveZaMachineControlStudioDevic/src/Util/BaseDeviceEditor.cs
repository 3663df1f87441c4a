/*
 * Adapts one IAxisEditorPage to the connector editor host. It exposes the page as its only page
 * and forwards Reload and Save to it. Any exception is shown through the message service and is
 * not passed on to the host. The first Reload registers this editor with the page and hooks the
 * page's Disposed event so that the editor unregisters itself. Setting ConnectorEditorFrame moves
 * the ParameterChanged subscription to the new frame. OnParameterChanged is empty here and can be
 * overridden.
 */
using _3S.ElreVia;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System;
using System.Windows.Forms;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Util
{
    class BaseDeviceEditor : IConnectorEditor, IBaseDeviceEditor
    {
        bool _init;
        IAxisEditorPage _configPage;
        IConnectorEditorFrame _parentFrame;
        public BaseDeviceEditor(IAxisEditorPage editor)
        {
            _configPage = editor;
        }
        #region Public Properties & Methods

        #region IConnectorEditor Members
        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _parentFrame; }
            set
            {
                // Detaching from the previous frame first stops it from calling this editor after
                // the frame has been replaced.
                if (_parentFrame != null)
                    _parentFrame.ParameterChanged -= OnParameterChanged;
                if (value != null)
                {
                    _parentFrame = value;
                    _parentFrame.ParameterChanged += OnParameterChanged;
                }
            }
        }
        public int ConnectorId
        { get; set; }
        #endregion

        #region IBaseDeviceEditor Members
        public bool HideGenericEditor
        {
            get { return false; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }
        public HideParameterDelegate ParameterDelegate
        { get; set; }
        #endregion

        #endregion

        #region Private Properties
        public IEditorPage[] Pages
        {
            // A new one-element array is built on each read, holding only the config page.
            get { return new IEditorPage[] { _configPage }; }
        }
        void _configPage_Disposed(object sender, EventArgs e)
        {
            _configPage.Unregister(this);
        }
        #endregion

        #region Private Methods
        protected virtual void OnParameterChanged(object sender, ParameterChangedEventArgs e)
        {
        }
        #endregion

        #region Public Methods
        public void Reload()
        {
            // The catch reports the full exception text as an error and swallows it, so a failing
            // page reload does not reach the editor host.
            try
            {
                // Registration waits for the first Reload. _init stops later reloads from
                // registering again and from adding duplicate Disposed handlers.
                if (!_init)
                {
                    _configPage.Register(this);
                    _configPage.Disposed += new EventHandler(_configPage_Disposed);
                    _init = true;
                }

                _configPage.Reload();
            }
            catch (Exception e)
            { SystemInstances.MessageService.Error(e.ToString(), "Exception"); }
        }
        public void Save(bool commit)
        {
            try
            {
                // The commit flag is passed on unchanged, and the page decides what a
                // non-committing save does.
                _configPage.Save(commit);
            }
            catch (Exception e)
            { SystemInstances.MessageService.Error(e.ToString(), "Exception"); }
        }
        #endregion
    }
}
