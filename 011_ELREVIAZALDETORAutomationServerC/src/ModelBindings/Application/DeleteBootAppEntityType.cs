/*
 * Kind of entity a boot application deletion targets: Plc is 0, Schedule is 1.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Application
{
    public enum DeleteBootAppEntityType
    {
        Plc = 0,
        Schedule
    }
}
