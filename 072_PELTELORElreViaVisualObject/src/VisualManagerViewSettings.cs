using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>
    /// The settings a visual manager stores for the visualizations of its application, written from their callers:
    /// the visualization mode that compilers before 3.3.2 read (newer ones ask the clients below the manager).
    /// </summary>
    [TypeGuid("{BE4E6A49-2888-4D87-894F-CD50A16C11C8}")]
    [StorageVersion("3.3.0.0")]
    public class VisualManagerViewSettings : GenericObject2, IVisualManagerViewSettings2
    {
        [DefaultSerialization("InternalVisualization")]
        [StorageVersion("3.3.0.0")]
        [StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private bool _bInternalVisualization;

        public bool InternalVisualization
        {
            get { return _bInternalVisualization; }
            set { _bInternalVisualization = value; }
        }
    }
}
