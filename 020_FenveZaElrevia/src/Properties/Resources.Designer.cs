namespace FenveZa.ElreVia.DralaTia.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the strings and images of the controls (Resources.resx).
    /// </summary>
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FenveZa.ElreVia.DralaTia.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CTTaskObjectEditor_IntervalMultipleError => ResourceManager.GetString("CTTaskObjectEditor_IntervalMultipleError", resourceCulture);

        internal static string CTTaskObjectEditor_InvalidPositionIntervalTime => ResourceManager.GetString("CTTaskObjectEditor_InvalidPositionIntervalTime", resourceCulture);

        internal static string CTTaskObjectEditor_InvalidResolution => ResourceManager.GetString("CTTaskObjectEditor_InvalidResolution", resourceCulture);

        internal static string CTTaskObjectEditor_InvalidTime => ResourceManager.GetString("CTTaskObjectEditor_InvalidTime", resourceCulture);

        internal static string CTTaskObjectEditor_MaxInterval => ResourceManager.GetString("CTTaskObjectEditor_MaxInterval", resourceCulture);

        internal static string CTTaskObjectEditor_MinInterval => ResourceManager.GetString("CTTaskObjectEditor_MinInterval", resourceCulture);

        internal static string CTTaskObjectEditor_SetObject_InvalidMaximum => ResourceManager.GetString("CTTaskObjectEditor_SetObject_InvalidMaximum", resourceCulture);

        internal static string CTTaskObjectEditor_SetObject_InvalidMinimum => ResourceManager.GetString("CTTaskObjectEditor_SetObject_InvalidMinimum", resourceCulture);

        internal static System.Drawing.Bitmap Clear => (System.Drawing.Bitmap)ResourceManager.GetObject("Clear", resourceCulture);

        internal static System.Drawing.Bitmap Close => (System.Drawing.Bitmap)ResourceManager.GetObject("Close", resourceCulture);

        internal static System.Drawing.Bitmap Close_Icon => (System.Drawing.Bitmap)ResourceManager.GetObject("Close_Icon", resourceCulture);

        internal static System.Drawing.Bitmap IPInputBoxBgnd => (System.Drawing.Bitmap)ResourceManager.GetObject("IPInputBoxBgnd", resourceCulture);

        internal static System.Drawing.Bitmap Info_Icon => (System.Drawing.Bitmap)ResourceManager.GetObject("Info_Icon", resourceCulture);

        internal static System.Drawing.Bitmap Maximise => (System.Drawing.Bitmap)ResourceManager.GetObject("Maximise", resourceCulture);

        internal static System.Drawing.Bitmap Minimise => (System.Drawing.Bitmap)ResourceManager.GetObject("Minimise", resourceCulture);

        internal static System.Drawing.Bitmap Restore => (System.Drawing.Bitmap)ResourceManager.GetObject("Restore", resourceCulture);

        internal static System.Drawing.Bitmap Search => (System.Drawing.Bitmap)ResourceManager.GetObject("Search", resourceCulture);
    }
}
