/*
 * Worker availability: Unknown is 0, Available is 1, NotAvailable is 2.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum WorkerStatus
    {
        Unknown = 0,
        Available,
        NotAvailable
    }
}
