/*
 * Registers the Immediate Window with the host's view framework: the factory reports the resource
 * name as both name and description, supplies a small icon but no large one, and builds a new
 * ImmediateWindowView on every Create call.
 */
namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Views;
    using FenveZa.MachineControlStudio.ImmediateWindow.Properties;
    using System;
    using System.Drawing;

    [TypeGuid("{8FA47B83-254E-40A9-A1B9-A09A2669E202}")]
    public class ImmediateWindowViewFactory : IViewFactory
    {
        public string Description { get { return Resources.ImmediateWindowName; } }

        public Icon LargeIcon { get { return null; } }

        public string Name { get { return Resources.ImmediateWindowName; } }

        public Icon SmallIcon { get { return Resources.ImmediateWindowIcon; } }

        /// <summary>
        /// Read back from this class's own TypeGuid attribute, so the GUID is declared in one
        /// place.
        /// </summary>
        public static Guid TypeGuid { get { return ((TypeGuidAttribute)typeof(ImmediateWindowViewFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; } }

        public IView Create()
        {
            return new ImmediateWindowView();
        }
    }
}
