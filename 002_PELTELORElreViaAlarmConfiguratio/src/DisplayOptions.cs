/*
 * Holds how an alarm is drawn in one state: font name, size, style and colour, optional background
 * and transparency colours, a bitmap reference and a transparency flag. Colours are kept as ARGB
 * integers and rebuilt on read. The alarm class reads FontName and BitmapID for each alarm state
 * to gather the fonts and images an application needs.
 */
using System;
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{ 	    
    [TypeGuid("{74597755-018F-4257-A457-2C597F62CF72}")]
    [StorageVersion("3.4.3.0")]
    sealed class DisplayOptions : GenericObject2, IDisplayOptions
    {
        #region Attributes
        [DefaultSerialization("FontName")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private String _stFontName;
        [DefaultSerialization("FontSize")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private float _fFontSize;
        [DefaultSerialization("FontStyleFlags")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private FontStyleFlags _fontStyleFlags = 0;
        /// <summary>
        /// The colour is packed as an ARGB int, so the default black is stored as the number
        /// 0xFF000000, not as a named colour.
        /// </summary>
        [DefaultSerialization("FontColor")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private int _iFontColor = System.Drawing.Color.Black.ToArgb();
        /// <summary>
        /// Null means no background colour is set, which a NullableColor wrapper keeps apart from
        /// every real colour.
        /// </summary>
        [DefaultSerialization("BackgroundColor")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private INullableColor _backgroundColor = null;
        [DefaultSerialization("Bitmap")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private String _stBitmapID;
        [DefaultSerialization("Transparent")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private bool _bTransparent;
        [DefaultSerialization("TransparentColor")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private INullableColor _transparentColor = null;
        #endregion

        #region Properties
        /// <summary>
        /// If the name is null or empty, the alarm class skips this state when it collects fonts,
        /// so the size and style have no effect there.
        /// </summary>
        public string FontName
        {
            get
            {
                return _stFontName;
            }
            set
            {
                _stFontName = value;
            }
        }

        public float FontSize
        {
            get
            {
                return _fFontSize;
            }
            set
            {
                _fFontSize = value;
            }
        }

        public FontStyleFlags Style
        {
            get
            {
                return _fontStyleFlags;
            }
            set
            {
                _fontStyleFlags = value;
            }
        }

        public Color FontColor
        {
            get
            {
                // The colour is rebuilt from ARGB and so carries no known-colour name: comparing
                // it with Color.Black through == gives false, while comparing the ToArgb values
                // matches.
                return Color.FromArgb(_iFontColor);
            }
            set
            {
                _iFontColor = value.ToArgb();
            }
        }

        public INullableColor BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
            set
            {
                _backgroundColor = value;
            }
        }

        /// <summary>
        /// The alarm class splits this value on dots. One part names an image in the single global
        /// image pool, two parts are read as pool name then image ID, and any other count finds no
        /// image. An empty value means no bitmap.
        /// </summary>
        public String BitmapID
        {
            get
            {
                return _stBitmapID;
            }
            set
            {
                _stBitmapID = value;
            }
        }

        public bool Transparent
        {
            get
            {
                return _bTransparent;
            }
            set
            {
                _bTransparent = value;
            }
        }

        public INullableColor TransparentColor
        {
            get
            {
                return _transparentColor;
            }
            set
            {
                _transparentColor = value;
            }
        }
        #endregion
    }
}
