/*
 * String constants for the field kinds a dynamic ticket form can contain, from text and number
 * inputs to labels, dividers, triggers, links and email.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    public static class DynamicFormFieldTypes
    {
        public const string InputText = "InputText";
        public const string InputPassword = "InputPassword";
        public const string InputNumber = "InputNumber";
        public const string InputTextBarCode = "InputTextBarCode";
        /// <summary>
        /// The value spells BarCode with a capital C, unlike the constant's name, so compare
        /// against the value.
        /// </summary>
        public const string InputNumberBarcode = "InputNumberBarCode";
        public const string InputDate = "InputDate";
        public const string InputTime = "InputTime";
        public const string InputDateTime = "InputDateTime";
        public const string Label = "Label";
        public const string ErrorMessage = "ErrorMessage";
        public const string Divider = "Divider";
        public const string Trigger = "Trigger";
        public const string Link = "Link";
        public const string Email = "Email";
    }
}
