namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    using System;
    using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
    using FenveZa.MachineControlStudio.Common;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Views;
    using FenveZa.MachineControlStudio.Common.ExtensionMethods;

    /// <summary>
    /// Lets the framework instantiate the fast access parameter list editor.
    /// </summary>
    [TypeGuid("{59DBDE3B-9402-4D45-87BF-7495764EC72F}")]
    public class FastAccessParameterListEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Determines whether the specified object can be associated with this editor factory.
        /// </summary>
        /// <param name="objectType">Type of the object.</param>
        /// <param name="embeddedObjectTypes">The embedded object types.</param>
        /// <returns><c>true</c> if the specified onject type is handled by this editor; <c>false</c> otherwise.</returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Only parameter list objects, including subtypes and implementers of the interface,
            // are handled.
            if (!typeof(IFastAccessParameterListObject).IsAssignableFrom(objectType))
            {
                return false;
            }

            // An object with embedded objects is refused; null and empty arrays both mean none.
            return embeddedObjectTypes == null || embeddedObjectTypes.Length == 0;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name of the factory.</value>
        /// <seealso cref="_3S.ElreVia.Core.INamedObject.Name" />
        public string Name
        {
            // This fixed text is also returned as Description.
            get { return "Fast Parameter Access List Editor"; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        /// <seealso cref="_3S.ElreVia.Core.INamedObject.Description" />
        public string Description
        {
            get { return Name; }
        }

        /// <summary>
        /// Gets the small icon of the editor view.
        /// </summary>
        /// <value>The small icon.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IEditorViewFactory.SmallIcon"/>
        public System.Drawing.Icon SmallIcon
        {
            get { return Resources.fast16.ToIcon(); }
        }

        /// <summary>
        /// Gets the large icon of the editor view.
        /// </summary>
        /// <value>The large icon.</value>
        /// <seealso cref="_3S.ElreVia.Core.Views.IEditorViewFactory.LargeIcon"/>
        public System.Drawing.Icon LargeIcon
        {
            get { return Resources.fast32.ToIcon(); }
        }

        /// <summary>
        /// Instantiates a new instance of an editor view belonging to this factory.
        /// </summary>
        /// <returns>
        /// An editor view belonging to this factory.
        /// </returns>
        /// <seealso cref="_3S.ElreVia.Core.Views.IEditorViewFactory.Create()"/>
        public IEditorView Create()
        {
            // Each call gives a new editor, which is unbound until SetObject is called on it.
            return new FastAccessParameterListEditor();
        }
    }
}
