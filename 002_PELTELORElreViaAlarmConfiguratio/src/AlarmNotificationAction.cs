/*
 * Holds the stored configuration of a notification action: what it runs, an optional deactivation
 * expression and the alarm transitions that trigger it. The field attributes control storage and
 * duplication. The transition list and the deactivation text are copied, while the executable and
 * the state graph are duplicated deeply, so a copied action shares no objects with the original.
 * Replace serves search and replace by editing one text at an offset: either the deactivation here
 * or a text inside the executable.
 */
using System;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>The alarm state transitions a notification action reacts to.</summary>
    public enum AlarmTransition
    {
        NormalToActive,
        ActiveToNormal,
        ActiveToWaitConfirm,
        WaitConfirmToNormal,
        ActiveToWaitAck,
        WaitAckToNormal
    }

    /// <summary>The transitions of a notification action.</summary>
    [TypeGuid("{0E7A4B2C-6D19-4F3A-9B8C-5D2E1F0A3B74}")]
    [StorageVersion("3.4.3.0")]
    public sealed class AlarmStateGraph : GenericObject2
    {
        [DefaultSerialization("Transitions")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private AlarmTransition[] _transitions = new AlarmTransition[0];

        public AlarmTransition[] Transitions
        {
            get { return _transitions; }
            // A null assignment becomes an empty array, so readers can take Length without a null
            // check.
            set { _transitions = value ?? new AlarmTransition[0]; }
        }
    }

    /// <summary>A notification action of an alarm class.</summary>
    [TypeGuid("{5A1C9E3D-2B7F-4C60-8D4E-7F3B2A1C0D85}")]
    [StorageVersion("3.4.3.0")]
    public sealed class AlarmNotificationAction : GenericObject2, IAlarmNotificationAction
    {
        [DefaultSerialization("Executable")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private IAlarmNotifiable _executable;

        [DefaultSerialization("Deactivation")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private string _stDeactivation;

        [DefaultSerialization("StateGraph")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private AlarmStateGraph _stateGraph = new AlarmStateGraph();

        public IAlarmNotifiable Executable
        {
            get { return _executable; }
            set { _executable = value; }
        }

        public string Deactivation
        {
            get { return _stDeactivation; }
            set { _stDeactivation = value; }
        }

        public AlarmStateGraph StateGraph => _stateGraph;

        public IMessage Replace(AlarmNotificationActionProperty property, EditorPosition position, short nPositionOffset, int nLength, string stReplacement)
        {
            switch (property)
            {
                case AlarmNotificationActionProperty.Deactivation:
                    // Edits the field in place through ref and produces no message.
                    AlarmCommon.Replace(ref _stDeactivation, nPositionOffset, nLength, stReplacement);
                    return null;
                case AlarmNotificationActionProperty.ExecutableService:
                    // Without an executable nothing changes and null is returned.
                    return _executable?.Replace(position, nPositionOffset, nLength, stReplacement);
                default:
                    // Other properties have nothing to replace here.
                    return null;
            }
        }
    }
}
