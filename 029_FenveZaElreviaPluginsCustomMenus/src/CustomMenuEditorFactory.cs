using System;
using System.Drawing;
using FenveZa.Elrevia.Plugins.CustomMenus.Properties;
using FenveZa.Elrevia.Plugins.CustomMenus.UI;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
    /// <summary>
    /// CustomMenuEditorFactory class
    /// </summary>
    [TypeGuid("{84F6A2A0-7741-4950-A657-0856C8CB5E5F}")]
    [StorageVersion("1.0.0.0")]
    public class CustomMenuEditorFactory : IModelessEditorViewFactory
    {
        /// <summary>
        /// Creates IEditorView
        /// </summary>
        /// <returns></returns>
        public IEditorView Create()
        {
            // A new editor instance is created on every call, so each opened view gets its own.
            return new CustomMenuEditor2();
        }

        /// <summary>
        /// Accepts objects
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="embeddedObjectTypes"></param>
        /// <returns></returns>
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // Do not allow every type of object
            if (!typeof(ICustomMenuCollections).IsAssignableFrom(objectType))
            {
                return false;
            }

            // Do not allow embedded objects
            return (embeddedObjectTypes == null) || (embeddedObjectTypes.Length == 0);
        }

        /// <summary>
        /// Description
        /// </summary>
        public string Description => Resources.CustomMenuDescription;

        /// <summary>
        /// Small Icon
        /// </summary>
        public Icon SmallIcon => new Icon(Resources.CustomMenu, 16, 16);

        /// <summary>
        /// Large Icon
        /// </summary>
        public Icon LargeIcon => new Icon(Resources.CustomMenu, 32, 32);

        /// <summary>
        /// Name
        /// </summary>
        public string Name => Resources.CustomMenuName;
    }
}
