// Stand-in for the host platform: a label of the compiled code: where it is defined and the entries that use it.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscLabel
    {
        int InstructionIndex { get; }

        int[] Usages { get; }

        string LabelString { get; }
    }
}
