/*
 * Plain data holder for a storage type, data type, display format and integer Quantity; nothing
 * validates them, and each starts at its type's default value.
 */
namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    public class MultipleParameter : IMultipleParameter
    {
        public StorageTypeOptions StorageType
        {
            get;
            set;
        }


        public DataTypeOptions DataType
        {
            get;
            set;
        }


        public int Quantity
        {
            get;
            set;
        }

        public FenveZa.Parameters.Values.ParameterDisplayFormat DisplayFormat
        {
            get; set;
        }
    }
}
