using FenveZa.MachineControlStudio.AutoCode;

namespace FenveZa.Elrevia.Plugins.CustomMenus.AutoCode
{
    /// <summary>
    /// Contains all the information necessary to an add a GVL entry for the reading of a parameter. This is used as part of generating the .pwe file.
    /// </summary>
    public class AutoCodeParameter : IAutoCodeParameter
    {
        /// <inheritdoc/>
        public ParameterAccessType AccessType
        {
            get; set;
        }

        /// <inheritdoc/>
        public bool BitAccess
        {
            get; set;
        }

        /// <inheritdoc/>
        public string Comment
        {
            get; set;
        }

        /// <inheritdoc/>
        public IecDataType DataType
        {
            get; set;
        }

        /// <inheritdoc/>
        public string IoTypeValue
        {
            // Never set by the generator shown here, so it keeps its default of null.
            get; set;
        }

        /// <inheritdoc/>
        public int Menu
        {
            get; set;
        }

        /// <inheritdoc/>
        public string Name
        {
            get; set;
        }

        /// <inheritdoc/>
        public int Parameter
        {
            get; set;
        }

        /// <inheritdoc/>
        public bool ReadOnly
        {
            get; set;
        }

        /// <inheritdoc/>
        public int Slot
        {
            get; set;
        }
    }
}
