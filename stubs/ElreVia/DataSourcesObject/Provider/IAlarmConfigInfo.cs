// Stand-in for the host platform: the alarm configuration a data source's browse found on the remote device.
namespace _3S.ElreVia.DataSourcesObject.Provider
{
    public interface IAlarmConfigInfo : IAdditionalBrowseInfo
    {
        int CountMessages { get; }

        int CountLatchVariables { get; }
    }
}
