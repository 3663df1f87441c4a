/*
 * Login methods stored as ints: None is 0, SimpleLogin is 1.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    public enum AuthenticationMethod
    {
        None = 0,
        SimpleLogin = 1
    }
}
