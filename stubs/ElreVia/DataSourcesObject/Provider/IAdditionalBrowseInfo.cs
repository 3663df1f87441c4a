// Stand-in for the host platform: an item a data source's browse finds beside its variables.
namespace _3S.ElreVia.DataSourcesObject.Provider
{
    public interface IAdditionalBrowseInfo
    {
    }
}
