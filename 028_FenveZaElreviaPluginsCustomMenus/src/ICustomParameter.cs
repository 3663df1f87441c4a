/*
 * Describes one custom menu parameter: its number and name, data and storage types, limits,
 * default, units, display format and help text, with typed equality through IEquatable.
 */
using _3S.ElreVia.Core.Objects;
using FenveZa.Parameters.Values;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public interface ICustomParameter : IObject, System.IEquatable<ICustomParameter>
    {
        string Caption { get; set; }
        DataTypeOptions DataType { get; set; }
        string DataTypeViaString { get; set; }
        int DecimalPlaces { get; set; }
        long DefaultValue { get; set; }
        ParameterDisplayFormat DisplayFormat { get; set; }
        string Help { get; set; }
        bool IsPseudoReadOnly { get; }
        bool IsSigned { get; }
        /// <summary>
        /// A long holds the whole range of every DataTypeOptions type up to 32-bit unsigned.
        /// </summary>
        long MaxValue { get; set; }
        long MinValue { get; set; }
        string ParameterName { get; set; }
        int ParameterNumber { get; set; }
        StorageTypeOptions StorageType { get; set; }
        string StorageTypeViaString { get; set; }
        string Tooltip { get; set; }
        UnitOptions Unit { get; set; }
        string UnitsViaString { get; set; }
    }
}
