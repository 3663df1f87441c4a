/*
 * Maps sensor type display names to the byte codes used for thermocouple and RTD or resistance
 * input modules. GetThermoSensorTypes picks the table by module type and gives an empty one for
 * any other type.
 */
using System.Collections.Generic;

namespace FenveZa.BririNia.Modules.Editors.Util
{
    using WPF;

    public static class ThermoModuleSensorTypeHelper
    {
        /// <summary>
        /// Codes 0 to 11 are the lettered thermocouple types; the raw voltage inputs start at 128.
        /// </summary>
        private static Dictionary<string, byte> ThermocoupleSensors = new Dictionary<string, byte>
        {
            { "Type K",  0 },
            { "Type J",  1 },
            { "Type T",  2 },
            { "Type B",  3 },
            { "Type R",  4 },
            { "Type S",  5 },
            { "Type E",  6 },
            { "Type N",  7 },
            { "Type L",  8 },
            { "Type U",  9 },
            { "Type C", 10 },
            { "Type D", 11 },
            { "10uV Input", 128 },
            { "1uV Input", 129 },
            { "2uV Input", 130 },
        };

        /// <summary>
        /// Codes are grouped in blocks: PT types from 0, JPT from 16, NI from 32, NI120 at 48,
        /// NI1000LG at 83, and the resistance ranges from 128.
        /// </summary>
        private static Dictionary<string, byte> RTDSensors = new Dictionary<string, byte>
        {
            { "PT100", 0 },
            { "PT200", 1 },
            { "PT500", 2 },
            { "PT1000", 3 },
            { "PT50", 4 },
            { "JPT100", 16 },
            { "JPT200", 17 },
            { "JPT500", 18 },
            { "JPT1000", 19 },
            { "JPT50", 20 },
            { "NI100", 32 },
            { "NI200", 33 },
            { "NI500", 34 },
            { "NI1000", 35 },
            { "NI120", 48 },
            { "NI1000LG", 83 },
            { "Resistance Input 1~2000Ω", 128 },
            { "Resistance Input 1~327Ω", 129 },
            { "Resistance Input 1~620Ω", 130 },
            { "Resistance Input 1~1200Ω", 131 },
        };

        /// <summary>
        /// The two known types get the shared static dictionaries themselves, so any change a
        /// caller makes to one is seen by every later caller. Any other type gets a new empty
        /// dictionary on each call.
        /// </summary>
        public static Dictionary<string, byte> GetThermoSensorTypes(ThermoModuleType thermoModuleType)
        {
            switch (thermoModuleType)
            {
                case ThermoModuleType.ThermoCoupleModule:
                    return ThermocoupleSensors;
                case ThermoModuleType.RTD:
                    return RTDSensors;
                default:
                    return new Dictionary<string, byte>();
            }
        }
    }
}
