/*
 * Declares a validation rule run against a whole project, identified by an integer handle.
 */
namespace FenveZa.OfflineCyclicData.Validation
{
    internal interface IProjectValidationRule : IValidationRule
    {
        void Run(int handle);
    }
}
