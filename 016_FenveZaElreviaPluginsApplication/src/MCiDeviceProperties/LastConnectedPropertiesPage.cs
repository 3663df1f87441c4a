/*
 * Hosts a WPF LastConnectedControl inside a WinForms page that the device editor shows for a
 * connector. When the page loads, it asks the editor frame for the associated device object and
 * hands that object to the control for display. Save does nothing, so the page only shows data and
 * never writes any back.
 */
using System;
using System.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.LastConnectedInfo;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Commands.AddObject;
using System.Drawing;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.MCiDeviceProperties
{
    [TypeGuid("{2D939A85-CAD7-45DF-B23F-9117517AFDF4}")]
    public class LastConnectedPropertiesPage : UserControl, IConnectorEditor, IEditorPage
    {
        private LastConnectedControl _ctrl;
        private IContainer components;
        private ElementHost elementHost1;

        public LastConnectedPropertiesPage()
        {
            InitializeComponent();
            // The control is created after InitializeComponent because elementHost1 only exists
            // once that method has run.
            _ctrl = new LastConnectedControl();
            // WPF is host in WinForms control
            elementHost1.Child = _ctrl;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Filling the parent lets the page take up the whole area the editor gives it.
            Dock = DockStyle.Fill;

            // Reload reads ConnectorEditorFrame, a settable property that has no value at
            // construction, so the device lookup waits until load.
            Reload();
        }

        /// <summary>
        /// Unique name of editor page.
        /// </summary>
        /// <value>
        /// The page identifier.
        /// </value>
        public string PageIdentifier
        {
            get { return "LastConnectedPropertiesPage";  }
        }

        public string PageName
        {
            get { return Strings.LastConnectedPropertiesPage_PageName; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        public Control Control
        {
	        get { return this; }
	    }

        public void Reload()
        {
            // When no device object comes back, the control is not reloaded and keeps whatever it
            // showed before.
            IDeviceObject obj = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
            if (obj != null)
            {
                _ctrl.Reload(obj);
            }
        }

        public void Save(bool bCommit)
        {
            //unused
        }

        public bool HideGenericEditor
        {
	        get { return true; }
	    }

        public IEditorPage[] Pages
        {
            // A one-element array holding this page, so the page is the only page this editor
            // offers.
            get { return new IEditorPage[] { this }; }
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public int ConnectorId { get; set; }

        /// <summary>
        /// Get the IConnectorEditorFrame instance.
        /// </summary>
        /// <value>
        /// The connector editor frame.
        /// </value>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(LastConnectedPropertiesPage));
            elementHost1 = new ElementHost();
            SuspendLayout();
            // 
            // elementHost1
            // 
            resources.ApplyResources(elementHost1, "elementHost1");
            elementHost1.Name = "elementHost1";
            // 
            // LastConnectedPropertiesPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(elementHost1);
            Name = "LastConnectedPropertiesPage";
            ResumeLayout(false);
        }
    }
}
