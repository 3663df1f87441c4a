// Stand-in for the host platform: one version of the Engine interface.
namespace _3S.ElreVia.Core
{
    public interface IEngine10 : IEngine9
    {
        /// <summary>True while a lengthy operation (StartLengthyOperation … Finish) runs.</summary>
        bool LengthyOperationIsActive { get; }
    }
}
