// Stand-in for the host platform: one version of the Frame interface.
namespace _3S.ElreVia.Core.Views
{
    public interface IFrame8 : IFrame
    {
        /// <summary>Raised when another view becomes the one the user works in.</summary>
        event System.EventHandler ActiveViewChanged;

        /// <summary>Tells the listeners that the active view changed (its object did).</summary>
        void RaiseActiveViewChanged();
    }
}
