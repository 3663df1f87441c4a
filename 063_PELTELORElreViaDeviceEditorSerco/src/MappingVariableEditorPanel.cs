/*
 * Windows Forms panel that only carries one tree-table cell data object through a get/set property
 * and adds no behaviour of its own.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    class MappingVariableEditorPanel : Panel
    {
        private _3S.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData _cellData;
        public _3S.ElreVia.Controls.Controls.IconLabelTreeTableViewCellData CellData
        {
            get { return _cellData; }
            set { _cellData = value; }
        }
    }
}
