/*
 * Turns a decimal byte value into an ECU state name, read from the EcuStateStrings resources under
 * a key built from the value's hex form, and falls back to UNKNOWN.
 */
using System;
using System.Resources;
using System.Text;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    static class EcuStateConverter
    {
        public static string Convert(string stText)
        {
            try
            {
                var ecuState = byte.Parse(stText);

                var resourceManager = new ResourceManager(typeof(EcuStateStrings));
                // For example "26" parses to 0x1A and looks up STATE_1A.
                var stateId = "STATE_" + ecuState.ToString("X2");
                var resourceText = resourceManager.GetString(stateId);
                return resourceText ?? EcuStateStrings.UNKNOWN;
            }
            catch
            {
                return EcuStateStrings.UNKNOWN;
            }
        }
    }
}
