// Stand-in for the host platform: a switching point: master position and the action in each direction.
using System;

namespace _3S.ElreVia.CAMObject
{
    public interface ICAMTappet : ICloneable
    {
        double X { get; set; }

        ICAMTappetPass PositivePass { get; }

        ICAMTappetPass NegativePass { get; }
    }
}
