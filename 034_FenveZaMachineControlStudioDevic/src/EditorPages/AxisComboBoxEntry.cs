/*
 * Wraps an AxisSettings for display: ToString returns Name, which is "None" when the settings are
 * null, or a caller-given name marked invalid because no settings exist.
 */
using FenveZa.MachineControlStudio.DeviceSupport.PLCopen.Axis;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.EditorPages
{
    public class AxisComboBoxEntry
    {
        public AxisComboBoxEntry() : this((AxisSettings)null)
        {
        }

        public AxisComboBoxEntry(AxisSettings axisSettings)
        {
            Settings = axisSettings;
            Name = Settings == null ? "None" : Settings.Name;
            IsInvalidEntry = false;
        }

        /// <summary>
        /// Entry for a name with no matching settings: Settings stays null and IsInvalidEntry is
        /// true, unlike the null-settings "None" entry.
        /// </summary>
        public AxisComboBoxEntry(string name)
        {
            Settings = null;
            Name = name;
            IsInvalidEntry = true;
        }

        public bool IsInvalidEntry { get; }

        public string Name { get; }

        public AxisSettings Settings { get; }

        public override string ToString()
        {
            return Name;
        }
    }
}
