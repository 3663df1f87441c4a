/*
 * Marks a point in the command stream without drawing anything. The stream constructor reads no
 * bytes, and both Execute and ExecuteInvalidate have empty bodies. The class implements
 * IVisualInvalidateCommand, so a renderer can call it through the invalidation path.
 */
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
    /// <summary>
    /// Summary description for CloseTooltipCommand.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    [TypeGuid("{0A2BCCA8-1916-43DB-9326-C789E69A2CC6}")]
    public class CloseTooltipCommand : CommandBase, IVisualInvalidateCommand
    {

        public CloseTooltipCommand()
            : base()
        {
        }

        /// <summary>
        /// Consumes nothing from the ReadHelper, so the read position is unchanged for the next
        /// command.
        /// </summary>
        public CloseTooltipCommand(ReadHelper rh)
            : base()
        {
        }

        public override string ToString()
        {

            return "CloseTooltipCommand";

        }

        public override void Execute(Graphics g, IVisualEditorRenderer rend)
        {
        }

		public void ExecuteInvalidate(IVisualEditorRenderer rend)
        {

        }
    }
}
