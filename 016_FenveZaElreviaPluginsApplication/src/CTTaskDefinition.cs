using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    // PRQA S 1211 L500
    /// <summary>
    /// Class representing a CtTaskDefintion element in the .tcs file for device
    ///  </summary>
    [TypeGuid("{FEB84C08-67BA-4354-9A63-677C39D96F26}")]
    [StorageVersion("1.0.0.1")]
    public class CTTaskDefinition : GenericObject2, ICTTaskDefinition
    {
        internal const string CurrentStorageVersion = "1.0.0.1";

        /// <summary>
        /// Just default construcor to initialize members not found in XML
        /// </summary>
        public CTTaskDefinition()
        {
            // Zero intervals with a 1 ms step are the defaults until XML values overwrite them.
            this.IntervalDefinition = new CTTaskIntervalDefinition()
            {
                Default = "t#0ms", 
                Maximum = "t#0ms",
                Minimum = "t#0ms", 
                Resolution = "t#1ms"
            };
            this.KindOfTask = KindOfTask.Cyclic;

            // Starts empty rather than null so callers can add items without a null check.
            this.PositionIntervalList = new List<string>();
        }

        /// <summary>
        /// KindOfTask property from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("KindOfTask")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public KindOfTask KindOfTask { get; set; }

        /// <summary>
        /// CTKindOfTask property
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("CTKindOfTask")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public CTKindOfTask CTKindOfTask { get; set; }

        /// <summary>
        /// IntervalDefinition property
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("IntervalDefinition")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public ICTTaskIntervalDefinition IntervalDefinition { get; set; }

        /// <summary>
        /// InternalName property value from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("InternalName")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string InternalName { get; set; }

        /// <summary>
        /// DefaultName property value from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("DefaultName")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string DefaultName { get; set; }

        /// <summary>
        /// Description property value from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("Description")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Description { get; set; }

        /// <summary>
        /// Maximum number of POUs in this type of task
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("MaxPous")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public int MaximumNumberOfPous { get; set; }

        /// <summary>
        /// Default priority for this task type
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("Priority")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string Priority { get; set; }

        /// <summary>
        /// MemoryAreaName property value from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("MemoryAreaName")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string MemoryAreaName { get; set; }

        /// <summary>
        /// DefaultMemoryAreaName property value from TaskDefinition
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("DefaultMemoryAreaName")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public string DefaultMemoryAreaName { get; set; }

        /// <summary>
        /// Overrde of ToString, to return the default name of this task object
        /// </summary>
        public override string ToString()
        {
            // Returns null when DefaultName was never set.
            return this.DefaultName;
        }

        /// <summary>
        /// The serialization key is spelled "PositionIntervaList"; changing it would stop existing
        /// stored data from loading into this property.
        /// </summary>
        [StorageVersion(CTTaskDefinition.CurrentStorageVersion)]
        [DefaultSerialization("PositionIntervaList")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        public List<string> PositionIntervalList { get; set; }
    }

    /// <summary>
    /// Class implements the ICtTask_IntervalDefinition
    /// </summary>
    [TypeGuid("{81D44B2D-4315-4A92-9F8F-295E5B8F1D73}")]
    [StorageVersion(CTTaskIntervalDefinition.CurrentStorageVersion)]
    public class CTTaskIntervalDefinition : GenericObject2, ICTTaskIntervalDefinition
    {
        internal const string CurrentStorageVersion = "1.0.0.1";

        /// <summary>
        /// Minimum interval value
        /// </summary>
        [DefaultSerialization("Minimum")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion(CTTaskIntervalDefinition.CurrentStorageVersion)]
        public string Minimum { get; set; }

        /// <summary>
        /// Maximum interval value
        /// </summary>
        [DefaultSerialization("Maximum")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion(CTTaskIntervalDefinition.CurrentStorageVersion)]
        public string Maximum { get; set; }

        /// <summary>
        /// Default interval value
        /// </summary>
        [DefaultSerialization("Default")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion(CTTaskIntervalDefinition.CurrentStorageVersion)]
        public string Default { get; set; }

        /// <summary>
        /// Resolution or step size of task interval
        /// </summary>
        [DefaultSerialization("Resolution")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [StorageVersion(CTTaskIntervalDefinition.CurrentStorageVersion)]
        public string Resolution { get; set; }
    }
}
