// Stand-in for the host platform: gives the generic diff viewer its two trees and accepts differences.
namespace _3S.ElreVia.ProjectCompare
{
    public interface IDiffGenericContentProvider : IDiffGenericContentProviderBase
    {
        IDiffGenericViewer ParentViewer { get; set; }

        IDiffGenericNode GetLeftTree();

        IDiffGenericNode GetRightTree();

        bool CanAcceptSingle(IDiffGenericNodePair selection);

        bool AcceptSingle(IDiffGenericNodePair selection);

        bool IsDirty();

        void Finish(bool commit);
    }
}
