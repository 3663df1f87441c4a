// Stand-in for the maker's native-call library: the GetWindow relations of user32 that the parts use.
namespace FenveZa.MachineControlStudio.Native
{
    public enum GW : uint
    {
        OWNER = 4
    }
}
