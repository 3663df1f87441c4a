using System;
using System.ComponentModel;
using System.Linq;

namespace FenveZa.OfflineCyclicData.Converters
{
    /// <summary>
    /// The text shown for an enum value: its [Description], else its name.
    /// </summary>
    public class EnumDescriptionConverter
    {
        public static string GetEnumDescription(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description?.Description ?? value.ToString();
        }
    }
}
