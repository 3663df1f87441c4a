using System.Windows.Forms;
using _3S.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// One-click checkbox editor: the edit opens and closes at once and returns the toggled state.
    /// </summary>
    public class MySeveralCheckStatesEditor : ITreeTableViewEditor
    {
        public readonly static MySeveralCheckStatesEditor Checkbox = new MySeveralCheckStatesEditor();

        #region ITreeTableViewEditor Members

        /// <summary>
        /// Akzeptiert eine Editieroperation.
        /// </summary>
        /// <param name="node">
        /// Der Knoten, der editiert werden soll.
        /// </param>
        /// <param name="control">
        /// Das Control, das den Editiervorgang abschliesst.	
        /// </param>
        /// <returns>
        /// Der neue Wert, der dem Knoten zugewiesen wird.
        /// Ist der neue Wert null, wird der Knoten nicht verändert.
        /// </returns>
        public object AcceptEdit(TreeTableViewNode node, Control control) // kernel call
        {
            // Tag holds the cell value captured in BeginEdit; read-only or unknown states return
            // null so the node stays unchanged.
            if (control.Tag is SeveralCheckedStates)
            {
                var state = (SeveralCheckedStates)control.Tag;
                if (state == SeveralCheckedStates.Enabled)
                    return SeveralCheckedStates.Disabled;
                else if (state == SeveralCheckedStates.Disabled)
                    return SeveralCheckedStates.Enabled;
            }
            return null;

        }

        /// <summary>
        /// Initiiert eine Editieroperation.
        /// </summary>
        /// <param name="node">
        /// Der Knoten, der editiert werden soll.
        /// </param>
        /// <param name="nColumnIndex">
        /// Die Spalte, die editiert werden soll.
        /// </param>
        /// <param name="cImmediate">
        /// Das Zeichen, das die Editieroperation ausgelöst hat.
        /// Darüber entscheidet herkömmlich der Editor.
        /// \0 bedeutet, dass die Editieroperation ohne ein bestimmtes Zeichen ausgelöst worden ist.
        /// </param>
        /// <param name="bEditComplete">
        /// Muss der Editor sofort wieder geschlossen werden können, so ist dieser Parameter auf true
        /// zu setzen.
        /// </param>
        /// <returns>
        /// Das im Editor verwendete Control.
        /// Bei null wird nicht editiert.
        /// </returns>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete) // kernel call
        {
            // A zero-size TextBox only carries the current value in Tag; it is never meant to be
            // seen or typed into.
            TextBox editor = new TextBox();
            editor.Bounds = System.Drawing.Rectangle.Empty;
            editor.Tag = node.CellValues[nColumnIndex];

            // Marks the edit complete right away so AcceptEdit runs on the same click.
            bEditComplete = true;
            return editor;
        }

        /// <summary>
        /// Gibt an, ob ein Ein-Klick genügt um in den Editiermodus überzugehen.
        /// </summary>
        /// <param name="node">
        /// Der Knoten, der editiert werden soll.
        /// </param>
        /// <param name="nColumnIndex">
        /// Die Spalte, die edititert werden soll.
        /// </param>
        /// <returns>
        /// Das Verhalten.
        /// </returns>
        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex) // kernel call
        {
            return true;
        }
        #endregion
    }

}
