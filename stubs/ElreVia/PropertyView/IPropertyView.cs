// Stand-in for the host platform: the property view.
namespace _3S.ElreVia.PropertyView
{
    public interface IPropertyView
    {
        /// <summary>Reads the properties of the active view anew.</summary>
        void UpdateModel();
    }
}
