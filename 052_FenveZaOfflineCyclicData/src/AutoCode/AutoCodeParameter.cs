using System;
using FenveZa.MachineControlStudio.AutoCode;

namespace FenveZa.OfflineCyclicData.AutoCode
{
    /// <summary>
    /// Holds parameter data used for code generation.
    /// </summary>
    public class AutoCodeParameter : IAutoCodeParameter
    {
        /// <summary>
        /// Gets or sets the access type. <see cref="ParameterAccessType"/>.
        /// </summary>
        /// <value>The access type.<seealso cref="ParameterAccessType"/></value>
        public ParameterAccessType AccessType
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [bit access].
        /// </summary>
        /// <value><c>true</c> if [bit access]; otherwise, <c>false</c>.</value>
        public Boolean BitAccess
        { get; set; }

        /// <summary>
        /// Gets or sets the comment.
        /// </summary>
        /// <value>The comment.</value>
        public String Comment
        { get; set; }

        /// <summary>
        /// Gets or sets the type of the data.  <see cref="IecDataType"/>
        /// </summary>
        /// <value>The type of the data.  <seealso cref="IecDataType"/></value>
        public IecDataType DataType
        { get; set; }

        /// <summary>
        /// Gets or sets the io type value.
        /// </summary>
        /// <value>The io type value.</value>
        public String IoTypeValue
        { get; set; }

        /// <summary>
        /// Gets or sets the menu.
        /// </summary>
        /// <value>The menu.</value>
        public Int32 Menu
        { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public String Name
        { get; set; }

        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        public Int32 Parameter
        { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="AutoCodeParameter"/> is read only.
        /// </summary>
        /// <value><c>true</c> if read only; otherwise, <c>false</c>.</value>
        public Boolean ReadOnly
        { get; set; }

        /// <summary>
        /// Gets or sets the slot.
        /// </summary>
        /// <value>The slot.</value>
        public Int32 Slot
        { get; set; }
    }
}
