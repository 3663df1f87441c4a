/*
 * Marks a logged message as normal or enhanced.
 */
namespace FenveZa.OfflineCyclicData.Messages
{
    public enum MessageType
    {
        Normal = 0,

        Enhanced = 1
    }
}
