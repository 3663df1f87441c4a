// Stand-in for the host platform: a cam object with compile properties and continuity requirements.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMObject3 : ICAMObject2
    {
        ICAMProperties Properties { get; }

        void DeleteTappetTrack(int nID);

        /// <summary>Requirement 0 position, 1 velocity, 2 acceleration, 3 jerk.</summary>
        bool GetContinuityRequirement(int nIndex);

        void SetContinuityRequirement(int nIndex, bool bRequired);
    }
}
