using System.Collections.Generic;

namespace FenveZa.MotionManager.Common
{
    /// <summary>
    /// Contains different helper functions and mappings.
    /// </summary>
    public static class MMHelper
    {
        /// <summary>
        /// Checks if the parameter is a selection parameter i.e. maxvalue = -1.
        /// </summary>
        /// <param name="paramName">The name of the parameter.</param>
        /// <returns>Boolean value indicating whether the given parameter is a Selection parameter or not.</returns>
        public static bool IsSelectionParameter(string paramName)
        {
            // Null or blank names are not selection parameters, so their max value stays settable.
            if (string.IsNullOrWhiteSpace(paramName))
            {
                return false;
            }

            // Any name containing "Reference" or "Direction" counts, e.g. "Home_ReferenceMode" and
            // "Position_Direction".
            return
                paramName.Contains("Reference") ||
                paramName.Contains("Direction");
        }

        /// <summary>
        /// Numbers repeat across the Jog, Home and Position groups, so a number alone does not
        /// identify a parameter; only the name key is unique.
        /// </summary>
        public static Dictionary<string, int> MotionManagerParameters = new Dictionary<string, int>
        {
            { "Jog_Speed", 40 },
            { "Jog_Accel", 41 },
            { "Jog_Decel", 42 },
            { "Jog_Jerk", 43 },
            { "Home_Pos", 40 },
            { "Home_Velocity", 41 },
            { "Home_Direction", 42 },
            { "Home_ReferenceSignal", 43 },
            { "Home_ReferenceMode", 44 },
            { "Position_Target", 40 },
            { "Position_Velocity", 41 },
            { "Position_Accel", 42 },
            { "Position_Decel", 43 },
            { "Position_Jerk", 44 },
            { "Position_Direction", 45 }
        };
    }
}
