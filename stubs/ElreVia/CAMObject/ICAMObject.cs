// Stand-in for the host platform: a cam object (master/slave points joined by segments).
using _3S.ElreVia.Core.Objects;

namespace _3S.ElreVia.CAMObject
{
    public interface ICAMObject : IObject
    {
        string Name { get; }

        ICAMArea Dimension { get; }

        bool Periodic { get; set; }

        double Period { get; set; }

        int NumberOfPoints { get; }

        /// <summary>Null for an index outside the points.</summary>
        ICAMPoint GetPoint(int nIndex);

        int GetIndexOfPoint(ICAMPoint point);

        ICAMPoint GetClosestPoint(double dX);

        /// <summary>Inserts a point at its master position; the segment there is split in two of its type.</summary>
        void InsertPoint(double dX, double dY, double dV, double dA, double dJ);

        void ModifyPoint(int nIndex, ICAMPoint point);

        void ModifyPoint(ICAMPoint oldPoint, ICAMPoint newPoint);

        /// <summary>Deletes a point (not the first or last), a tappet track or a tappet.</summary>
        void DeleteObject(object o);

        ICAMSegment GetSegment(int nIndex);

        int GetIndexOfSegment(ICAMSegment segment);

        ICAMSegment GetSegmentWithPoint(double dX);

        void ModifySegment(int nIndex, ICAMSegment segment);

        ICAMSegmentManager CAMSegmentManager { get; }

        ICAMDataContent GetCAMDataContent();

        void SetCAMDataContent(ICAMDataContent content);
    }
}
