// Stand-in for the host platform: a memory area of an application.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArea
    {
        int Index { get; }

        /// <summary>The absolute address of the area's first word.</summary>
        int StartAddress { get; }

        AreaFlags Flags { get; }
    }
}
