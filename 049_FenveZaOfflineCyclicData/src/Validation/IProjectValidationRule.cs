using _3S.ElreVia.Core.Objects;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;


namespace FenveZa.OfflineCyclicData.Validation
{
    /// <summary>
    /// Runs just once for the project
    /// </summary>
    public interface IProjectValidationRule : IValidationRule
    {
        /// <summary>
        /// The handle is passed through to the rule as is.
        /// </summary>
        void Run(int handle);
    }
}
