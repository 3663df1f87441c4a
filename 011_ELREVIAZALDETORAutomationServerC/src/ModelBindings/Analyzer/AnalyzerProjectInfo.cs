namespace ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Analyzer
{
    /// <summary>
    /// Immutable value; a null display name becomes an empty string, so DisplayName is never null.
    /// </summary>
    public readonly struct AnalyzerProjectInfo
    {
        public AnalyzerProjectInfo(int id, string displayName, long? shareCollectionId)
        {
            this.Id = id;
            // Prevents a null name from reaching consumers, since a default-constructed struct
            // still holds null.
            this.DisplayName = displayName ?? string.Empty;
            this.ShareCollectionId = shareCollectionId;
        }

        /// <summary>
        /// The ID of the analyzer project.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// The display name of the analyzer project.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// The ID of the share-collection entry of the analyzer project.
        /// </summary>
        public long? ShareCollectionId { get; }
    }
}
