/*
 * Action names a dynamic ticket form can trigger. Each value equals its constant's name, so
 * matching is a plain string comparison.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets
{
    public static class DynamicFormActionTypes
    {
        public const string Next = "Next";
        public const string Previous = "Previous";
        public const string Submit = "Submit";
        public const string Help = "Help";
        public const string Reject = "Reject";
        public const string RequestFeedback = "RequestFeedback";
    }
}
