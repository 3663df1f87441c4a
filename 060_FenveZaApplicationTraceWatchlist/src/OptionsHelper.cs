/*
 * Reads and writes trace watch settings in the option storage. The display mode and each list's
 * saved expressions live under the system root, while appearance settings live under the user
 * root; every access fetches its subkey anew through CreateSubKey. Getters fall back to defaults
 * when a value is missing or stored with another type, and colors are kept as ARGB integers. Saved
 * expression lists are keyed by a persistent GUID and stored as the strings produced by
 * TraceWatchItemSaveState.
 */
namespace FenveZa.Application.TraceWatchlist
{
    using System;
    using System.Drawing;
    using System.Linq;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Options;
    using _3S.ElreVia.Core.LanguageModel;

    static class OptionsHelper
    {
        /// <summary>
        /// These are the value names inside the option keys; renaming one loses access to values
        /// already saved under the old name.
        /// </summary>
        private const string AutoScaleValue = "AutoScale";
        private const string DefaultTextColorValue = "DefaultTextColor";
        private const string DefaultTraceColorValue = "DefaultTraceColor";
        private const string DisplayModeValue = "DisplayMode";
        private const string ShowBinaryViewValue = "ShowBinaryView";
        private const string ShowGridValue = "ShowGrid";
        private const string UseSpecificTextColorValue = "UseSpecificTextColor";
        private const string UseSpecificTraceColorValue = "UseSpecificTraceColor";
        private const string WatchExpressionsValue = "TraceWatchExpressions";

        /// <summary>
        /// System-root subkey holding the display mode; this class only reads it.
        /// </summary>
        private static IOptionKey DisplayModeOptionKey
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.System).CreateSubKey(Guids.DisplayModeOptionKeyString);
            }
        }

        private static IOptionKey TraceWatchUserOptionKey
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(Guids.TraceWatchUserOptionKeyString);
            }
        }

        /// <summary>
        /// System-root subkey whose child keys, named by persistent GUID, hold each list's saved
        /// expressions.
        /// </summary>
        private static IOptionKey TraceWatchUserProjectOptionKey
        {
            get
            {
                return SystemInstances.OptionStorage.GetRootKey(OptionRoot.System).CreateSubKey(Guids.TraceWatchUserProjectOptionKeyString);
            }
        }
		
		/// <summary>
        /// AutoScale
        /// </summary>
        public static bool AutoScale
        {
            get
            {
                // Defaults to true when no bool value is stored.
                return !TraceWatchUserOptionKey.HasValue(OptionsHelper.AutoScaleValue, typeof(bool)) || ((bool) TraceWatchUserOptionKey[OptionsHelper.AutoScaleValue]);
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.AutoScaleValue] = value;
            }
        }

        /// <summary>
        /// DefaultTextColor
        /// </summary>
        public static Color DefaultTextColor
        {
            get
            {
                // Stored as an int from Color.ToArgb. When absent, the system control text color
                // is used.
                if (TraceWatchUserOptionKey.HasValue(OptionsHelper.DefaultTextColorValue, typeof(int)))
                {
                    return Color.FromArgb((int) TraceWatchUserOptionKey[OptionsHelper.DefaultTextColorValue]);
                }
                return SystemColors.ControlText;
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.DefaultTextColorValue] = value.ToArgb();
            }
        }

        /// <summary>
        /// DefaultTraceColor
        /// </summary>
        public static Color DefaultTraceColor
        {
            get
            {
                // Falls back to DodgerBlue when no int value is stored.
                if (TraceWatchUserOptionKey.HasValue(OptionsHelper.DefaultTraceColorValue, typeof(int)))
                {
                    return Color.FromArgb((int) TraceWatchUserOptionKey[OptionsHelper.DefaultTraceColorValue]);
                }
                return Color.DodgerBlue;
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.DefaultTraceColorValue] = value.ToArgb();
            }
        }

        /// <summary>
        /// DisplayMode
        /// </summary>
        public static DisplayMode DisplayMode
        {
            get
            {
                // Stored as an int and cast to the enum; defaults to Decimal.
                return DisplayModeOptionKey.HasValue(OptionsHelper.DisplayModeValue, typeof(int)) ? (DisplayMode)DisplayModeOptionKey[OptionsHelper.DisplayModeValue] : DisplayMode.Decimal;
            }
        }
        /// <summary>
        /// Load Expressions
        /// </summary>
        public static TraceWatchItemSaveState[] LoadTraceWatchlistExpressions(Guid persistentGuid)
        {
            // Returns null when no subkey exists for the GUID or the subkey has no string array.
            // Each stored string is parsed by the save-state constructor, which throws on
            // malformed entries.
            if (TraceWatchUserProjectOptionKey.HasSubKey(persistentGuid.ToString()))
            {
                var optionKey = TraceWatchUserProjectOptionKey.OpenSubKey(persistentGuid.ToString());
                if (optionKey.HasValue(WatchExpressionsValue, typeof(string[])))
                {
                    return ((string[]) optionKey[WatchExpressionsValue]).Select(s => new TraceWatchItemSaveState(s)).ToArray();
                }
            }
            return null;
        }

        /// <summary>
        /// Save Expressions
        /// </summary>
        public static void SaveTraceWatchlistExpressions(Guid persistentGuid, TraceWatchItemSaveState[] traceWatchExpressions)
        {
            if (traceWatchExpressions == null)
            {
                throw new ArgumentNullException("traceWatchExpressions");
            }
            // Creates the GUID subkey if needed and replaces any earlier list with each item's
            // comma-separated form, in order.
            TraceWatchUserProjectOptionKey.CreateSubKey(persistentGuid.ToString())[WatchExpressionsValue] = traceWatchExpressions.Select(s => s.ToString()).ToArray();
        }

        /// <summary>
        /// ShowBinaryView
        /// </summary>
        public static bool ShowBinaryView
        {
            get
            {
                // Defaults to true when no bool value is stored.
                return !TraceWatchUserOptionKey.HasValue(OptionsHelper.ShowBinaryViewValue, typeof(bool)) || ((bool) TraceWatchUserOptionKey[OptionsHelper.ShowBinaryViewValue]);
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.ShowBinaryViewValue] = value;
            }
        }

        /// <summary>
        /// ShowGrid
        /// </summary>
        public static bool ShowGrid
        {
            get
            {
                // Defaults to true when no bool value is stored.
                return !TraceWatchUserOptionKey.HasValue(OptionsHelper.ShowGridValue, typeof(bool)) || ((bool) TraceWatchUserOptionKey[OptionsHelper.ShowGridValue]);
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.ShowGridValue] = value;
            }
        }

        /// <summary>
        /// UseSpecificTextColor
        /// </summary>
        public static bool UseSpecificTextColor
        {
            get
            {
                // Defaults to false when unset, unlike the display toggles above, which default to
                // true.
                return TraceWatchUserOptionKey.HasValue(OptionsHelper.UseSpecificTextColorValue, typeof(bool)) && ((bool) TraceWatchUserOptionKey[OptionsHelper.UseSpecificTextColorValue]);
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.UseSpecificTextColorValue] = value;
            }
        }

        /// <summary>
        /// UseSpecificTraceColor
        /// </summary>
        public static bool UseSpecificTraceColor
        {
            get
            {
                // Defaults to false when no bool value is stored.
                return TraceWatchUserOptionKey.HasValue(OptionsHelper.UseSpecificTraceColorValue, typeof(bool)) && ((bool) TraceWatchUserOptionKey[OptionsHelper.UseSpecificTraceColorValue]);
            }
            set
            {
                TraceWatchUserOptionKey[OptionsHelper.UseSpecificTraceColorValue] = value;
            }
        }
    }
}
