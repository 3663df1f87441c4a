// Stand-in for the host platform: the segment types of a cam and their creation.
using System;

namespace _3S.ElreVia.CAMObject
{
    public class CAMSegmentManager : ICAMSegmentManager
    {
        public const string Poly5 = "Poly5";
        public const string Line = "Line";

        public string[] SegmentTypes => new[] { Poly5, Line };

        public ICAMSegment CreateSegment(string stType, ICAMPoint startPoint, ICAMPoint endPoint)
        {
            return Array.IndexOf(SegmentTypes, stType) < 0 ? null : new CAMSegment(stType, startPoint, endPoint);
        }
    }
}
