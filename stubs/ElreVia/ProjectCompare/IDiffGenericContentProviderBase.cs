// Stand-in for the host platform: a provider of diff content that the generic diff viewer asks whether (and then lets it) accept a difference.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProviderBase
    {
        bool CanAcceptSingle(IDiffGenericNodePair selection);

        bool AcceptSingle(IDiffGenericNodePair selection);

        /// <summary>Whether it holds accepted differences not yet written.</summary>
        bool IsDirty();
    }
}
