using System;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// The column layout of one of the plug-in's tables: a column index is the place of its
    /// property in the layout; a column outside the layout is Invalid (properties) or -1 (indices).
    /// </summary>
    internal abstract class TableColumns<TProperty> where TProperty : struct
    {
        protected TProperty[] _columns;

        protected TableColumns(params TProperty[] columns)
        {
            _columns = columns;
        }

        public int GetColumnIndex(TProperty property) => Array.IndexOf(_columns, property);

        public TProperty GetProperty(byte byCol) => byCol < _columns.Length ? _columns[byCol] : Invalid;

        protected abstract TProperty Invalid { get; }
    }

    /// <summary>The columns of the alarm table of an alarm group.</summary>
    internal sealed class AlarmTableColumns : TableColumns<AlarmProperty>
    {
        public AlarmTableColumns()
            : base(AlarmProperty.ID, AlarmProperty.ObservationType, AlarmProperty.Details, AlarmProperty.Deactivation, AlarmProperty.AlarmClass,
                   AlarmProperty.MinPendingTime, AlarmProperty.LatchVariable1, AlarmProperty.LatchVariable2, AlarmProperty.LatchVariable3,
                   AlarmProperty.LatchVariable4, AlarmProperty.LatchVariable5, AlarmProperty.LatchVariable6, AlarmProperty.LatchVariable7,
                   AlarmProperty.LatchVariable8, AlarmProperty.LatchVariable9, AlarmProperty.LatchVariable10)
        {
        }

        /// <summary>The observation's details column holds the observed expression.</summary>
        public new int GetColumnIndex(AlarmProperty property) =>
            base.GetColumnIndex(property == AlarmProperty.Observation || property == AlarmProperty.ObservationExpression ? AlarmProperty.Details : property);

        protected override AlarmProperty Invalid => (AlarmProperty)(-1);
    }

    /// <summary>
    /// The columns of the notification table of an alarm class: the action, one column per
    /// transition of the action's state graph, the executable and the deactivation.
    /// </summary>
    internal sealed class AlarmNotificationTableColumns : TableColumns<AlarmNotificationActionProperty>
    {
        public AlarmNotificationTableColumns() : base()
        {
            Initialize(0);
        }

        public void Initialize(int iCountTransitions)
        {
            _columns = new AlarmNotificationActionProperty[iCountTransitions + 3];
            _columns[0] = AlarmNotificationActionProperty.ActionIdentifier;
            for (int i = 1; i <= iCountTransitions; i++)
                _columns[i] = AlarmNotificationActionProperty.Invalid;
            _columns[iCountTransitions + 1] = AlarmNotificationActionProperty.ExecutableService;
            _columns[iCountTransitions + 2] = AlarmNotificationActionProperty.Deactivation;
        }

        protected override AlarmNotificationActionProperty Invalid => AlarmNotificationActionProperty.Invalid;
    }

    /// <summary>The columns of the display options table of an alarm class.</summary>
    internal sealed class DisplayOptionsTableColumns : TableColumns<DisplayOptionsProperty>
    {
        public DisplayOptionsTableColumns() : base(DisplayOptionsProperty.BitmapId, DisplayOptionsProperty.Transparent)
        {
        }

        protected override DisplayOptionsProperty Invalid => DisplayOptionsProperty.Invalid;
    }

    /// <summary>The columns of the additional parameter structure of a call action.</summary>
    internal enum AdditionalParameterStructureProperty
    {
        Invalid = -1,
        Lvalue,
        Rvalue
    }

    internal sealed class AdditionalParameterStructureTableColumns : TableColumns<AdditionalParameterStructureProperty>
    {
        public AdditionalParameterStructureTableColumns() : base(AdditionalParameterStructureProperty.Lvalue, AdditionalParameterStructureProperty.Rvalue)
        {
        }

        protected override AdditionalParameterStructureProperty Invalid => AdditionalParameterStructureProperty.Invalid;
    }
}
