namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>How the alarms of an alarm class are acknowledged.</summary>
    public enum AcknowledgeMethod
    {
        None,
        SingleAck,
        CommonManual,
        Alternating,
        Repeated
    }

    /// <summary>The states of an alarm; display options are kept per state.</summary>
    public enum AlarmState
    {
        Reset,
        Active,
        Appeared,
        Disappeared,
        Confirmed,
        Fixed
    }

    /// <summary>The kinds of supervision of an alarm. The code generators name the five expression
    /// kinds in two ways (the evaluator by the start of their places, the alarm group by their
    /// observation block), the change kind too: each pair is one kind.</summary>
    public enum ObservationType
    {
        Boolean,
        Numeric,
        NumericArray,
        BitString,
        String,
        Change,
        Event,
        meEvent = Event,
        PLC_Exposion_Property,
        PLC_Exposion_Expression,
        PLC_Visu_Property,
        PLC_Visu_Expression,
        HMI_Alarmserver_Property,
        HMI_Alarmserver_Expression,
        ValueChange = Change,
        BoolExpression = Boolean,
        SintExpression = Numeric,
        IntExpression = NumericArray,
        DintExpression = BitString,
        RealExpression = String
    }

    /// <summary>The columns of the alarm table of an alarm group.</summary>
    public enum AlarmProperty
    {
        ID,
        AlarmID = ID,
        ObservationType,
        Observation,
        ObservationExpression,
        Details,
        Deactivation,
        MinPendingTime,
        AlarmClass,
        Enabled,
        LatchVariable1,
        LatchVariable2,
        LatchVariable3,
        LatchVariable4,
        LatchVariable5,
        LatchVariable6,
        LatchVariable7,
        LatchVariable8,
        LatchVariable9,
        LatchVariable10
    }

    /// <summary>The columns of the notification table of an alarm class.</summary>
    public enum AlarmNotificationActionProperty
    {
        Invalid = -1,
        ActionIdentifier,
        ExecutableService,
        Deactivation
    }

    /// <summary>The columns of the display options table of an alarm class.</summary>
    public enum DisplayOptionsProperty
    {
        Invalid = -1,
        BitmapId,
        Transparent
    }

    /// <summary>Font style of display options, as flags.</summary>
    [System.Flags]
    public enum FontStyleFlags
    {
        None = 0,
        Bold = 1,
        Italic = 2,
        Underline = 4,
        Strikeout = 8
    }

    /// <summary>
    /// The part of an object an editor position lies in; it is packed into three bits of the
    /// position (see EditorPositionCalculator), so the values stay below 8.
    /// </summary>
    public enum EmbeddedSubelement
    {
        NotEmbedded = 0,
        AlarmList = 1,
        Alarms = AlarmList,
        Alarm = AlarmList,
        AlarmNotification = 2,
        AlarmNotificationParameter = 3,
        DisplayOptions = 4,
        AlarmTableColumn = 5,
        AlarmConfiguration = 6,
        AdditionalComponent = 7
    }

    /// <summary>
    /// A position in an object of this plug-in: fixed places below 256, or row, subelement and
    /// column packed by the EditorPositionCalculator.
    /// </summary>
    public enum EditorPosition : long
    {
        None = 0,
        Priority = 1,
        AlarmGroupDeactivation = 2,
        StringConstantOrText = 3,
        Header = 4,
        BodyDefinition = 5,
        Line = 6,
        UserProgram = 7,
        SysProcess = 8,
        Line5 = 9
    }
}
