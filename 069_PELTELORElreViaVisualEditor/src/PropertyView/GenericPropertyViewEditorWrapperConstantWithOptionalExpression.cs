/*
 * Wraps another tree-table editor so that a property cell can hold either a plain value or a
 * constant-with-optional-expression object built by a factory. BeginEdit lets the inner editor
 * build its control while replacement values are set temporarily, substitutes a plain check box
 * for check-box properties and, when the value is not yet such an object, adds a small button that
 * converts it. The button's click handler builds the object and stores it in the panel's Tag.
 * AcceptEdit then reads that Tag to decide between returning a clone with a new constant and
 * returning the inner editor's plain result. The _button and _generalControl fields carry state
 * between these steps and are refreshed from the panel's children in AcceptEdit.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualElem;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor.PropertyView
{
    public class GenericPropertyViewEditorWrapperConstantWithOptionalExpression : ITreeTableViewEditor2, ITreeTableViewEditor
    {
        /// <summary>
        /// Inner editor that builds the value control and converts it back in AcceptEdit.
        /// </summary>
        private ITreeTableViewEditor _editor;
        /// <summary>
        /// Passed to Utilities.GetReplacementValues to choose the values the inner editor sees
        /// while it builds its control.
        /// </summary>
        private ConstantWithOptionalExpressionType _type;
        /// <summary>
        /// Supplies the new object that OnButtonClickExpression fills in when the cell holds a
        /// plain value.
        /// </summary>
        private IConstantWithOptionalExpressionFactory _factory;
        private Control _generalControl;
        private Button _button;
        /// <summary>
        /// CheckBoxObject makes BeginEdit substitute a check box, and NumericUpDownObject hides the
        /// inner control whenever the button is added.
        /// </summary>
        private readonly PropertyViewType _propertyViewType;

        public GenericPropertyViewEditorWrapperConstantWithOptionalExpression(ITreeTableViewEditor editor, PropertyViewType propertyViewType, ConstantWithOptionalExpressionType type, IConstantWithOptionalExpressionFactory factory)
        {
            _editor = editor;
            this._propertyViewType = propertyViewType;
            this._type = type;
            this._factory = factory;
        }

        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {

            Panel panel = new Panel();
            // The panel covers the whole cell; the inner control and the button are positioned
            // inside it in panel coordinates.
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.Cell);
           
            object value = node.CellValues[nColumnIndex];

            // provide the replacement values just temporarily
            node.CellValues.ReplacementValues = Utilities.GetReplacementValues(node, this._type);
            // The inner editor runs while the replacement values are set, and they are cleared
            // straight afterwards, so they affect only this call.
            Control general = _editor.BeginEdit(node, nColumnIndex, cImmediate, ref bEditComplete);
            
            // Check box properties replace the inner control with a plain check box seeded from a
            // bool value or a constant's bool.
            if (_propertyViewType == PropertyViewType.CheckBoxObject )
            {
                // The inner editor's control is dropped for check-box properties. The check state
                // comes from the constant when that holds a bool, otherwise from a plain bool
                // value, and stays unchecked for anything else.
                general = new CheckBox();
                if (value is IConstantWithOptionalExpression && ((IConstantWithOptionalExpression)value).Constant is bool)
                {
                    ((CheckBox)general).Checked = (bool)((IConstantWithOptionalExpression)value).Constant;
                }
                else if (value is bool)
                {
	               ((CheckBox)general).Checked = (bool)value;
                }
            }
            
            node.CellValues.ReplacementValues = null;
            Size size = panel.Bounds.Size;

            // Cleared so a button from an earlier edit is not added to this panel.
            _button = null;

            // is not constant with optional expression
            if (value is IConstantWithOptionalExpression == false)
            {
                // For numeric up-down properties holding a plain value, only the button remains
                // visible.
                if (_propertyViewType == PropertyViewType.NumericUpDownObject)
                {
                    general.Visible = false;
                }
                
                _button = new Button();
                _button.Tag = value;
                _button.Name = "_btAddVariable";
                _button.FlatStyle = FlatStyle.Standard;

                _button.Image = APEnvironment.Engine.ResourceManager.GetBitmap(this.GetType(), "PELTELOR.ElreVia.VisualEditor.Resources.VarSmall.ico");

                // The button is 24 pixels wide, as tall as the cell and sits at the right edge: in
                // a 200 wide cell it lands at X = 176, and 176 pixels are left for the value
                // control.
                _button.Size = new Size(24, size.Height);
                size.Width = size.Width - _button.Size.Width;
                _button.Location = new Point(size.Width, 0);
                _button.Font = node.View.Font;
                _button.Click += new EventHandler(OnButtonClickExpression);
                // Keeping the edit open lets the user click the button before the value is
                // accepted.
                bEditComplete = false;

            }

            if (general is CheckBox)
            {
                // The check box takes the right half of the remaining width: 176 gives X = 88 and
                // width 88, and 175 gives X = 87 and width 88.
                general.Bounds = new Rectangle(size.Width / 2, 0, size.Width - size.Width / 2, size.Height);
            }
            else
            {
                // dateTimeEditControl
                int oriCount = general.Controls.Count;
                // For composite controls, the first child gets the width minus 20 pixels per
                // further child, and each further child is 20 wide placed to its right. With width
                // 176 and three children, the first is 136 wide and the others start at 136 and
                // 156; all heights shrink by 2.
                int countChildControl = 0;
                int nextX = 0;

                foreach (Control p_childCtrl in general.Controls)
                {
                    // 1st child control
                    if (countChildControl == 0)
                    {
                        p_childCtrl.Bounds = new Rectangle(0, 0,
                                                            size.Width - ((oriCount - 1) * 20), p_childCtrl.Bounds.Height - 2);
                        nextX = size.Width - ((oriCount - 1) * 20);
                    }
                        // further child control
                    else
                    {
                        p_childCtrl.Bounds = new Rectangle(nextX, 0,
                                                            20, p_childCtrl.Bounds.Height - 2);
                        nextX += 20;
                    }
                    countChildControl++;
                }
                general.Bounds = new Rectangle(0, 0, size.Width, size.Height);
            }
            
            panel.Controls.Add(general);
            if (_button != null)
            {
                panel.Controls.Add(_button);
            }

            // The panel's Tag holds the current value; the button handler may replace it, and
            // AcceptEdit reads it to choose the result.
            panel.Tag = value;

            return panel;
        }

        internal void OnButtonClickExpression(object sender, EventArgs e)
        {
            Control control = sender as Control;
            if (control == null)
            {
                return;
            }

            // A new object is built with its type set to Expression when it supports
            // IConstantWithOptionalExpression2, but it is used only for a plain value. A Tag that
            // already holds such an object is reused instead, and in both cases the expression is
            // reset to empty.
            IConstantWithOptionalExpression cwoe = _factory.CreateConstantWithOptionalExpression();
            // Does the concrete IConstantWithOptionalExpression support having its Type set?
            IConstantWithOptionalExpression2 cwoe2 = cwoe as IConstantWithOptionalExpression2;
            if (cwoe2 != null)
            {
                cwoe2.UsingType = ConstantWithOptionalExpressionType.Expression;
            }
            
            object obj = control.Tag;
            if (obj is IConstantWithOptionalExpression)
            {
                cwoe = (IConstantWithOptionalExpression)obj;
            }
            else
            {
                cwoe.Constant = obj;
            }
            cwoe.Expression = String.Empty;
            // Both the button's and the panel's Tag are updated, because AcceptEdit reads the
            // panel's Tag.
            control.Tag = cwoe;
            ((Control)(control.Parent)).Tag = cwoe;
            // Focus moves to the panel's parent when it has one.
            if (control.Parent.Parent != null)
            {
                control.Parent.Parent.Focus();
            }
        }

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            // Scans the panel's children: the last button found becomes _button and the last other
            // control becomes _generalControl.
            foreach (Control c in control.Controls)
            {
                if (c is Button)
                {
                    _button = c as Button;
                }
                else
                {
                    _generalControl = c;
                }
            }

            if (control.Tag is IConstantWithOptionalExpression)
            {
                // Cloning leaves the object in the panel's Tag untouched; only the constant is
                // replaced, and the expression carries over from the clone.
                IConstantWithOptionalExpression cwoe =
                     (IConstantWithOptionalExpression)((ICloneable)(control.Tag as IConstantWithOptionalExpression)).Clone();
                if (this._propertyViewType == PropertyViewType.CheckBoxObject && _generalControl is CheckBox)
                {
                    cwoe.Constant = ((CheckBox)_generalControl).Checked;
                }
                else
                {
                    cwoe.Constant = _editor.AcceptEdit(node, _generalControl);
                }
                return cwoe;
            }

            // A plain check-box value comes back as the bool state itself.
            if (this._propertyViewType == PropertyViewType.CheckBoxObject )
            {
                CheckBox cb = _generalControl as CheckBox;
                if(cb != null)
                {
                    return cb.Checked;
                }
            }
            // Any other plain value is converted back by the inner editor.
            return _editor.AcceptEdit(node, _generalControl);
        }

        public virtual bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Position offsets are not tracked: the setter ignores its arguments and the getter always
        /// returns 0.
        /// </summary>
        public void SetPositionOffset(long lPositionOffset, Control control)
        {
        }

        public long GetPositionOffset(Control control)
        {
            return 0;
        }
    }
}
