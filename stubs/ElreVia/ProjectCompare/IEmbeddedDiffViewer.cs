// Stand-in for the host platform: a diff viewer that project compare shows for one pair of objects.
using System.Windows.Forms;

namespace _3S.ElreVia.ProjectCompare
{
    public interface IEmbeddedDiffViewer
    {
        Control Control { get; }
    }
}
