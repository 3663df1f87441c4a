// Stand-in for the host platform: a text list: rows of an ID and its texts. Changing a cell is told
// through the text list change notifier.
using System;
using System.Collections.Generic;
using System.IO;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TextList;

namespace _3S.ElreVia.Host
{
    [TypeGuid("{5B4A3928-1706-4F5E-8D7C-6B5A49382716}")]
    public class TextListObject : PlainObject, ITextListObject4
    {
        /// <summary>Text lists have their own name space: their names may equal other objects' names.</summary>
        public static readonly Guid TextListNamespace = new Guid("{97B6F4A2-2C1D-4E8F-A3B5-C7D9E1F2A4B6}");

        public List<string[]> Rows { get; private set; } = new List<string[]>();

        public override Guid Namespace => TextListNamespace;

        public override object Clone()
        {
            var clone = (TextListObject)base.Clone();
            clone.Rows = Rows.ConvertAll(r => (string[])r.Clone());
            clone.MetaObject = null;
            return clone;
        }

        /// <summary>Sets a cell; the row is made when its ID (column 0) is new.</summary>
        public void SetCell(int nRow, int nColumn, string stValue)
        {
            while (Rows.Count <= nRow)
                Rows.Add(new string[] { string.Empty, string.Empty });
            string[] row = Rows[nRow];
            if (row.Length <= nColumn)
                Array.Resize(ref row, nColumn + 1);
            string old = row[nColumn];
            row[nColumn] = stValue;
            Rows[nRow] = row;
            if (MetaObject != null)
                TextListObjectChangeNotifier.Instance?.Raise(new TextListRowChangedEventArgs(MetaObject.ProjectHandle, MetaObject.ObjectGuid, nColumn, old, stValue));
        }

        public void Dump(StreamWriter writer) => Dump(writer, '\t');

        public int Count => Rows.Count;

        /// <summary>The row's ID (column 0) and default text (column 1); setting one changes the row (told to no one).</summary>
        public ITextListRow GetTextListRowAt(int nIndex) => new Row(Rows, nIndex);

        private sealed class Row : ITextListRow
        {
            private readonly List<string[]> _rows;

            private readonly int _index;

            public Row(List<string[]> rows, int nIndex)
            {
                _rows = rows;
                _index = nIndex;
            }

            public string ID
            {
                get => _rows[_index][0];
                set => _rows[_index][0] = value;
            }

            public string Default
            {
                get => _rows[_index].Length > 1 ? _rows[_index][1] : string.Empty;
                set
                {
                    string[] cells = _rows[_index];
                    if (cells.Length < 2)
                        Array.Resize(ref cells, 2);
                    cells[1] = value;
                    _rows[_index] = cells;
                }
            }
        }

        public void Dump(StreamWriter writer, char separator)
        {
            foreach (string[] row in Rows)
                writer.WriteLine(string.Join(separator.ToString(), row));
        }
    }
}
