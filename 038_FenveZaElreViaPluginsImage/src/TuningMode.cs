namespace FenveZa.Elrevia.Plugins.Image
{
    /// <summary>
    /// The drive's tuning (motor control) modes that a custom menu's objects are made for; the numbers are the
    /// object types of the modes in a composed menu image (029 adds them the same: 1 to 4).
    /// </summary>
    public enum TuningMode : ushort
    {
        OpenLoop = 1,
        RFC_A,
        RFC_S,
        Regen
    }
}
