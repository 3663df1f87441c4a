namespace FenveZa.OfflineCyclicData.Tabs
{
    /// <summary>
    /// A tab that only synchronised sections show.
    /// </summary>
    public class SynchronizedOnlyTabInfo : TabInfo
    {
        public SynchronizedOnlyTabInfo(string id, string title, string description)
            : base(id, title, description)
        {
        }

        public override bool IsSyncOnly => true;
    }
}
