/*
 * Describes a form as JSON-serialisable shapes. DynamicFormBinding holds the title, fields,
 * actions, progress and validator lists. DynamicFormReplyBinding returns an action name with field
 * values keyed by string. Both the form and each field can hold validators. DynamicFormField also
 * keeps JSON properties that match none of its declared members.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    using System.Collections;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Fields is a concrete List while Actions and Validators are interfaces. Data is typed object,
    /// so Json.NET writes whatever runtime value it holds.
    /// </summary>
    public class DynamicFormBinding
    {
        public string Title { get; set; }
        public string CryptID { get; set; }
        public string State { get; set; }
        public List<DynamicFormField> Fields { get; set; }
        public IList<DynamicFormAction> Actions { get; set; }
        public DynamicFormProgress Progress { get; set; }
        public IList<DynamicFormValidator> Validators { get; set; }
        public object Data { get; set; }
    }

    /// <summary>
    /// Uses the same CryptID and State members as DynamicFormBinding. It adds ActionName and a flat
    /// string-to-string map of field values, so every value arrives as text.
    /// </summary>
    public class DynamicFormReplyBinding
    {
        public string CryptID { get; set; }
        public string State { get; set; }
        public string ActionName { get; set; }
        public Dictionary<string, string> FieldValues { get; set; }
    }

    /// <summary>
    /// OptOut makes Json.NET serialise every public member here unless a member is marked to be
    /// ignored.
    /// </summary>
    [JsonObject(MemberSerialization = MemberSerialization.OptOut)]
    public class DynamicFormField
    {
        public string Name { get; set; }
        public string VisibleName { get; set; }
        public string Type { get; set; }

        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public bool Editable { get; set; }
        public IList<DynamicFormValidator> Validators { get; set; }
        public IList<string> Tooltips { get; set; }
        public bool Required { get; set; }
        public IDictionary<string,object> TranslationParameters{ get; set; }

        /// <summary>
        /// With JsonExtensionData, any JSON property that matches no declared member is collected
        /// into Other on read. On write, its entries are emitted again as top-level properties of
        /// the field.
        /// </summary>
        [JsonExtensionData]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, NullValueHandling = NullValueHandling.Ignore)]
        public IDictionary<string, object> Other { get; set; }
    }

    public class DynamicFormAction
    {
        public string Name { get; set; }
        public string VisibleName { get; set; }
        public string Type { get; set; }
        /// <summary>
        /// Uses System.Uri, so Json.NET turns the URL string into a Uri when it reads the JSON.
        /// </summary>
        public System.Uri TargetUrl { get; set; }
        public bool IsValidFormRequired { get; set; }
    }

    public class DynamicFormProgress
    {
        /// <summary>
        /// ActualStep and TotalSteps are independent integers, and nothing here keeps ActualStep
        /// within TotalSteps or StepTitles.
        /// </summary>
        public int ActualStep { get; set; }
        public int TotalSteps { get; set; }
        public List<string> StepTitles { get; set; }
    }

    public class DynamicFormValidator
    {
        public virtual string Type { get; set; }
        public virtual object Options{ get; set; }
        public virtual string ErrorMessage { get; set; }
    }
}
