// Stand-in for the host platform: knows the segment types and creates segments.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMSegmentManager
    {
        string[] SegmentTypes { get; }

        /// <summary>Null for an unknown type.</summary>
        ICAMSegment CreateSegment(string stType, ICAMPoint startPoint, ICAMPoint endPoint);
    }
}
