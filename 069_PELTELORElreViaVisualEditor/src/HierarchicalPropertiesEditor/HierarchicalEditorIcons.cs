/*
 * Loads three embedded icon resources once, at class initialization, and returns the same shared
 * bitmap instances. Each getter stamps its bitmap's Tag with a MappingType on every call, so
 * consumers can recover the mapping kind from the image.
 */
using _3S.ElreVia.UtilitiesContrib;
using _3S.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.HierarchicalPropertiesEditor
{
    static class HierarchicalEditorIcons
    {
        /// <summary>
        /// If LoadBitmap throws, the first access to this class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly System.Drawing.Bitmap CreateNew =
            ResourceHelper.LoadBitmap(typeof(HierarchicalEditorIcons), @"PELTELOR.ElreVia.VisualEditor.Resources.CreateNewVariable.ico");

        private static readonly System.Drawing.Bitmap MapToExisting =
            ResourceHelper.LoadBitmap(typeof(HierarchicalEditorIcons), @"PELTELOR.ElreVia.VisualEditor.Resources.MapToExistingVariable.ico");

        private static readonly System.Drawing.Bitmap CreateNewVarInOut =
            ResourceHelper.LoadBitmap(typeof(HierarchicalEditorIcons), @"PELTELOR.ElreVia.VisualEditor.Resources.CreateNewVarInOut.ico");

        internal static System.Drawing.Bitmap GetCreateNew()
        {
            // Tag is set on the shared instance, so all callers receive the same object, and
            // changes to it are seen by every user.
            CreateNew.Tag = MappingType.CreateNew;
            return CreateNew;
        }

        internal static System.Drawing.Bitmap GetMapToExisting()
        {
            MapToExisting.Tag = MappingType.MapToExisting;
            return MapToExisting;
        }

        internal static System.Drawing.Bitmap GetCreateNewVarInOut()
        {
            CreateNewVarInOut.Tag = MappingType.CreateNewVarInOut;
            return CreateNewVarInOut;
        }


    }
}
