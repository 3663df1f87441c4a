// Stand-in for the host platform: the data areas of an application's memory.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IDataManager
    {
        IArea[] Areas { get; }

        ushort AreaCount { get; }
    }
}
