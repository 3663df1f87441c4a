/*
 * Supplies the performance monitor view to the host. Create builds a PerformanceMonitorView and
 * calls Initialize before returning it. The static Guid lets PerformanceMonitorCommand name this
 * factory when it opens the view.
 */
using System;
using System.Drawing;
using System.Reflection;
using FenveZa.MachineControlStudio.PerformanceMonitor.Properties;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Core.Components;

namespace FenveZa.MachineControlStudio.PerformanceMonitor
{

    [TypeGuid("{6623F851-CAC0-4A8B-BCD9-2B0AFF43CCA5}")]
    public class PerformanceMonitorViewFactory : IViewFactory
    {
        public string Description
        {
            get { return Resources.PerformanceMonitorCommandDescription; }
        }

        /// <summary>
        /// Reads the value from this class's own TypeGuid attribute on every access, so the
        /// attribute is its single source.
        /// </summary>
        public static Guid Guid => (typeof(PerformanceMonitorViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0] as TypeGuidAttribute).Guid;
        
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Resources.PerformanceMonitorCommandName; }
        }

        public Icon SmallIcon
        {
            get { return Resources.performance; }
        }

        public IView Create()
        {
            PerformanceMonitorView result = new PerformanceMonitorView();
            result.Initialize();
            return result;
        }
    }
}
