namespace FenveZa.MachineControlStudio.PLCopenAxisMonitor
{
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Views;
    using FenveZa.MachineControlStudio.PLCopenAxisMonitor.Properties;

    /// <summary>
    /// PLCopen Axis Monitor view factory.
    /// </summary>
    [TypeGuid("{BD2CAABD-BA4D-4A52-98DB-9D1FA3DC7A9D}")]
    public class PLCopenAxisMonitorViewFactory : IViewFactory
    {
        /// <summary>
        /// Gets the name of the view.
        /// </summary>
        /// <value>Name of the view.</value>
        public string Name
        {
            get
            {
                // The name comes from the resource file, so it follows the UI culture set on
                // Resources.
                return Resources.PLCopenAxisMonitorName;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            get
            {
                return Resources.PLCopenAxisMonitorDescription;
            }
        }

        /// <summary>
        /// Gets the small icon.
        /// </summary>
        /// <value>The small icon.</value>
        public Icon SmallIcon
        {
            get
            {
                return Resources.AxisMonitoringIcon;
            }
        }

        /// <summary>
        /// Gets the large icon.
        /// </summary>
        /// <value>The large icon.</value>
        public Icon LargeIcon
        {
            get
            {
                // No large icon is supplied; callers receive null here.
                return null;
            }
        }

        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>The GUID.</value>
        public static Guid Guid
        {
            get
            {
                // The GUID is read back from this class's own TypeGuid attribute, so changing the
                // attribute changes the identity the view is registered and looked up by.
                return ((TypeGuidAttribute)Attribute.GetCustomAttribute(typeof(PLCopenAxisMonitorViewFactory), typeof(TypeGuidAttribute))).Guid;
            }
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>New IView.</returns>
        public IView Create()
        {
            // Each call builds a fresh view; nothing is cached or shared between views.
            return new PLCopenAxisMonitorView();
        }
    }
}
