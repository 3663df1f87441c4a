/*
 * Turns a bound slot number into a display name: 0 is the drive, 1 to 3 are option slots, 4 is
 * Ethernet and 255 is self. An optional second bound value, a Tuple<bool, int>, can rename one
 * option slot.
 */
using System;
using System.Windows.Data;

namespace FenveZa.OfflineCyclicData.Converters
{
    /// <summary>
    /// The conversion of the slot number to slot name is due to no meaning slot name 
    /// </summary>
    class SlotNumberToNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A first value that is not a boxed int, such as null while the binding loads, gives
            // "Unknown".
            if (values[0] is int)
            {
                int number = (int)values[0];

                // An independent MCi may sit in any of the option slots; when it does,
                // that slot is shown as the onboard MCi.

                bool independentMCi = false;
                int independentMCiSlot = 0;

                // The names stay unchanged in any of these cases: the second value is missing, it
                // is another type, or the tuple's flag is false.
                if (values.Length > 1)
                {
                    var tuple = values[1] as Tuple<bool, int>;
                    if (tuple != null)
                    {
                        if (tuple.Item1)
                        {
                            independentMCi = true;
                            independentMCiSlot = tuple.Item2;
                        }
                    }
                }

                var name = string.Empty;
                switch (number)
                {
                    case 0:
                        name = "Drive";
                        break;
                    case 1:
                        // For example, values {2, (true, 2)} yield "Onboard MCi", while {2, (true,
                        // 3)} yield "Slot 2".
                        if (independentMCi && number == independentMCiSlot)
                        {
                            name = "Onboard MCi";
                        }
                        else
                        {
                            name = "Slot 1";
                        }
                        break;
                    case 2:
                        if (independentMCi && number == independentMCiSlot)
                        {
                            name = "Onboard MCi";
                        }
                        else
                        {
                            name = "Slot 2";
                        }
                        break;
                    case 3:
                        if (independentMCi && number == independentMCiSlot)
                        {
                            name = "Onboard MCi";
                        }
                        else
                        {
                            name = "Slot 3";
                        }
                        break;
                    // Slots 0, 4 and 255 keep their names whatever the tuple holds. Any other
                    // number gives "Unknown".
                    case 4:
                        name = "Ethernet";
                        break;
                    case 255:
                        name = "Self";
                        break;
                    default:
                        name = "Unknown";
                        break;
                }               

                return name;
            }
            return "Unknown";
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion works in one direction only; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
