using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The guids of the plug-in and of the name spaces of its objects.</summary>
    internal static class Guids
    {
        internal const string ALARM_CONFIGURATION_OBJECT_PLUGIN_STRING = "{5E1F4A61-2E6B-4E63-9D8C-6E2B1B0C7A11}";

        internal static readonly Guid ALARM_CONFIGURATION_OBJECT_PLUGIN = new Guid(ALARM_CONFIGURATION_OBJECT_PLUGIN_STRING);

        internal static readonly Guid ALARM_CLASS_NAMESPACE = new Guid("{1C9B8E3E-5F0B-4F7C-9A55-1F0D3E2B7C21}");

        internal static readonly Guid ALARM_GROUP_NAMESPACE = new Guid("{A7D4C2F0-3B1E-4C88-8E2A-6F5B9D0E4C32}");
    }
}
