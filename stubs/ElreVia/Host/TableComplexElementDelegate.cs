// Stand-in for the host platform: the table element's delegate (the table element belongs to a plug-in that is not in
// the repository), reading the table element it is initialized with. A value at a path is the element's member there,
// else the node at the path in its description tree or in the value of its member "Columns" (a structure of the
// dynamic array "Column", one node "[n]" a column, and "iColumnCount"). A column is shown where its "Selected" is
// TRUE and shows its template where its "UseTemplate" is TRUE; the rows shown are "m_iVisibleRows" where it is set,
// else as many as the element's height holds below its column header ("RowHeight", "ShowColumnHeader"); the first
// row is "FirstRowIndex", the rows of the data column 0's "RowCount". The type guid is invented: none is in the repository.
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{BB2FC7E6-A548-4B78-B340-A5DFFE713C1A}")]
    public class TableComplexElementDelegate : ITableComplexElementDelegate5, ITableComplexElementDelegate3
    {
        private IVisualElem _visualElem;

        public void Initialize(IVisualElem visualElem)
        {
            _visualElem = visualElem;
        }

        /// <summary>The columns shown.</summary>
        public int GetColumnCount()
        {
            int nCount = 0;
            for (int n = GetNextSelectedColumnIndex(-1); n >= 0; n = GetNextSelectedColumnIndex(n))
                nCount++;
            return nCount;
        }

        public bool IsTemplateSelected(int nColumn) => true.Equals(GetValue(ColumnPath(nColumn, "UseTemplate")));

        public int GetVisibleRowCount()
        {
            int nRows = GetVisualElemMemberIntValue("m_iVisibleRows", 0);
            return nRows > 0 ? nRows : MaxVisibleRowCount;
        }

        public string VisibleRowCountExpression =>
            GetValue("m_iVisibleRows") is string stExpression && stExpression.Trim().Length > 0 ? stExpression.Trim() : GetVisibleRowCount().ToString();

        /// <summary>The rows the element's height holds below its column header (a part of a row counts).</summary>
        public int MaxVisibleRowCount
        {
            get
            {
                int nRowHeight = GetVisualElemMemberIntValue("RowHeight", 20);
                if (nRowHeight <= 0)
                    return 0;
                int nHeight = GetVisualElemMemberIntValue("m_StaticPosition.iHeight", 1) - 2;
                if (true.Equals(GetValue("ShowColumnHeader")))
                    nHeight -= nRowHeight;
                return Math.Max(0, (int)Math.Ceiling(nHeight * 1.0 / nRowHeight));
            }
        }

        public int GetNextSelectedColumnIndex(int nPreviousIndex)
        {
            int nColumns = ColumnCountAll();
            for (int n = Math.Max(0, nPreviousIndex + 1); n < nColumns; n++)
            {
                if (true.Equals(GetValue(ColumnPath(n, "Selected"))))
                    return n;
            }
            return -1;
        }

        public int GetVisualElemMemberIntValue(string stMemberPath, int nDefault)
        {
            object value = GetValue(stMemberPath);
            switch (value)
            {
                case byte _: case sbyte _: case short _: case ushort _: case int _: case uint _: case long _: case ulong _:
                    return Convert.ToInt32(value);
                case string stValue when int.TryParse(stValue.Trim(), out int nValue):
                    return nValue;
                default:
                    return nDefault;
            }
        }

        public string FirstRowIndexExpression => ValueText("FirstRowIndex", "0");

        public string TotalRowCountExpression => ValueText(ColumnPath(0, "RowCount"), "0");

        /// <summary>Each occurrence of the token as a word of its own (not inside a longer name) is replaced.</summary>
        public string ReplaceTokenInString(string stText, string stToken, string stReplacement) =>
            new TokenBasedReplacer().ReplaceTokenInString(stText, stToken, stReplacement ?? string.Empty);

        /// <summary>The stand-in is the host's current delegate, later than 3.4.4.0.</summary>
        public bool IsGEV3_4_4_0() => true;

        private static string ColumnPath(int nColumn, string stMember) => string.Format("Columns.Column.[{0}].{1}", nColumn, stMember);

        /// <summary>The columns the table has, shown or not: its "iColumnCount", else the nodes of its Column array.</summary>
        private int ColumnCountAll()
        {
            int nCount = GetVisualElemMemberIntValue("Columns.iColumnCount", -1);
            if (nCount >= 0)
                return nCount;
            return FindNode("Columns.Column")?.ChildCount ?? 0;
        }

        private string ValueText(string stPath, string stDefault)
        {
            string stValue = GetValue(stPath)?.ToString().Trim();
            return string.IsNullOrEmpty(stValue) ? stDefault : stValue;
        }

        private object GetValue(string stPath)
        {
            return _visualElem.GetVisualElemMember(stPath)?.Value ?? (FindNode(stPath) as IBasicTypeNode)?.Value;
        }

        private ITypeNode FindNode(string stPath)
        {
            foreach (ITypeNode top in _visualElem.DescriptionTree?.TypeNodes ?? new ITypeNode[0])
            {
                ITypeNode found = FindNodeAtPath(top, stPath);
                if (found != null)
                    return found;
            }
            return FindNodeAtPath(_visualElem.GetVisualElemMember(stPath.Split('.')[0])?.Value as ITypeNode, stPath);
        }

        private static ITypeNode FindNodeAtPath(ITypeNode node, string stPath)
        {
            while (node != null && node.CompletePath != stPath)
            {
                ITypeNode next = null;
                for (int i = 0; i < node.ChildCount && next == null; i++)
                {
                    ITypeNode child = node.GetChild(i);
                    if (stPath == child.CompletePath || stPath.StartsWith(child.CompletePath + ".", StringComparison.Ordinal))
                        next = child;
                }
                node = next;
            }
            return node;
        }
    }
}
