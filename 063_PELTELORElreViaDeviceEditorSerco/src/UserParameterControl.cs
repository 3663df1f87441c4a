using System;
using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// The vendor (user) parameters of a module's startup configuration in a tree table: name, value,
    /// data type and default of each parameter the editor's conditions hold. Change tells whether a
    /// value was edited since it was last cleared.
    /// </summary>
    public class UserParameterControl : UserControl
    {
        private readonly TreeTableView _tree = new TreeTableView { Dock = DockStyle.Fill };
        private ConfigParameterUsrPrmTreeModel _model;

        public UserParameterControl()
        {
            Controls.Add(_tree);
        }

        internal Sercos3BaseEditor Editor { get; set; }

        public bool Change { get; set; }

        public bool ReadOnly
        {
            get { return _tree.ReadOnly; }
            set { _tree.ReadOnly = value; }
        }

        /// <summary>Shows the editor's user parameters again.</summary>
        public void Reload()
        {
            if (Editor == null)
                return;
            if (_model == null)
            {
                _model = new ConfigParameterUsrPrmTreeModel(Editor, _tree, Editor.Conditions.UsrPrm != null && Editor.Conditions.UsrPrm.Symbolic);
                _model.Changed += (s, e) => Change = true;
                _tree.Model = _model;
            }
            else
                _model.Refill();
        }
    }
}
