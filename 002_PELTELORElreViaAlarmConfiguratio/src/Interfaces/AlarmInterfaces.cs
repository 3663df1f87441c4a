using System;
using System.Collections.Generic;
using System.Drawing;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>An alarm of an alarm group.</summary>
    public interface IAlarm
    {
        uint InternalID { get; set; }

        string ID { get; set; }

        IObservationType ObservationType { get; set; }

        /// <summary>The alarm class, resolved by guid, then by name; throws AlarmClassNotFoundException.</summary>
        IAlarmClassObject GetAlarmClass(int iProjectHandle);

        void SetAlarmClass(IAlarmClassObject value);

        string Deactivation { get; set; }

        string MinPendingTime { get; set; }

        string LatchVariable1 { get; set; }

        string LatchVariable2 { get; set; }

        string HigherPrioAlarm { get; set; }

        IMessage Replace(AlarmProperty prop, long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup);
    }

    /// <summary>An alarm with more than two latch variables and more than one message.</summary>
    public interface IAlarm2 : IAlarm
    {
        void AddLatchVariable();

        void RemoveLatchVariable(int iWhichLatchVariable);

        /// <summary>Latch variable 1, 2, …</summary>
        string GetLatchVariable(int iWhichLatchVariable);

        void SetLatchVariable(int iWhichLatchVariable, string stVariable);

        int CountLatchVariables { get; }

        AlarmProperty GetPropertyForLatchVariable(int iWhichLatchVariable);

        void AddMessage();

        void RemoveMessage(int iWhichMessage);

        /// <summary>Message 2, 3, … (message 1 is the alarm's text list row).</summary>
        string GetMessageID(int iWhichMessage);

        void SetMessageID(int iWhichMessage, string stID);

        int CountMessages { get; }
    }

    public interface IAlarm3 : IAlarm2
    {
    }

    /// <summary>An alarm class: how alarms are acknowledged, archived, notified and shown.</summary>
    public interface IAlarmClassObject : IObject, IObjectWithSearchableText
    {
        byte Priority { get; set; }

        AcknowledgeMethod AcknowledgeMethod { get; set; }

        bool AcknowledgeSeparately { get; set; }

        bool Archiving { get; set; }

        IAlarmNotificationAction[] NotificationActions { get; }

        void AddNotificationAction(IAlarmNotificationAction alarmNotificationAction);

        void RemoveNotificationAction(IAlarmNotificationAction alarmNotificationAction);

        void RemoveNotificationActionAt(int iIndex);

        void InsertNotificationActionAt(IAlarmNotificationAction alarmNotificationAction, int iIndex);

        IDisplayOptions GetDisplayOptions(AlarmState alarmState);

        void SetDisplayOptions(AlarmState alarmState, IDisplayOptions displayOptions);

        void RemoveDisplayOptions(AlarmState alarmState);
    }

    public interface IAlarmClassObject2 : IAlarmClassObject
    {
        uint InternalID { get; set; }
    }

    /// <summary>An alarm class kept as a template for new alarm classes.</summary>
    public interface IAlarmClassTemplateObject : IAlarmClassObject
    {
    }

    /// <summary>The alarm configuration of an application.</summary>
    public interface IAlarmConfigurationObject : IObject
    {
        /// <summary>The configuration as XML: classes, groups, referenced images and fonts.</summary>
        string GetAlarmConfigurationDescription();
    }

    public interface IAlarmConfigurationObject2 : IAlarmConfigurationObject
    {
        ICollection<IReferencedImagePool> GetImagePoolsReferencedByDisplayOptions();
    }

    /// <summary>An alarm group: alarms with their texts in a text list.</summary>
    public interface IAlarmGroupObject : IObject, IObjectWithSearchableText
    {
        uint InternalID { get; set; }

        string Deactivation { get; set; }

        /// <summary>The alarms, in the order of their internal IDs.</summary>
        IAlarm[] Alarms { get; }

        void AddAlarm(IAlarm alarm);

        void RemoveAlarm(IAlarm alarm);

        IAlarm GetAlarm(string stID);

        IAlarm GetAlarm(uint uiID);

        /// <summary>The text list, resolved by guid, then by name; throws TextListNotFoundException.</summary>
        ITextListObject TextList { get; set; }

        IAlarmStorageObject GetAlarmStorage(int iProjectHandle);

        void SetAlarmStorage(IAlarmStorageObject value);
    }

    public interface IAlarmGroupObject2 : IAlarmGroupObject
    {
        IEnumerable<IAlarm> AlarmsFast { get; }
    }

    public interface IAlarmGroupObject3 : IAlarmGroupObject2, ILanguageModelProvider3
    {
        long GetEnumValue(IAlarm alarm);
    }

    public interface IAlarmGroupObject4 : IAlarmGroupObject3
    {
        void SetTextList(ITextListObject textListObject);
    }

    /// <summary>A place where alarms are archived.</summary>
    public interface IAlarmStorageObject : IObject
    {
    }

    /// <summary>How alarms of a class are shown in one state.</summary>
    public interface IDisplayOptions
    {
        string FontName { get; set; }

        float FontSize { get; set; }

        FontStyleFlags Style { get; set; }

        Color FontColor { get; set; }

        INullableColor BackgroundColor { get; set; }

        string BitmapID { get; set; }

        bool Transparent { get; set; }

        INullableColor TransparentColor { get; set; }
    }

    public interface INullableColor
    {
        Color Color { get; set; }
    }

    /// <summary>A font the alarm display needs.</summary>
    public interface IAlarmFontDescription
    {
        string Name { get; }

        float Size { get; }

        int Style { get; }
    }

    /// <summary>The images of an image pool that the display options use.</summary>
    public interface IReferencedImagePool
    {
        string ImagePoolName { get; }

        void AddItemsIfNotExisting(IReferencedImagePool other);
    }

    /// <summary>How an alarm is supervised (its condition).</summary>
    public interface IObservationType
    {
        ObservationType Type { get; }

        /// <summary>The supervised expression or variable, as the table shows it.</summary>
        string Details { get; }

        SearchableTextBlock[] GetSearchableTextBlocks(EditorPosition tablePosition);

        string GetContentString(EditorPosition position);

        IMessage Replace(long nPosition, EditorPosition position, short nPositionOffset, int nLength, string stReplacement, IMetaObject moAlarmGroup);
    }

    /// <summary>An observation whose condition is an ST expression.</summary>
    public interface IExpressionObservation : IObservationType
    {
        string Expression { get; }

        /// <summary>The condition as ST; throws IncompleteConfigurationException.</summary>
        string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition editorPosition);
    }

    /// <summary>An expression observation that evaluates parts of its condition in lazy variables.</summary>
    public interface IExpressionObservation3 : IExpressionObservation
    {
        uint RequiredLazyVariables();

        string GetLanguageModelContribution(string stMessageGuidPragma, EditorPosition editorPosition, IList<string> lazyVariableNames);

        string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition editorPosition, IList<string> lazyVariableNames);
    }

    /// <summary>An observation that keeps the alarm active within a hysteresis.</summary>
    public interface IHysteresisSupportingObservation : IExpressionObservation
    {
        string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition editorPosition);
    }

    public interface IHysteresisSupportingObservation2 : IHysteresisSupportingObservation
    {
        uint RequiredLazyVariables();

        string GetHysteresisConsideringExpression(string stMessageGuidPragma, EditorPosition editorPosition, IList<string> lazyVariableNames);

        string GetLanguageModelAssignLazyVariables(string stMessageGuidPragma, EditorPosition editorPosition, IList<string> lazyVariableNames);
    }

    /// <summary>Packs row, subelement and column into an editor position and back.</summary>
    public interface IEditorPositionCalculator
    {
        EditorPosition CalculateEditorPosition(EmbeddedSubelement offset, int iRowIdentifier, byte byCol);

        bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifier, out byte byCol);
    }

    public interface IEditorPositionCalculator2 : IEditorPositionCalculator
    {
        bool DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement offset, out int iRowIdentifierMajor, out int iRowIdentifierMinor, out byte byCol);

        int CombineRows(int iIndexMajor, int iIndexMinor);
    }
}
