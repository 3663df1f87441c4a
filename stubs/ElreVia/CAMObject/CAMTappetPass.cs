// Stand-in for the host platform: the action of a tappet in one direction.
namespace _3S.ElreVia.CAMObject
{
    public class CAMTappetPass : ICAMTappetPass
    {
        public CAMTappetActionType ActionType { get; set; }
    }
}
