// Stand-in for the host platform: a cam object with tappet tracks and the calculated curve.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMObject2 : ICAMObject
    {
        int NumberOfSegments { get; }

        int NumberOfTappetTracks { get; }

        ICAMTappetTrack GetTappetTrack(int nIndex);

        ICAMTappetTrack GetTappetTrackByID(int nID);

        /// <summary>False when a track with this ID exists already.</summary>
        bool AppendTappetTrack(int nID);

        double CalcSlaveValue(double dX);

        double CalcVelValue(double dX);

        double CalcAccValue(double dX);

        double CalcJerkValue(double dX);

        double MinVelocity { get; }

        double MaxVelocity { get; }

        double MinAcceleration { get; }

        double MaxAcceleration { get; }

        double MinJerk { get; }

        double MaxJerk { get; }
    }
}
