// Stand-in for the host platform: the master and slave range of a cam.
namespace _3S.ElreVia.CAMObject
{
    public class CAMArea : ICAMArea
    {
        public double dMasterStart { get; set; }

        public double dMasterEnd { get; set; } = 360;

        public double dSlaveStart { get; set; }

        public double dSlaveEnd { get; set; } = 360;

        public CAMArea Copy() => (CAMArea)MemberwiseClone();
    }
}
