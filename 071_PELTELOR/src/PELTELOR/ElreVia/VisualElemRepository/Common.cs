using System.Drawing;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>
    /// Public helpers
    /// </summary>
    public abstract class Common
    {
        /// <summary>
        /// Name for built-in profiles from legacy visu libraries.
        /// </summary>
        public const string LegacyProfileName = "__legacy__";

        #region Icons

        /// <summary>
        /// Image resources. Do not rely on the garbage collector.
        /// </summary>
        public abstract class Icons
        {
            /// <summary>
            /// Library image (16*16) 
            /// </summary>
            public static readonly Icon LibrarySmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisualElementNode), "PELTELOR.ElreVia.VisualElemRepository.Resources.LibrarySmall.ico");
            /// <summary>
            /// Icon for visualization element (16*16)
            /// </summary>
            public static readonly Icon VisualElemSmall = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisualElementNode), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemSmall.ico");
            /// <summary>
            /// Icon for Visualization Element (32*32)
            /// </summary>
            public static readonly Icon VisualElemLarge = APEnvironment.Engine.ResourceManager.GetIcon(typeof(VisualElementNode), "PELTELOR.ElreVia.VisualElemRepository.Resources.VisualElemLarge.ico");
        }
        #endregion Icons

        #region Images
        /// <summary>
        /// Image resources.
        /// </summary>
        public abstract class Images
        {
            /// <summary>
            /// Library image (16*16) 
            /// </summary>
            public static readonly Image LibrarySmall = System.Drawing.Bitmap.FromHicon(Icons.LibrarySmall.Handle);
            /// <summary>
            /// Icon for visulization element (16*16)
            /// </summary>
            public static readonly Image VisualElemSmall = System.Drawing.Bitmap.FromHicon(Icons.VisualElemSmall.Handle);
            /// <summary>
            /// Icon for visualization element (32*32)
            /// </summary>
            public static readonly Image VisualElemLarge = System.Drawing.Bitmap.FromHicon(Icons.VisualElemLarge.Handle);
        }
        #endregion Images
    }
}
