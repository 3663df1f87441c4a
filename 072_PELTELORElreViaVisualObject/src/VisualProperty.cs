using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// What a visualization is used as (a login dialog, a numpad, …): the property its meta object carries under the
    /// guid the parts read it by (Utilities.VisualPropertyGuid); written from its readers.
    /// </summary>
    [TypeGuid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}")]
    public class VisualProperty : IVisualProperty, IObjectProperty
    {
        public VisualUsageType UsageType { get; set; }
    }
}
