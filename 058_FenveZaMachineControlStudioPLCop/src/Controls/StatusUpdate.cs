/*
 * Two status update kinds; by declaration order State is 0 and StateDetail is 1.
 */
namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor.Controls
{
    enum StatusUpdate
    {
        State,
        StateDetail
    }
}
