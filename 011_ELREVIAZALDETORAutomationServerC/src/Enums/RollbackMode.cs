/*
 * Rollback choices numbered 0 to 2: none, only failed, or all.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum RollbackMode
    {
        NoRollback = 0,
        OnlyFailed,
        All
    }
}
