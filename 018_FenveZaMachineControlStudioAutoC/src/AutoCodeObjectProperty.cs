/*
 * Stores three Guids as a persistable property on an object: its own unique ID, the primary object
 * it belongs to, and the code generator it is linked to. Each Guid is serialized under its own
 * name and marked with DuplicationMethod.None.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.AutoCode {
    /// <summary>
    /// Property for Auto Code
    /// </summary>
    [TypeGuid("{35654617-F267-452E-AB7E-6B6C45D7F0A8}")]
    [StorageVersion("1.6.93.16")]
    public class AutoCodeObjectProperty : GenericObject2, IAutoCodeObjectProperty {
        /// <summary>
        /// Parameterless constructor that leaves all three IDs at their default values until they
        /// are assigned.
        /// </summary>
        public AutoCodeObjectProperty() {
        }

        /// <summary>
        /// The parameter order (uniqueId, primaryObjectId, codeGeneratorId) differs from the order
        /// the properties are declared in, so positional arguments must follow this signature.
        /// </summary>
        public AutoCodeObjectProperty(Guid uniqueId, Guid primaryObjectId, Guid codeGeneratorId) {
            UniqueId = uniqueId;
            CodeGeneratorId = codeGeneratorId;
            PrimaryObjectId = primaryObjectId;
        }

        /// <inheritdoc />
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.10.1.0")]
        [DefaultSerialization("CodeGeneratorId")]
        public Guid CodeGeneratorId { get; set; }

        /// <inheritdoc />
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.10.1.0")]
        [DefaultSerialization("PrimaryObjectId")]
        public Guid PrimaryObjectId { get; set; }

        /// <inheritdoc />
        [DefaultDuplication(DuplicationMethod.None)]
        [StorageVersion("1.6.93.18")]
        [DefaultSerialization("UniqueId")]
        public Guid UniqueId { get; set; }
    }
}
