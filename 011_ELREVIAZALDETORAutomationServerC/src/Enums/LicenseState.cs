namespace ELREVIA.ZALDETOR.AutomationServerCommon.Enums
{
    /// <summary>
    /// Values are implicit in declaration order, so Active is 0. Inserting a member renumbers the
    /// ones after it.
    /// </summary>
    public enum LicenseState
    {
        /// <summary>
        /// Used to signal that the license is active. License is licensing a running application on a PLC.
        /// </summary>
        Active,
        /// <summary>
        /// Used to signal that the license is present, but not active. License is not licensing a running application on a PLC.
        /// </summary>
        Inactive,
        /// <summary>
        /// Used to signal that the license cannot be found.
        /// </summary>
        Missing
    }
}
