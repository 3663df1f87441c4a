/*
 * A parameter value readable as a string, with a typed form that can get and set it.
 */
namespace FenveZa.OfflineCyclicData.StartupParameters
{
    public interface IStartupParameterValue
    {
        string AsString { get; }
    }

    public interface IStartupParameterValue<TDatatype> : IStartupParameterValue
    {
        TDatatype Actual { get; set; }

        void SetValue(TDatatype value);
    }
}
