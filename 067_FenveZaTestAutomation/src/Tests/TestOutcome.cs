namespace FenveZa.TestAutomation.Tests
{
    /// <summary>
    /// Used to describe the outcome of a test
    /// </summary>
    public enum TestOutcome
    {
        /// <summary>
        /// Values are sent over the service by name, so renaming or removing one breaks agreement
        /// with the service.
        /// </summary>
        Passed,
        Failed,
        Error,
        Inconclusive,
        Blocked,
        Timeout
    }
}
