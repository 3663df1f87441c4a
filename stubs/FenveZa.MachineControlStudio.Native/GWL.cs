// Stand-in for the maker's native-call library: the window-long indices of user32 that the parts use.
namespace FenveZa.MachineControlStudio.Native
{
    public enum GWL
    {
        GWL_STYLE = -16
    }
}
