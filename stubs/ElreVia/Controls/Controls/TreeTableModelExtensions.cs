// Stand-in for the host platform: the model's column editor under the name the parts call it by (GetColumnEditor), for
// every tree-table model (the stand-in's models name it GetEditor).
namespace _3S.ElreVia.Controls.Controls
{
    public static class TreeTableModelExtensions
    {
        public static ITreeTableViewEditor GetColumnEditor(this ITreeTableModel model, int nColumnIndex) => model.GetEditor(nColumnIndex);
    }
}
