// Stand-in for the host platform: what a tappet does when the master passes it in one direction.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMTappetPass
    {
        CAMTappetActionType ActionType { get; set; }
    }
}
