namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// Describes several copies of one parameter that share storage type, data type and display
    /// format.
    /// </summary>
    public interface IMultipleParameter
    {
        /// <summary>
        /// The ParameterStorage type associated with the parameter
        /// </summary>
        StorageTypeOptions StorageType { get; set; }
        /// <summary>
        /// The data type of the parameter.
        /// </summary>
        DataTypeOptions DataType { get; set; }
        /// <summary>
        /// How many copies are there.
        /// </summary>
        int Quantity { get; set; }

        FenveZa.Parameters.Values.ParameterDisplayFormat DisplayFormat { get; set; }
    }
}
