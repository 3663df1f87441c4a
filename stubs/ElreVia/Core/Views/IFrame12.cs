// Stand-in for the host platform: one version of the Frame interface.
namespace _3S.ElreVia.Core.Views
{
    public interface IFrame12 : IFrame9
    {
        /// <summary>True while the frame shows the progress of a lengthy operation.</summary>
        bool LengthyOperationIsActive { get; }
    }
}
