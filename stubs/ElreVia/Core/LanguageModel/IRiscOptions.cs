// Stand-in for the host platform: the options a RISC back end reads from its target settings.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscOptions
    {
        bool MotorolaByteOrder { get; }
    }
}
