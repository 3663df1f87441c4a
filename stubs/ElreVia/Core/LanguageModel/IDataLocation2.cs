// Stand-in for the host platform: one version of the data location interface.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDataLocation2 : IDataLocation
    {
        bool GetFlag(DataLocationFlag flag);
    }
}
