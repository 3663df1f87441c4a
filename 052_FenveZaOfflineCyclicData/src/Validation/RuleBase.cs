using _3S.ElreVia.Core.Messages;
using FenveZa.OfflineCyclicData.Messages;

namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// A base class for the validation rules.
    /// </summary>
    internal abstract class RuleBase : IValidationRule
    {
        /// <summary>
        /// Gets the name of the rule.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public abstract string Name { get; }

        /// <summary>
        /// Gets a description for the rule.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public abstract string Description { get; }

        /// <summary>
        /// Should this rule be included in batch validation operations.
        /// Used by batch clients to determine whether this rule should be included.
        /// Defaults to false.
        /// </summary>
        /// <value>
        ///   <c>true</c> if optional; otherwise, <c>false</c>.
        /// </value>
        public bool Optional { get; set; }

        /// <summary>
        /// The severity given to the <see cref="ValidationRuleFailedException"/>
        /// thrown if a validation rule fails.
        /// </summary>
        /// <value>
        /// The fail severity.
        /// </value>
        public Severity FailSeverity { get; set; }

        /// <summary>
        /// Rules fail as errors unless a derived constructor lowers FailSeverity.
        /// </summary>
        internal RuleBase()
        {
            this.FailSeverity = Severity.Error;
        }

        /// <summary>
        /// Raises a failure exception with the supplied failure text.
        /// The format indexes in the <paramref name="text"/>
        /// will be replaced with those in the <paramref name="format"/>.
        /// The raised exception will use the severity in <see cref="FailSeverity"/>.
        /// </summary>
        /// <param name="text">The message to print.</param>
        /// <param name="format">The format to apply.</param>
        protected void RaiseFailureException(string text, params object[] format)
        {
            // Uses the severity configured for this rule.
            RaiseFailureException(text, this.FailSeverity, format);

        }

        /// <summary>
        /// Raises a failure exception with the supplied failure text.
        /// The format indexes in the <paramref name="text"/>
        /// will be replaced with those in the <paramref name="format"/>.
        /// The raised exception will use the severity level provided in
        /// the <paramref name="severity"/> property.
        /// </summary>
        /// <param name="text">The message to print.</param>
        /// <param name="severity">The severity of the issue.</param>
        /// <param name="format">The format to apply.</param>
        protected void RaiseFailureException(string text, Severity severity, params object[] format)
        {
            // Failure is reported only by throwing. The manager catches the exception and logs
            // FailureText at its severity, so a rule that should not stop must log directly
            // instead. string.Format throws FormatException if the text has more placeholders than
            // arguments.
            throw new ValidationRuleFailedException(string.Format(text, format), severity);
        }

        /// <summary>
        /// Gets the Cyclic Message service.
        /// </summary>
        /// <value>
        /// The message.
        /// </value>
        internal static ICyclicMessageService Msg
        {
            // Re-read on every access, so it reflects the current service instance.
            get { return CyclicSysInstances.MessageService; }
        }
    }
}
