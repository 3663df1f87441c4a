namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// A base class for the Project level validation rules.
    /// This class is abstract and must be derived from.
    /// </summary>
    internal abstract class RuleProjectBase : RuleBase, IProjectValidationRule
    {
        /// <summary>
        /// Validates the specified project and throws an exception if the rule
        /// is not passed.
        /// </summary>
        /// <param name="handle">The project to validate against.</param>
        public abstract void Run(int handle);
    }
}
