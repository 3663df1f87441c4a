// Stand-in for the host platform: the property view's text editor: a one-line IEC text editor in the cell, with the controls a derived editor adds beside it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.IECTextEditor;

namespace _3S.ElreVia.PropertyView
{
    public class TextBoxPropertyViewEditor : IPropertyViewEditor3
    {
        protected int _nProjectHandle = -1;

        protected Guid _gdObject;

        /// <summary>The editor of the cell being edited; null while none is open.</summary>
        protected ISingleLineIECTextEditor _editor;

        protected virtual ISingleLineIECTextEditor CreateSingleLineIECTextEditor(IPropertyViewNodeDescription nodeDescription, char cImmediate, Rectangle editorBounds)
        {
            var editor = (ISingleLineIECTextEditor)Activator.CreateInstance(ComponentManager.Singleton.GetPlugInType(new Guid("{6E2C1B8A-4F3D-4A57-9C21-7D5E8B3F0A14}"), true));
            editor.Bounds = editorBounds;
            editor.Font = nodeDescription.Font;
            editor.ForeColor = nodeDescription.ForeColor;
            editor.BackColor = nodeDescription.BackColor;
            return editor;
        }

        protected virtual IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, char cImmediate, ref Point location, ref Size size)
        {
            return new Control[0];
        }

        /// <summary>A panel in the cell: the editor (the value's text, or the key typed), then the additional controls.</summary>
        public virtual Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (nodeDescription == null)
                throw new ArgumentNullException(nameof(nodeDescription));
            var panel = new Panel { Bounds = nodeDescription.Bounds };
            Point location = Point.Empty;
            Size size = nodeDescription.Bounds.Size;
            var additional = new List<Control>(CreateAdditionalControls(nodeDescription, cImmediate, ref location, ref size));
            _editor = CreateSingleLineIECTextEditor(nodeDescription, cImmediate, new Rectangle(location, size));
            SetEditorTextAndControlTag(nodeDescription, cImmediate, panel, _editor, GetValue(nodeDescription));
            AddControlsToPanel(panel, _editor, additional);
            return panel;
        }

        /// <summary>The value whose text the editor shows.</summary>
        protected virtual object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            return nodeDescription.Value;
        }

        /// <summary>The editor's text (the value's, or the key typed); the panel's tag is the editor.</summary>
        protected virtual void SetEditorTextAndControlTag(IPropertyViewNodeDescription nodeDescription, char cImmediate, Control control, ISingleLineIECTextEditor editor, object tag)
        {
            editor.Text = cImmediate == 0 ? Convert.ToString(tag) ?? string.Empty : cImmediate.ToString();
            control.Tag = editor;
        }

        /// <summary>The editor, then the additional controls (one that keeps no tag of its own, such as a button, is tagged with the editor it acts on).</summary>
        protected virtual void AddControlsToPanel(Panel panel, ISingleLineIECTextEditor editor, IEnumerable<Control> controls)
        {
            panel.Controls.Add(editor.Control);
            foreach (Control control in controls)
            {
                control.Tag = control.Tag ?? editor;
                panel.Controls.Add(control);
            }
        }

        /// <summary>The text the editor holds.</summary>
        public virtual object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            ISingleLineIECTextEditor editor = control?.Tag as ISingleLineIECTextEditor;
            _editor = null;
            return editor?.Text;
        }
    }
}
