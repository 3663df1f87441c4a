/*
 * Two cell renderers single out parameter-group rows by asking the view for each row's model node.
 * Group labels are drawn bold, and the check-state cell is drawn only for group rows, leaving the
 * same cell in signal rows blank.
 */
using System;
using System.Drawing;
using _3S.ElreVia.Controls.Controls;


namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    //Bold font for PG nodes
    internal class ConfigPGLabelViewRenderer : LabelTreeTableViewRenderer
    {
        public ConfigPGLabelViewRenderer(Boolean bPathEllipses) : base(bPathEllipses)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, Int32 nColumnIndex)
        {
            if (node.View.GetModelNode(node) is ConfigPGNode)
                return FontStyle.Bold;

            return base.GetFontStyle(node, nColumnIndex);
        }

        /// <summary>
        /// Shared instance with path ellipses turned off.
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get; } = new ConfigPGLabelViewRenderer(false);
    }

    public class PGOnlyCheckboxTreeTableViewRenderer : SeveralCheckedStatesTreeTableViewRenderer
    {
        public static PGOnlyCheckboxTreeTableViewRenderer Singleton = new PGOnlyCheckboxTreeTableViewRenderer();
        public override void DrawCell(TreeTableViewNode node, int nColumnIndex, Graphics g)
        {
            // Signal rows skip the base drawing entirely.
            if (node.View.GetModelNode(node) is ConfigPGNode)
                base.DrawCell(node, nColumnIndex, g);
        }
    }
}
