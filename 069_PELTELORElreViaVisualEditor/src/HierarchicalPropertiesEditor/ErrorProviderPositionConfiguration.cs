namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System.Windows.Forms;

    /// <summary>
    /// Where the interface editor's error provider shows its icon beside a cell's edit control.
    /// </summary>
    internal class ErrorProviderPositionConfiguration
    {
        internal ErrorProviderPositionConfiguration(ErrorProvider errorProvider, ErrorIconAlignment alignment, int nPadding)
        {
            ErrorProvider = errorProvider;
            Alignment = alignment;
            Padding = nPadding;
        }

        internal ErrorProvider ErrorProvider { get; }

        internal ErrorIconAlignment Alignment { get; }

        internal int Padding { get; }

        /// <summary>The control's error icon is placed as configured.</summary>
        internal void SetControl(Control control)
        {
            if (ErrorProvider == null || control == null)
                return;
            ErrorProvider.SetIconAlignment(control, Alignment);
            ErrorProvider.SetIconPadding(control, Padding);
        }
    }
}
