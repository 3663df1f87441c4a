/*
 * Lists the cell choices of a mapping tree table: none, create a variable, or map to an existing
 * one.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    internal enum MappingTreeTableViewCellValue
    {
        None,
        CreateVariable,
        MapToExistingVariable
    }
}
