namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    /// <summary>
    /// The interface editor's columns by meaning (the property, its value, its variable type, text id,
    /// description id, editor type, variable and mapping type). The column widths are kept under the
    /// other names, which stand for the same columns.
    /// </summary>
    internal enum EditorColumns
    {
        TreeColumn = 0,
        Value = 1,
        Type = 2,
        Name = 3,
        Description = 4,
        EditorType = 5,
        Variable = 6,
        MappingType = 7,

        PropertyName = TreeColumn,
        Default = Value,
        Current = Description,
        InitString = EditorType,
        Interface = Variable,
        DeviceUIID = MappingType,
        Persistent = MappingType
    }
}
