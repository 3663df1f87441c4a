/*
 * A pool of long ids between BaseId and MaxId that can be drawn, claimed, released and tested.
 */
namespace FenveZa.OfflineCyclicData.Links
{
    public interface ILinkIdPool
    {
        long BaseId { get; set; }

        long MaxId { get; set; }

        long LastUsedId { get; }

        long GetNextId();

        bool UseId(long id);

        bool ReleaseId(long id);

        bool IsAvailable(long id);
    }
}
