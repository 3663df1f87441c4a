// Stand-in for the maker's comms server library: the status of a file request.
namespace FenveZa.CommsServer
{
    public enum T_FILE_STATUS
    {
        FILE_SUCCESSFUL,
        FILE_OK = FILE_SUCCESSFUL,
        FILE_STATUS_DELETE_FILE_SUCCESSFUL = FILE_SUCCESSFUL,
        FILE_NOT_FOUND,
        FILE_COPY_OK = FILE_SUCCESSFUL,
        OK = FILE_SUCCESSFUL,
    }
}
