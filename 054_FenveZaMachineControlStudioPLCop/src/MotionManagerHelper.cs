using System.Collections.Generic;

namespace FenveZa.MachineControlStudio.PLCopenAxisMonitoring
{
    /// <summary>
    /// This holds the default motion manager jog, homing and positioning values as integers, keyed
    /// by the same names that are used in MotionManagerValues.
    /// </summary>
    public static class MotionManagerHelper
    {
        /// <summary>
        /// Motion Manager parameter keys and their default values
        /// </summary>
        public static Dictionary<string, int> DefaultValues = new Dictionary<string, int> {
            {"Jog_Speed" , 16667}, {"Jog_Accel" , 16667}, {"Jog_Decel" , 16667}, {"Jog_Jerk" , 0},
            {"Home_Pos" , 0}, {"Home_Velocity" , 16667}, {"Home_Direction" , 0}, {"Home_ReferenceSignal" , 0}, {"Home_ReferenceMode" , 0},
            {"Position_Target" , 0}, {"Position_Velocity" , 16667}, {"Position_Accel" , 16667}, {"Position_Decel" , 16667}, {"Position_Jerk" , 0}, {"Position_Direction" , 0},
        };

        /// <summary>
        /// Returns the default value for a particular motion manager key or 0, if it is not found
        /// </summary>
        /// <param name="mmParamKey">Motion Manager Parameter Key</param>
        /// <returns>The default value for that key, or 0 if it is not found</returns>
        public static int GetDefaultValue (string mmParamKey)
        {
            // Return a default of 0 if this key is not found - if this happens we shouldn't fail as it may be
            // a tolerable situation
            if (!DefaultValues.ContainsKey(mmParamKey)) return 0;
            // The key is known to exist at this point, so the indexer here cannot throw
            // KeyNotFoundException. A null key would still throw from ContainsKey, though.
            return DefaultValues[mmParamKey];
        }
    }
}
