/*
 * Login request fields. password and username keep lower-case names, and the time zone and
 * language are optional strings.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.UserAuthentication
{
    public class LoginModelBinding
    {
        public string password { set; get; }
        public string username { set; get; }
        public string IanaTimezoneId { set; get; }
        public string UserLanguage { set; get; }
    }
}
