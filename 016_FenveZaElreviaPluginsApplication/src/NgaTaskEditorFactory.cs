namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using System.Drawing;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Views;

    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Tasks;

    /// <summary>
    /// Generates proper <see cref="CTTaskObjectEditor"/> to edit NGA access
    /// task objects (or classes derived through <see cref="ICTTaskObject"/>).
    /// </summary>
    [TypeGuid("{2D2CD69D-06FA-4871-B6C9-05C5066CD3C4}")]
    public class NgaTaskEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Method checks if the specified object type (and embedded child object types) are accepted by the
        /// editor view.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="embeddedObjectTypes">The embedded object types.</param>
        /// <returns>
        /// <c>true</c> if the object is accepted; otherwise, <c>false</c>.
        /// </returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // The embedded types are ignored; any type that implements ICTTaskObject, including
            // derived task classes, is accepted.
            return typeof(ICTTaskObject).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Gets the name of the editor view type.
        /// </summary>
        /// <value>
        /// The name of the editor view type.
        /// </value>
        public string Name
        {
            get
            {
                return Commands.AddObject.Strings.NgaTaskEditorFactory_Name;
            }
        }

        /// <summary>
        /// Gets the description of the editor view type.
        /// </summary>
        /// <value>
        /// A description of the editor view type.
        /// </value>
        public string Description
        {
            get
            {
                // There is no separate description; the name is reused.
                return Name;
            }
        }

        /// <summary>
        /// Gets the small icon of the editor view type.
        /// </summary>
        /// <value>
        /// The icon of the editor view type.
        /// </value>
        public Icon SmallIcon
        {
            get
            {
                // The task editor uses the same icon as the standard task object factory, so
                // editor and object look alike.
                return NgaTaskObjectFactory.StandardTaskObjectFactory.SmallIcon;
            }
        }

        /// <summary>
        /// Gets the large icon of the editor view type.
        /// </summary>
        /// <value>
        /// The icon of the editor view type.
        /// </value>
        public Icon LargeIcon
        {
            get
            {
                return NgaTaskObjectFactory.StandardTaskObjectFactory.LargeIcon;
            }
        }

        /// <summary>
        /// Creates a new editor view.
        /// </summary>
        /// <returns>
        /// The new editor view.
        /// </returns>
        public IEditorView Create()
        {
            return new CTTaskObjectEditor();
        }
    }
}
