/*
 * Reset kinds numbered from 0: warm, cold, then origin.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum ResetOption
    {
        Warm = 0,
        Cold,
        Origin
    }
}
