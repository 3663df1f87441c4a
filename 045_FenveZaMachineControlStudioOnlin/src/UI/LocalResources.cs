/*
 * Exposes resource keys for the small state and application images so XAML and code can refer to
 * them by field.
 */
using System.Windows;

namespace FenveZa.MachineControlStudio.OnlineRuleService.UI
{
    public static class LocalResources
    {
        /// <summary>
        /// Each key pairs this type with the field's own name, giving every image a distinct key.
        /// </summary>
        private static ComponentResourceKey Key(string name) => new ComponentResourceKey(typeof(LocalResources), name);

        public static readonly ComponentResourceKey InformationSmallImageKey = Key(nameof(InformationSmallImageKey));
        public static readonly ComponentResourceKey WarningSmallImageKey = Key(nameof(WarningSmallImageKey));
        public static readonly ComponentResourceKey ErrorSmallImageKey = Key(nameof(ErrorSmallImageKey));
        public static readonly ComponentResourceKey ApplicationSmallImageKey = Key(nameof(ApplicationSmallImageKey));
    }
}
