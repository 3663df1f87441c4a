namespace ELREVIA.ZALDETOR.AutomationServerCommon.Common
{
    using System;

    /// <summary>
    /// This attribute is intended to prevent Swashbuckle from handling the annotated fields.
    /// Useful for @Obsolete fields in enums.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class SwaggerIgnoreAttribute : Attribute
    {
    }
}
