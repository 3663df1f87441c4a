/*
 * Edits a font-size property as expression text plus a unit chosen from a drop-down list, falling
 * back to the plain input-assistant editor when the node value is not an IFontSizeObject.
 * CreateAdditionalControls builds the combo box and keeps it in _comboBox, and AcceptEdit later
 * reads it, so both must belong to the same edit and run in that order. A null _comboBox means the
 * plain path was taken.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using _3S.ElreVia.InputAssistant;
    using _3S.ElreVia.IECTextEditor;
    using _3S.ElreVia.PropertyView;

    public class FontSizeVariableTreeTableViewEditor: InputAssistantTextBoxTreeTableViewEditor
    {
        /// <summary>
        /// Enumerated again at each edit, so every new combo box lists whatever the collection
        /// holds at that moment.
        /// </summary>
        private ICollection _comboBoxItems;
        private ComboBox _comboBox;
        
        public FontSizeVariableTreeTableViewEditor(int nProjectHandle, Guid objectGuid, IInputAssistantCategory[] category, ICollection comboBoxItems)
            : base (nProjectHandle, objectGuid, category)
        {
            _comboBoxItems = comboBoxItems;
        }

        protected override IEnumerable<Control> CreateAdditionalControls(IPropertyViewNodeDescription nodeDescription, char cImmediate, ref Point location, ref Size size)
        {
            IFontSizeObject fontSizeObject = nodeDescription.Value as IFontSizeObject;
            // Reset first so AcceptEdit does not read a combo box left over from an earlier edit
            // when the current value is plain.
            _comboBox = null;
            if (fontSizeObject == null)
                return base.CreateAdditionalControls(nodeDescription, cImmediate, ref location, ref size);

            _comboBox = new ComboBox();
            foreach (object item in _comboBoxItems)
            {
                _comboBox.Items.Add(item);
            }
            // An existing expression keeps its unit, or "pt" when that unit is empty; with no
            // expression the combo box starts at "pt".
            if (!string.IsNullOrEmpty(fontSizeObject.Expression))
                _comboBox.SelectedItem = String.IsNullOrEmpty(fontSizeObject.Unit) ? "pt" : fontSizeObject.Unit;
            else
                _comboBox.SelectedItem = "pt";
            _comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboBox.FlatStyle = FlatStyle.Standard;
            // The 48-pixel combo box is placed at the right before the base adds its 24-pixel
            // button. Starting from 200, the combo box sits at 152 and the "..." button at 128.
            _comboBox.Size = new Size(48, size.Height);
            size.Width -= _comboBox.Size.Width;
            _comboBox.Location = new Point(size.Width, 0);
            _comboBox.Font = nodeDescription.Font;

            return base.CreateAdditionalControls(nodeDescription, cImmediate, ref location, ref size).Concat(new Control[] { _comboBox });
        }

        /// <summary>
        /// Gives the base editor the expression text to show instead of the whole font-size object.
        /// </summary>
        protected override object GetValue(IPropertyViewNodeDescription nodeDescription)
        {
            IFontSizeObject fontSizeObject = nodeDescription.Value as IFontSizeObject;
            if (fontSizeObject != null)
                return fontSizeObject.Expression;
            else
                return nodeDescription.Value;
        }

        public override object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
        {
            Guid updaterId = new Guid("{AFCD5446-4914-4fe7-BB78-9BFFEB70FD17}");
            Version currentStorageFormatVersion = new Version(3, 5, 9, 30);
            // A base result that is not a string becomes null here.
            string cellValue = base.AcceptEdit(nodeDescription, control) as string;

            // A FontSizeObject is built only when a combo box exists and the updater call with
            // this project, object, fixed id and version returns true; otherwise the bare text is
            // stored.
            if (_comboBox != null && StorageFormatUpdater.UpdateStorageFormatIfNecessary(this.ProjectHandle, this.ObjectGuid, updaterId, currentStorageFormatVersion))
            {
                string unit;
                if (String.IsNullOrEmpty(cellValue))
                {
                    // Empty text forces "pt" whatever the combo box shows; a non-string selection
                    // gives a null unit.
                    unit = "pt";
                }
                else
                {
                    unit = _comboBox.SelectedItem as string;
                }
                return new FontSizeObject(cellValue, unit);
            }
            return cellValue;
        }
    }
}
