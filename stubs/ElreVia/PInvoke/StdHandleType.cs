// Stand-in for the host platform: the standard handles of a Windows console.
namespace _3S.ElreVia.PInvoke
{
    public enum StdHandleType
    {
        STD_INPUT_HANDLE = -10,
        STD_OUTPUT_HANDLE = -11,
        STD_ERROR_HANDLE = -12,
    }
}
