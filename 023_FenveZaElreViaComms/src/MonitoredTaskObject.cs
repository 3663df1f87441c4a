namespace FenveZa.ElreVia.Comms
{
    /// <summary>
    /// One task of an application monitor update: the share of its resource (percent) free now and
    /// at worst since the last reset.
    /// </summary>
    public class MonitoredTaskObject
    {
        public TaskIds ID { get; set; }

        public string TaskName
        {
            get { return TaskIdHelper.LookupTaskName(ID); }
        }

        public int ResourceFree { get; set; }

        public int ResourceFreeWorstCase { get; set; }
    }
}
