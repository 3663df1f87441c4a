// Stand-in for the host platform: shows a generic cell value (GenericCellTreeTableViewCellData) as its text.
namespace _3S.ElreVia.Controls.Controls
{
    public class GenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        public GenericCellTreeTableViewRenderer()
            : base(false)
        {
        }

        public static ITreeTableViewRenderer Generic { get; } = new GenericCellTreeTableViewRenderer();
    }
}
