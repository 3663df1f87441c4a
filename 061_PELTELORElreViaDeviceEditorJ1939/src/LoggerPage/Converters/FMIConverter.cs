/*
 * Turns FMI text from the logger into a localized description looked up in the FmiStrings
 * resources.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters
{
    internal static class FmiConverter
    {
        public static string Convert(string stText)
        {
            try
            {
                Byte btFmi = Byte.Parse(stText);
                System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(PELTELOR.ElreVia.DeviceEditorJ1939.LoggerPage.Converters.FmiStrings));
                // Decimal input becomes a two-digit uppercase hex key, e.g. "12" gives "FMI_0C".
                String sKey = "FMI_" + btFmi.ToString("X2");
                string sText = rm.GetString(sKey);
                if (sText == null)
                    return FmiStrings.UnkownFMI;
                return sText;
            }
            catch
            {
                // Non-numeric or out-of-range text such as "256" fails Byte.Parse and ends here.
                return FmiStrings.UnkownFMI;
            }
        }
    }
}
