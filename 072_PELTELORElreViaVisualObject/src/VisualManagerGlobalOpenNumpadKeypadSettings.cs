/*
 * Holds the settings for opening a numpad or keypad: which kind of pad to show, and an X/Y
 * position kept as strings. The three private fields carry serialization, storage-version,
 * default-value and duplication attributes, so their persistence and copying are set by those
 * attributes rather than by code here. The public properties read and write the fields directly,
 * with no checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
    public enum GlobalOpenNumpadKeypadType
    {
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "decimal")]
        none = 0, 
        Decimal = 1,
        Hex = 2,
        Binary = 3,
        String = 4,
        Token = 5,
        /// <summary>The pad opens at the position the settings give (PositionX, PositionY).</summary>
        PositionedAtPosition = 6
    }

    /// <summary>
    /// The type GUID and storage version tag this settings class for persistence, alongside its
    /// field attributes.
    /// </summary>
    [TypeGuid("{422ED780-41E9-4352-8132-B322B16154C1}")]
    [StorageVersion("3.5.11.0")]
    public class VisualManagerGlobalOpenNumpadKeypadSettings : GenericObject2
    {
        /// <summary>
        /// Leaves every field at its .NET default: none for the pad type and null for both
        /// positions.
        /// </summary>
        public VisualManagerGlobalOpenNumpadKeypadSettings()
        {
        }

        #region serialized fields
        /// <summary>
        /// Type of the Numpad/keypad
        /// </summary>
        [DefaultSerialization("GlobalOpenNumpadKeypadType")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue(GlobalOpenNumpadKeypadType.none)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private GlobalOpenNumpadKeypadType _GlobalOpenNumpadKeypadType;

        /// <summary>
        /// Position x for the numpad/keypad
        /// </summary>
        [DefaultSerialization("PositionX")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Delete)]
        private string _stPositionX;

        /// <summary>
        /// Position y for the numpad/keypad
        /// </summary>
        [DefaultSerialization("PositionY")]
        [StorageVersion("3.5.11.0")]
        [StorageDefaultValue(null)]
        [DefaultDuplication(DuplicationMethod.Delete)]
        private string _stPositionY;
        #endregion
        #region properties
        public GlobalOpenNumpadKeypadType GlobalOpenNumpadKeypadType { get => _GlobalOpenNumpadKeypadType; set => _GlobalOpenNumpadKeypadType = value; }
        /// <summary>
        /// PositionX and PositionY are free strings that nothing here parses or validates, and
        /// either may be null.
        /// </summary>
        public string PositionX { get => _stPositionX; set => _stPositionX = value; }
        public string PositionY { get => _stPositionY; set => _stPositionY = value; }
        #endregion
    }
}
