/*
 * Wraps one colour as an ARGB integer, so that an INullableColor reference can be null to mean no
 * colour.
 */
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    [TypeGuid("{84255286-54EC-4629-81D9-97CE65442B29}")]
    [StorageVersion("3.4.3.0")]
    sealed class NullableColor : GenericObject2, INullableColor
    {
        [DefaultSerialization("FontName")]
        [StorageVersion("3.4.3.0")]
        [DefaultDuplication(DuplicationMethod.Plain)]
        private int _iColor = 0;

        #region INullableColor Members

        /// <summary>
        /// The default field value 0 reads back as Color.FromArgb(0), which is black with alpha 0;
        /// Color.Red is stored as -65536.
        /// </summary>
        public Color Color
        {
            get
            {
                return Color.FromArgb(_iColor);
            }
            set
            {
                _iColor = value.ToArgb();
            }
        }

        #endregion
    }
}
