/*
 * Stores the Immediate Window's user preferences (auto-correct, compact mode and five display
 * colors) as named values under one subkey of the user-settings option root. Each getter checks
 * that a value of the expected type exists and otherwise returns a fixed default, so a missing or
 * mistyped entry falls back rather than being cast. Colors are kept as ARGB integers and rebuilt
 * on read. Setters only write; listeners hear of changes only when NotifyUpdated is called
 * afterwards.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Options;
    using System;
    using System.Drawing;

    internal class OptionsHelper
    {
        /// <summary>
        /// Name of the subkey holding every value below; changing it means previously saved values
        /// are no longer read.
        /// </summary>
        private static readonly string ImmediateWindowOptionKeyString = @"{0EBDEF1B-A0EA-4432-AB5E-510DA1E5A92A}";

        private const string AutoCorrectValue = "AutoCorrect";
        private const string BackColorValue = "BackColor";
        private const string CompactModeValue = "CompactMode";
        private const string ErrorColorValue = "ErrorColor";
        private const string ForeColorValue = "ForeColor";
        private const string SuccessColorValue = "SuccessColor";
        private const string WarningColorValue = "WarningColor";

        public static event EventHandler Updated;

        /// <summary>
        /// Resolved again on every get or set, so nothing is cached and each access goes through
        /// the option storage.
        /// </summary>
        private static IOptionKey ImmediateWindowOptionKey
        {
            get { return SystemInstances.OptionStorage.GetRootKey(OptionRoot.UserSettings).CreateSubKey(ImmediateWindowOptionKeyString); }
        }

        public static bool AutoCorrect
        {
            // Defaults to true when the value is absent or not stored as a bool.
            get { return (ImmediateWindowOptionKey.HasValue(AutoCorrectValue, typeof(bool))) ? (bool)ImmediateWindowOptionKey[AutoCorrectValue] : true; }
            set { ImmediateWindowOptionKey[AutoCorrectValue] = value; }
        }

        public static Color BackColor
        {
            // Stored via Color.ToArgb; for example the default (240, 240, 240) is written as the
            // int 0xFFF0F0F0, and Color.FromArgb restores it with full alpha.
            get { return (ImmediateWindowOptionKey.HasValue(BackColorValue, typeof(int))) ? Color.FromArgb((int)ImmediateWindowOptionKey[BackColorValue]) : BackColorDefault; }
            set { ImmediateWindowOptionKey[BackColorValue] = value.ToArgb(); }
        }

        public static Color BackColorDefault
        {
            get { return Color.FromArgb(240, 240, 240); }
        }

        public static bool CompactMode
        {
            // Defaults to false, unlike AutoCorrect.
            get { return (ImmediateWindowOptionKey.HasValue(CompactModeValue, typeof(bool))) ? (bool)ImmediateWindowOptionKey[CompactModeValue] : false; }
            set { ImmediateWindowOptionKey[CompactModeValue] = value; }
        }

        public static Color ErrorColor
        {
            get { return (ImmediateWindowOptionKey.HasValue(ErrorColorValue, typeof(int))) ? Color.FromArgb((int)ImmediateWindowOptionKey[ErrorColorValue]) : ErrorColorDefault; }
            set { ImmediateWindowOptionKey[ErrorColorValue] = value.ToArgb(); }
        }

        public static Color ErrorColorDefault
        {
            get { return Color.Red; }
        }

        public static Color ForeColor
        {
            get { return (ImmediateWindowOptionKey.HasValue(ForeColorValue, typeof(int))) ? Color.FromArgb((int)ImmediateWindowOptionKey[ForeColorValue]) : ForeColorDefault; }
            set { ImmediateWindowOptionKey[ForeColorValue] = value.ToArgb(); }
        }

        public static Color ForeColorDefault
        {
            get { return Color.Black; }
        }

        /// <summary>
        /// Raises Updated with a null sender and null args; the handler is copied to a local first
        /// so an unsubscribe between the check and the call cannot leave it null.
        /// </summary>
        public static void NotifyUpdated()
        {
            var handler = Updated;

            if (handler != null)
                handler(null, null);
        }

        public static Color SuccessColor
        {
            get { return (ImmediateWindowOptionKey.HasValue(SuccessColorValue, typeof(int))) ? Color.FromArgb((int)ImmediateWindowOptionKey[SuccessColorValue]) : SuccessColorDefault; }
            set { ImmediateWindowOptionKey[SuccessColorValue] = value.ToArgb(); }
        }

        public static Color SuccessColorDefault
        {
            get { return Color.Green; }
        }

        public static Color WarningColor
        {
            get { return (ImmediateWindowOptionKey.HasValue(WarningColorValue, typeof(int))) ? Color.FromArgb((int)ImmediateWindowOptionKey[WarningColorValue]) : WarningColorDefault; }
            set { ImmediateWindowOptionKey[WarningColorValue] = value.ToArgb(); }
        }

        public static Color WarningColorDefault
        {
            get { return Color.DarkOrange; }
        }
    }
}
