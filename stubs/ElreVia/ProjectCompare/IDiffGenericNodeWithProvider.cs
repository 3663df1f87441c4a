// Stand-in for the host platform: a diff node that knows the provider that made it.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericNodeWithProvider
    {
        IDiffGenericContentProviderBase Provider { get; }
    }
}
