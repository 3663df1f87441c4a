// Stand-in for the host platform: the master and slave range of a cam.
namespace _3S.ElreVia.CAMObject
{
    public interface ICAMArea
    {
        double dMasterStart { get; set; }

        double dMasterEnd { get; set; }

        double dSlaveStart { get; set; }

        double dSlaveEnd { get; set; }
    }
}
