namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// What a tab is: its id (which code selects it by), its title and the description shown on it.
    /// </summary>
    public class TabInfo
    {
        public TabInfo(string id, string title, string description)
        {
            Id = id;
            Title = title;
            Description = description;
        }

        public string Id { get; private set; }

        public string Title { get; private set; }

        public string Description { get; private set; }

        /// <summary>True for a tab that only a synchronised section shows (the wizard skips it otherwise).</summary>
        public virtual bool IsSyncOnly => false;
    }
}
