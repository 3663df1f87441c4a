// Stand-in for the host platform: the jump table of a CASE statement: one label for each value from Start to End.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IRiscJumpTable
    {
        long Start { get; }

        long End { get; }

        void AddLabel(string stLabel, long lValue);
    }
}
