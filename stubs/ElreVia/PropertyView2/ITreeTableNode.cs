// Stand-in for the host platform: a model row of the second property view.
namespace _3S.ElreVia.PropertyView2
{
    public interface ITreeTableNode : _3S.ElreVia.Controls.Controls.ITreeTableNode
    {
    }
}
