using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
// using _3S.ElreVia.Core.UIServices; // host namespace that nothing here uses (the stand-in has no type in it)
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.CustomMenus.Exceptions;
// using FenveZa.Parameters.CheckReadWrite; // library namespace that nothing here uses (its stand-in has no type in it)
using FenveZa.Parameters.Values;

namespace FenveZa.Elrevia.Plugins.CustomMenus
{
   /// <summary>
   /// Holds the fixed limits used when menus and their parameters are added or imported.
   /// </summary>
   public class CustomMenuInfo
    {
        #region Constants
        /// <summary>
        /// Max mode number
        /// </summary>
        public static ushort MaximumModeNumber { get { return 4; } }
        /// <summary>
        /// Unlike the other members this is a writable static field, so any code can change it for
        /// every menu.
        /// </summary>
        public static int Offset = 0;
        /// <summary>
        /// Max allowed number of menu params to allow adding new or import.
        /// </summary>
        public static int MaxMenuParameters { get { return 255; } }

        /// <summary>
        /// A lower cap than MaxMenuParameters; from the name it applies to extended menus.
        /// </summary>
        public static int ExtendedMenusMaxParameters { get { return 50; } }

        /// <summary>
        /// The max number of decimal places supported.
        /// </summary>
        public static int MaxDecimalPlacesSupported { get { return 6; } }

        #endregion
    }
}
