/*
 * Plain username and password pair for binding.
 */
namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Installation
{
    public class UsernamePasswordModelBinding
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
