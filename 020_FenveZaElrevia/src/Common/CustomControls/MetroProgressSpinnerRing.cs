namespace FenveZa.Elrevia.Common.CustomControls
{
    /// <summary>
    /// One ring of a <see cref="MetroProgressSpinner"/> (written from the spinner, its only user):
    /// a Value of -1 draws the turning, fading tail; any other value an arc in proportion to
    /// Minimum..Maximum.
    /// </summary>
    public class MetroProgressSpinnerRing
    {
        public int Value { get; set; } = -1;

        public int Minimum { get; set; }

        public int Maximum { get; set; } = 100;

        /// <summary>Start angle in degrees (GDI+: clockwise from the positive x-axis; 270 is up).</summary>
        public float Angle { get; set; } = 270;

        /// <summary>Turn per timer tick, in steps of 6 degrees.</summary>
        public float Speed { get; set; } = 1;

        public bool Backwards { get; set; }

        /// <summary>Pen width in pixels.</summary>
        public int Width { get; set; } = 2;
    }
}
