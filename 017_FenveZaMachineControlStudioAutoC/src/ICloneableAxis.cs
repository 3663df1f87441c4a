using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// An interface for Cloneable axes. Useful for copying an axis in a CiA402Framework.
    /// </summary>
    public interface ICloneableAxis
    {
        /// <summary>
        /// The Motion controller used in the axis.
        /// </summary>
        int Type { get; }

        /// <summary>
        /// Name and ID identify the axis being copied; Type selects its motion controller.
        /// </summary>
        string Name { get; }

        Guid ID { get; }
    }
}
