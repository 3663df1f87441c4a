using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// GLobals Config mapping entry.
    /// </summary>
    /// <seealso cref="FenveZa.MachineControlStudio.AutoCode.IGlobalsConfigMappingEntry" />
    public struct GlobalsConfigMappingEntry : IGlobalsConfigMappingEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalsConfigMappingEntry" /> class.
        /// </summary>
        /// <param name="objectId">Identifier of the object.</param>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        /// <param name="hidden">if set to <c>true</c> [hidden].</param>
        /// <param name="value">The value.</param>
        /// <param name="comment">The comment.</param>
        internal GlobalsConfigMappingEntry(Guid objectId, string name, string type, bool hidden, string value, string comment)
        {
            // Stores the arguments as given; none are checked for null.
            ObjectId = objectId;
            Name = name;
            Type = type;
            Hidden = hidden;
            Value = value;
            Comment = comment;
        }

        /// <summary>
        /// Gets the comment.
        /// </summary>
        /// <value>
        /// The comment.
        /// </value>
        public string Comment { get; }

        /// <summary>
        /// Gets the hidden.
        /// </summary>
        /// <value>
        /// The hidden.
        /// </value>
        public bool Hidden { get; }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Guid ObjectId { get; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        public string Type { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; }
    }
}
