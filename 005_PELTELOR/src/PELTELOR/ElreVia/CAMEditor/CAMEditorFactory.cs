/*
 * Registers the CAM editor with the host as a modeless editor view factory: it creates CAMEditor
 * views for any object whose interface type is assignable to ICAMObject and supplies the name,
 * description and embedded-resource icons shown for it. TypeGuid reads the GUID from this class's
 * own attribute by reflection.
 */
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.CAMEditor
{
    [TypeGuid("{75EB7CCB-3892-405d-8F22-5AC2B2CE24B6}")]
    public class CAMEditorFactory : IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            return new CAMEditor();
        }

        /// <summary>
        /// Embedded object types are ignored; only the main interface type decides.
        /// </summary>
        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            return typeof(_3S.ElreVia.CAMObject.ICAMObject).IsAssignableFrom(objectItfType);
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.CAMEditor.Resources.CAMObjectLarge.ico");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), @"PELTELOR.ElreVia.CAMEditor.Resources.CAMObjectSmall.ico");
            }
        }

        public string Description
        {
            get { return Strings.CamEditorFactory_Description; }
        }

        public string Name
        {
            get { return Strings.CamEditorFactory_Name; }
        }

        public static Guid TypeGuid
        {
            get
            {
                // Index 0 exists because the TypeGuid attribute is applied to this class.
                return ((TypeGuidAttribute)typeof(CAMEditorFactory).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
            }
        }

        #endregion
    }
}
