/*
 * An object that reports its last configuration status, read-only.
 */
namespace FenveZa.OfflineCyclicData.Property
{
    public interface ILastConfigStatusProperty
    {
        LastConfigStatus LastConfigStatus { get; }
    }
}
