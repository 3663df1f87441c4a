using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm class kept as a template: new alarm classes can start as its copy.</summary>
    [TypeGuid("{3D6F0A2B-9C41-4E7B-B5D8-2A1C7E9F0B63}")]
    [StorageVersion("3.4.3.0")]
    internal sealed class AlarmClassTemplateObject : AbstractAlarmClassObject, IAlarmClassTemplateObject
    {
        public override Guid Namespace => Guids.ALARM_CLASS_NAMESPACE;

        public string DisplayName => _metaObject?.Name ?? string.Empty;

        /// <summary>A new alarm class with this template's settings; its internal ID is left to be assigned.</summary>
        internal AlarmClassObject CreateAlarmClass()
        {
            var alarmClass = new AlarmClassObject();
            Copy(this, alarmClass);
            return alarmClass;
        }
    }
}
