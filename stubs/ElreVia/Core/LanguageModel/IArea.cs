// Stand-in for the host platform: one memory area of an application's data manager.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArea
    {
        int Index { get; }

        /// <summary>The size of the area in bytes.</summary>
        int Size { get; }

        DataSegmentFlags Flags { get; }
    }
}
