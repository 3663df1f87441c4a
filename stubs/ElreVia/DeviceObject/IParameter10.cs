// Stand-in for the host platform: one version of the Parameter interface.
namespace _3S.ElreVia.DeviceObject
{
    public interface IParameter10 : IParameter5
    {
        /// <summary>The parameter's type as the description names it, e.g. "localTypes:PG_Online_Params".</summary>
        string ParamType { get; }
    }
}
