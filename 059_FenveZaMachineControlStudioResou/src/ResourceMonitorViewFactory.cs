using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.ResourceMonitor.Properties;
using System;
using System.Drawing;

namespace FenveZa.MachineControlStudio.ResourceMonitor
{
    /// <summary>
    /// The <see cref="IViewFactory"/> for the <see cref="MemoryMonitorView"/>.
    /// </summary>
    [TypeGuid("{650073F1-C179-4C17-9126-34C4C45213CA}")]
    public class ResourceMonitorViewFactory : _3S.ElreVia.Core.Views.IViewFactory
    {
        #region IViewFactory Members

        /// <summary>
        /// The description for this view factory.
        /// </summary>
        public string Description => Resources.ResourceMonitorCommandDescription;

        /// <summary>
        /// The unique identifier for this view factory.
        /// </summary>
        public static Guid Guid => ((TypeGuidAttribute)typeof(ResourceMonitorViewFactory)
                .GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;

        /// <summary>
        /// The large icon for this view factory.
        /// </summary>
        public Icon LargeIcon => SmallIcon;

        /// <summary>
        /// The name for this view/command.
        /// </summary>
        public string Name => Resources.ResourceMonitorCommandName;

        /// <summary>
        /// The small icon for this view factory.
        /// </summary>
        public Icon SmallIcon => Resources.ram;

        /// <summary>
        /// Creates the view.
        /// </summary>
        /// <returns>The view.</returns>
        public _3S.ElreVia.Core.Views.IView Create()
        {
            // The view is initialized here, before it is handed to the host, so callers always
            // receive a view that is ready to use.
            MemoryMonitorView performanceMonitorView = new MemoryMonitorView();
            performanceMonitorView.Initialize();
            return performanceMonitorView;
        }
        #endregion IViewFactory Members
    }
}
