// Stand-in for the maker's parameter library: how a parameter file treats values on saving.
namespace FenveZa.Parameters.ParameterFile
{
    public enum ParameterSerialisationOptions
    {
        None,
        /// <summary>Values outside their parameter's limits are written as they are.</summary>
        KeepInvalidValues
    }
}
