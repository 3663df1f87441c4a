// Stand-in for the host platform: the control of the visualization project settings that lists the symbol libraries available to the visualization.
namespace _3S.ElreVia.VisualObject
{
    public interface IAvailableSymbolLibrariesControl
    {
        void LoadSymbolLibraryConfiguration();

        void StoreSymbolLibraryConfiguration();
    }
}
