namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// Governs where and how this tab will appear.
    /// </summary>
    public enum TabContext
    {
        /// <summary>
        /// Will appear at the topmost level
        /// </summary>
        TopLevel,

        /// <summary>
        /// Subordinate to the full drive editor
        /// </summary>
        Editor,

        /// <summary>
        /// Cloaked as a wizard
        /// </summary>
        Wizard
    }
}
