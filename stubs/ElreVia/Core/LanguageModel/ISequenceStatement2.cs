// Stand-in for the host platform: a sequence of statements that grows.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface ISequenceStatement2 : ISequenceStatement
    {
        /// <summary>Adds the statements of the other sequence, in their order.</summary>
        void AddSequenceStatement(ISequenceStatement sequence);
    }
}
