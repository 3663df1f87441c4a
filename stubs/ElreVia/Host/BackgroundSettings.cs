// Stand-in for the host platform: a visualization's background (a colour, a named colour of its style, an image
// of the image pools, a gradient), stored with the visualization.
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.VisualObject;

namespace _3S.ElreVia.Host
{
    /// <summary>
    /// Stores the background choices in fields marked for DefaultSerialization under the given
    /// names; BackgroundGradient is an auto-property and carries no such attribute.
    /// </summary>
    [TypeGuid("{5D1C2B7A-3E94-4F08-9A61-B2C47E8D0F15}")]
    public class BackgroundSettings : GenericObject2, IBackgroundSettings2
    {
        [DefaultSerialization("UseBackgroundColor")]
        private bool _bUseBackgroundColor;

        [DefaultSerialization("BackgroundColor")]
        private int _nBackgroundColor;

        [DefaultSerialization("UseBackgroundBitmap")]
        private bool _bUseBackgroundBitmap;

        [DefaultSerialization("BackgroundBitmapId")]
        private string _stBackgroundBitmapId = string.Empty;

        [DefaultSerialization("NamedBackgroundColor")]
        private object[] _namedBackgroundColor;

        [DefaultSerialization("UseBackgroundGradient")]
        private bool _bUseBackgroundGradient;

        public bool UseBackgroundColor { get => _bUseBackgroundColor; set => _bUseBackgroundColor = value; }

        public int BackgroundColor { get => _nBackgroundColor; set => _nBackgroundColor = value; }

        public bool UseBackgroundBitmap { get => _bUseBackgroundBitmap; set => _bUseBackgroundBitmap = value; }

        public string BackgroundBitmapId { get => _stBackgroundBitmapId; set => _stBackgroundBitmapId = value; }

        public object[] NamedBackgroundColor { get => _namedBackgroundColor; set => _namedBackgroundColor = value; }

        public bool UseBackgroundGradient { get => _bUseBackgroundGradient; set => _bUseBackgroundGradient = value; }

        public IGradientInfo BackgroundGradient { get; set; }
    }
}
