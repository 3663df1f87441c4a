/*
 * Tells the editor framework to open a new PerformanceCacheEditor for any object whose type
 * implements IPerformanceCacheManager. Its name, description and icons are fixed values.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.OnlineHelp;
using _3S.ElreVia.Core.Views;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using System.Drawing;
using SystemInstance = _3S.ElreVia.Core.SystemInstances;
using FenveZa.MachineControlStudio.Common.ExtensionMethods;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.PerformanceCache
{
    [TypeGuid("{E3E41570-ADCB-4CBF-971F-12B9EA1F6B95}")]
    class PerformanceCacheManagerEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Member
        /// <summary>
        /// Returns a fresh editor on every call, not yet bound to any object.
        /// </summary>
        public IEditorView Create()
        {
            return new PerformanceCacheEditor();
        }

        /// <summary>
        /// Only the object type is checked; embedded object types are ignored.
        /// </summary>
        public bool AcceptsObjectType(System.Type objectType, System.Type[] embeddedObjectTypes)
        {
            return typeof(IPerformanceCacheManager).IsAssignableFrom(objectType);
        }

        public string Description
        {
            get { return "Performance Cache Manager"; }
        }

        public Icon LargeIcon
        {
            get { return Resources.PerformanceCache16.ToIcon(); }
        }

        public string Name
        {
            get { return "Performance Cache Manager"; }
        }

        public Icon SmallIcon
        {
            // Both icon sizes return the same resource.
            get { return LargeIcon; }
        }
        #endregion
    }
}
