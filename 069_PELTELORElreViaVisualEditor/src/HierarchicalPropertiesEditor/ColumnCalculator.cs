namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    using System;
    using _3S.ElreVia.VisualObject;

    /// <summary>
    /// Maps the editor's columns to the view's columns of the mode: a POU's interface has no variable
    /// column (its properties are its own variables).
    /// </summary>
    internal class ColumnCalculator
    {
        private readonly EditorColumns[] _columns;

        internal ColumnCalculator(HierarchicalPropertiesEditorMode mode)
        {
            _columns = mode == HierarchicalPropertiesEditorMode.POU
                ? new[] { EditorColumns.TreeColumn, EditorColumns.Value, EditorColumns.Type, EditorColumns.Name, EditorColumns.Description, EditorColumns.EditorType, EditorColumns.MappingType }
                : new[] { EditorColumns.TreeColumn, EditorColumns.Value, EditorColumns.Type, EditorColumns.Name, EditorColumns.Description, EditorColumns.EditorType, EditorColumns.Variable, EditorColumns.MappingType };
        }

        internal int ColumnCount => _columns.Length;

        /// <summary>The view's column of the editor's column; -1 when the mode does not show it.</summary>
        internal int GetColumnIndex(EditorColumns column) => Array.IndexOf(_columns, column);

        internal EditorColumns GetLogicalColumn(int nColumnIndex) => _columns[nColumnIndex];
    }
}
