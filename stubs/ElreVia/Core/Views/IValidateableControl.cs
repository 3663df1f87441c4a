// Stand-in for the host platform: a wizard page that the "Add Object" dialog asks before it creates.
using System.Windows.Forms;

namespace _3S.ElreVia.Core.Views
{
    public interface IValidateableControl
    {
        bool Validate(ref string stMessage, ref Control failedControl);
    }
}
