using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem.Background
{
    /// <summary>
    /// Values that determine the different background activities.
    /// </summary>
    public enum EnumBgActivities
    {
        /// <summary>
        /// Zero marks an unset or invalid background choice.
        /// </summary>
        NotValid = 0,
        NoBackground = 1,
        DrawBackground = 2,
        Gradient = 3,
        FromStyle = 4,
        Image = 5
    }
}
