// Stand-in for the host platform: reads the columns of a table element.
namespace _3S.ElreVia.VisualElem
{
    public interface ITableComplexElementDelegate5
    {
        void Initialize(IVisualElem visualElem);

        int GetColumnCount();

        /// <summary>Whether the column shows its cells through a template.</summary>
        bool IsTemplateSelected(int nColumn);
    }
}
