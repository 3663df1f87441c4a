// Stand-in for the host platform: the curve between two neighbouring cam points.
using System;

namespace _3S.ElreVia.CAMObject
{
    public interface ICAMSegment : ICloneable
    {
        /// <summary>The name of the segment type, one of ICAMSegmentManager.SegmentTypes.</summary>
        string SegmentType { get; }

        /// <summary>The segment type as CreateSegment takes it.</summary>
        string Type { get; }

        ICAMPoint StartPoint { get; }

        ICAMPoint EndPoint { get; }

        bool IsInside(double dX);

        double GetY(double dX);

        double GetV(double dX);

        double GetA(double dX);

        double GetJ(double dX);
    }
}
