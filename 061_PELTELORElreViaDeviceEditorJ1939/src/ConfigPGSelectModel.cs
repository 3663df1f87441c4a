/*
 * Builds a tree-table model that lists configurable parameter groups. The constructor sets up five
 * columns on the underlying model: an enable checkbox, PGN/SPN, name, length and type. Each
 * ConfigParameterGroup is added as a root node, wrapped in a ConfigPGNode that gets a reference
 * back to this model. Removal reports a failure as false rather than letting it throw.
 */
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.DeviceObject;
using System.Windows.Forms;


namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    // TreeTable Model
    #region TreeTable Model


    // Tree model for PGTable
    internal class ConfigPGSelectModel : AbstractTreeTableModel
    {
        // Contruct
        public ConfigPGSelectModel(TreeTableView view)
        {
            View = view;
            // Only the enable column uses the checkbox renderer and editor, and it is the only
            // column added with true as the last argument.
            this.UnderlyingModel.AddColumn(Strings.EnableColumn, HorizontalAlignment.Left, PGOnlyCheckboxTreeTableViewRenderer.Singleton, MySeveralCheckStatesEditor.Checkbox, true);
            this.UnderlyingModel.AddColumn(Strings.PGNSPNColumn, HorizontalAlignment.Left, ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.Name, HorizontalAlignment.Left, ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.Length, HorizontalAlignment.Left, ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            this.UnderlyingModel.AddColumn(Strings.PGTypeColumn, HorizontalAlignment.Left, ConfigPGLabelViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        // Function to add Root node, Node 
        public ConfigPGNode AddConfigPGNode(ConfigParameterGroup item)
        {
            ConfigPGNode node = new ConfigPGNode(item, this);
            this.UnderlyingModel.AddRootNode(node);
            return node;
        }

        // Remove Root node, Node
        public bool RemoveConfigPGNode(ConfigPGNode node)
        {
            // Any exception from RemoveRootNode is swallowed and reported to the caller as false.
            try
            {
                this.UnderlyingModel.RemoveRootNode(node);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public TreeTableView View { get; }
    }

    #endregion    // tree table model


}
