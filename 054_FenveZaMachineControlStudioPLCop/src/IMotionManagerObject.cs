using _3S.ElreVia.Core.Objects;
using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// Base interface for PLCopen Motion Manager objects
    /// </summary>
    public interface IMotionManagerObject : IObject
    {
        /// <summary>
        /// Exposed ditionary for editing values
        /// </summary>
        Dictionary<string, int> MotionManagerValues { get; }

        /// <summary>
        /// This fills MotionManagerValues with the keys and values of
        /// MotionManagerHelper.DefaultValues.
        /// </summary>
        void InitialiseDefaultValues();

        /// <summary>
        /// This fills MotionManagerValues from the given key/value set instead of from the
        /// defaults.
        /// </summary>
        void InitialiseDefinedValues(Dictionary<string, int> definedMMValues);

        /// <summary>
        /// Set the MotionManager value for a particular dictionary key
        /// </summary>
        /// <param name="key">Key in the motion manager generic dictionary</param>
        /// <param name="value">Value in that motion manager generic dictionary</param>
        /// <param name="createNew">Whether to force add the values if there is no such key already present 
        /// (usually cause a subscription event</param>
        void SetMotionManagerValue(string key, int value, bool createNew = false);

        /// <summary>
        /// Gets te value of a particular PLCopenProgram object in the motion manager parameters
        /// </summary>
        /// <param name="key">Key for which to get the value</param>
        /// <returns>The value for that key</returns>
        int? GetMotionManagerValue(string key);
    }
}
