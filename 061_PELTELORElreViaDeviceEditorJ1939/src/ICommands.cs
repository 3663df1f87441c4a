/*
 * Contract for views that support select-all and delete. The Can properties report whether each
 * command is available.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public interface ICommands
    {
        bool CanDelete { get; }
        bool CanSelectAll { get; }

        void SelectAll();
        void DeleteSelectedItems();
    }
}
