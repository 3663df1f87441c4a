namespace FenveZa.MotionManager.Common
{
    /// <summary>
    /// Represents a Motion Manager command
    /// </summary>
    public enum MotionManagerCommand { None, Stop, JogForward, JogReverse, Home, Position, IntStopCommand }
}
