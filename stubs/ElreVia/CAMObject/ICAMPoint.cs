// Stand-in for the host platform: one point of a cam: master position and slave position, velocity, acceleration, jerk.
using System;

namespace _3S.ElreVia.CAMObject
{
    public interface ICAMPoint : ICloneable
    {
        double X { get; set; }

        double Y { get; set; }

        double V { get; set; }

        double A { get; set; }

        double J { get; set; }
    }
}
