/*
 * Defines validators for dynamic forms, each reporting its own type name and error message. The
 * equal-content validator reads two field names from its options to build a default message when
 * none has been set.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ELREVIA.ZALDETOR.AutomationServerCommon.Tickets;
using ELREVIA.ZALDETOR.AutomationServerCommon.Enums;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Tickets;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Tickets.Validators
{
    public class FieldContentEqualValidatorOptions
    {
        public string FieldNameOrigin { get; set; }
        public string FieldNameRepeat { get; set; }
    }

    public class FieldContentEqualValidator : DynamicFormValidator
    {
        /// <summary>
        /// Holds an explicitly set message. When it is null, empty or whitespace, the getter builds
        /// a message instead.
        /// </summary>
        [JsonIgnore] private string _errorMessage;

        public override string Type => nameof(FieldContentEqualValidator);

        public override string ErrorMessage
        {
            get
            {
                // An explicit message wins. Without one, options of the expected type give text
                // such as "Field contents need to be the same: Password, PasswordRepeat".
                if (string.IsNullOrWhiteSpace(_errorMessage))
                {
                    if (Options is FieldContentEqualValidatorOptions options)
                    {
                        return $"Field contents need to be the same: {options.FieldNameOrigin}, {options.FieldNameRepeat}";
                    }

                }

                // Reached with no usable message and no matching options, which falls back to the
                // Message.UnknownError key.
                return _errorMessage == null || string.IsNullOrWhiteSpace(_errorMessage)
                    ? $"Message.UnknownError"
                    : _errorMessage;
            }
            set => _errorMessage = value;
        }
    }

    public class PasswordValidator : DynamicFormValidator
    {
        public override string Type => nameof(PasswordValidator);
        /// <summary>
        /// A fixed message key with no setter, so unlike FieldContentEqualValidator it cannot be
        /// replaced per instance here.
        /// </summary>
        public override string ErrorMessage => $"Message.PasswordRulesViolated";
    }

    public class UserNameValidator : DynamicFormValidator
    {
        /// <summary>
        /// Only Type is overridden, so ErrorMessage keeps the DynamicFormValidator definition.
        /// </summary>
        public override string Type => nameof(UserNameValidator);
    }
}
