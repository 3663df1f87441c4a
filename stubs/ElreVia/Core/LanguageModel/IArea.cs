// Stand-in for the host platform: one memory area of an application (of its data manager, or as
// the code generator sees it).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArea
    {
        int Index { get; }

        /// <summary>The size of the area in bytes.</summary>
        int Size { get; }

        /// <summary>The absolute address of the area's first word.</summary>
        int StartAddress { get; }

        DataSegmentFlags Flags { get; }
    }
}
