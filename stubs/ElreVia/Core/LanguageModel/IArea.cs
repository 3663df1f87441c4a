// Stand-in for the host platform: a memory area of an application (data, memory, functions …).
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IArea
    {
        /// <summary>The number by which code and relocations name the area.</summary>
        int Index { get; }

        AreaFlags Flags { get; }
    }
}
