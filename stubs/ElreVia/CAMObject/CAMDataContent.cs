// Stand-in for the host platform: the whole content of a cam: range, points (ordered by master
// position), the type of each segment between two neighbouring points, tappet tracks and settings.
using System.Collections.Generic;
using System.Linq;

namespace _3S.ElreVia.CAMObject
{
    public class CAMDataContent : ICAMDataContent
    {
        internal CAMArea Area = new CAMArea();
        internal List<CAMPoint> Points = new List<CAMPoint> { new CAMPoint(0, 0, 0, 0, 0), new CAMPoint(360, 360, 0, 0, 0) };
        internal List<string> SegmentTypes = new List<string> { CAMSegmentManager.Poly5 };
        internal List<CAMTappetTrack> Tracks = new List<CAMTappetTrack>();
        internal bool Periodic;
        internal double Period = 360;
        internal CAMProperties Properties = new CAMProperties();
        internal bool[] Continuity = { true, true, true, false };

        internal CAMDataContent Copy()
        {
            var c = (CAMDataContent)MemberwiseClone();
            c.Area = Area.Copy();
            c.Points = Points.Select(p => (CAMPoint)p.Clone()).ToList();
            c.SegmentTypes = SegmentTypes.ToList();
            c.Tracks = Tracks.Select(t => t.Copy()).ToList();
            c.Properties = Properties.Copy();
            c.Continuity = (bool[])Continuity.Clone();
            return c;
        }
    }
}
