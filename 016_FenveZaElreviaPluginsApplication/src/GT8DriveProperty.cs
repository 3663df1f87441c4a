namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;

    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// drive specific setting.
    /// </summary>
    [TypeGuid("{33E6531E-C60F-4C50-9FFA-574DFF5C3F58}")]
    [StorageVersion("1.0.0.1")]
    public class GT8DriveProperty : GenericObject2, IObjectProperty
    {
        /// <summary>
        /// Gets the object type guid.
        /// </summary>
        /// <value>
        /// The type guid.
        /// </value>
        public static Guid TypeGuid
        {
            get
            {
                // Use reflection to pull guid value from attribute
                var pageIdentifierAttribute = (TypeGuidAttribute)typeof(GT8DriveProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false).GetValue(0);

                // GetValue(0) throws if the attribute is absent, so the null branch is reached
                // only if the array holds a null element.
                return pageIdentifierAttribute == null ? Guid.Empty : pageIdentifierAttribute.Guid;
            }
        }

        #region storages
        /// <summary>
        /// Gets or sets a value indicating whether [DUP protection enabled].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [DUP protection enabled]; otherwise, <c>false</c>.
        /// </value>
        [DefaultSerialization("DUPProtectionEnabled")]
        [StorageVersion("1.0.0.1")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool DupProtectionEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [source code transfer].
        /// </summary>
        ///  [ ! ] The storage has to be added as NEW microversion as the previous packaging contained a property object 
        ///        with the same typeguid. On upgrade the property object has to be omited, else it must already be there.
        /// <value>
        ///   <c>true</c> if [source code transfer]; otherwise, <c>false</c>.
        /// </value>
        [DefaultSerialization("SourceCodeTransfer")]
        [StorageVersion("1.0.5.91")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool SourceCodeTransfer { get; set; }
        #endregion storages
    }
}
