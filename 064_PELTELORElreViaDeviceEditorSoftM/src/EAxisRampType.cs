namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The velocity ramp of a drive, as its RAMPTYPE parameter stores it (the order of the ramp
    /// buttons of the basic page).
    /// </summary>
    public enum EAxisRampType
    {
        Trapezoid = 0,
        Sin2 = 1,
        Quadratic = 2,
        QuadraticSmooth = 3,
    }
}
