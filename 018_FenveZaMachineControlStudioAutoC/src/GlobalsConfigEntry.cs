using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// Global Config Entry.
    /// </summary>
    public struct GlobalsConfigEntry : IGlobalsConfigEntry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GlobalsConfigEntry"/> class.
        /// </summary>
        /// <param name="objectId">Identifier of the object.</param>
        /// <param name="suffix">The suffix.</param>
        /// <param name="type">The type.</param>
        /// <param name="hidden">if set to <c>true</c> [hidden].</param>
        /// <param name="value">The value.</param>
        /// <param name="nameAppend">The name append.</param>
        internal GlobalsConfigEntry(Guid objectId, string suffix, string type, bool hidden, string value, string nameAppend = null)
        {
            // The suffix is appended to the object's name to build the global variable name; the
            // rename handling depends on this.
            ObjectId = objectId;
            Suffix = suffix;
            Type = type;
            Hidden = hidden;
            Value = value;
            // nameAppend defaults to null when it is not given.
            NameAppend = nameAppend;
        }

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
        /// Gets the suffix.
        /// </summary>
        /// <value>
        /// The suffix.
        /// </value>
        public string Suffix { get; }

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

        /// <summary>
        /// Gets the name append.
        /// </summary>
        /// <value>
        /// The name append.
        /// </value>
        public string NameAppend { get; }
    }
}
