// Stand-in for the host platform: reads the columns of a table element.
namespace _3S.ElreVia.VisualElem
{
    public interface ITableComplexElementDelegate5
    {
        void Initialize(IVisualElem visualElem);

        int GetColumnCount();

        /// <summary>Whether the column shows its cells through a template.</summary>
        bool IsTemplateSelected(int nColumn);

        /// <summary>The rows the table shows at once.</summary>
        int GetVisibleRowCount();

        /// <summary>The visible row count as the IEC expression the element gives it (a constant or a variable).</summary>
        string VisibleRowCountExpression { get; }

        /// <summary>The most rows the table may show at once.</summary>
        int MaxVisibleRowCount { get; }

        /// <summary>The index of the next column shown after the one given (-1: the first).</summary>
        int GetNextSelectedColumnIndex(int nPreviousIndex);

        /// <summary>The integer value of the element's member at the path, else the default.</summary>
        int GetVisualElemMemberIntValue(string stMemberPath, int nDefault);

        /// <summary>The first row index as an IEC expression.</summary>
        string FirstRowIndexExpression { get; }

        /// <summary>The row count of the data as an IEC expression.</summary>
        string TotalRowCountExpression { get; }

        /// <summary>The text with each occurrence of the token replaced.</summary>
        string ReplaceTokenInString(string stText, string stToken, string stReplacement);
    }
}
