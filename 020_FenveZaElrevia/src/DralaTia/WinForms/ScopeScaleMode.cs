namespace FenveZa.ElreVia.DralaTia.WinForms
{
    /// <summary>
    /// How a <see cref="Scope"/> finds the maximum and minimum of its y-axis (written from Scope,
    /// the only code that reads it).
    /// </summary>
    public enum ScopeScaleMode
    {
        /// <summary>Fixed: MaximumValue and MinimumValue as set; values outside are clamped.</summary>
        None,

        /// <summary>The maximum is set; the minimum follows the visible values.</summary>
        ScaleMin,

        /// <summary>The minimum is set; the maximum follows the visible values.</summary>
        ScaleMax,

        /// <summary>Both ends follow the visible values.</summary>
        ScaleBoth,

        /// <summary>Both ends follow the visible values, and zero always stays in the range.</summary>
        ScaleFromZero,

        /// <summary>The range only widens with the sampled values, until Clear.</summary>
        Latch,

        /// <summary>The performance monitor's name for None: a fixed range.</summary>
        Static = None,

        /// <summary>The performance monitor's name for ScaleBoth: the range follows the data.</summary>
        Dynamic = ScaleBoth,
        /// <summary>The axis monitor's name for None: a fixed range.</summary>
        StaticScale = None,
        /// <summary>The axis monitor's name for Latch: the range only widens.</summary>
        IncreaseScale = Latch
    }
}
