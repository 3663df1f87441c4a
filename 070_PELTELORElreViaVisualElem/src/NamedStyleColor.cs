using System;
using System.Diagnostics;
using System.Drawing;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Persisted as ARGB integer plus canonical name; the Color field itself is not stored
	/// directly.
	/// </summary>
	[TypeGuid("{FA491DB2-51FF-4bc1-9CD0-CE8C94FF6216}")]
	[StorageVersion("3.4.4.0")]
	[DebuggerDisplay("NamedStyleColor {_stCanonicalName}: {_color}")]
	public class NamedStyleColor : GenericObject2, INamedStyleColor2, INamedStyleColor, INamedStyleObject
	{
		Color _color;
		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("CanonicalName")]
		[StorageVersion("3.4.4.0")]
		string _stCanonicalName;

		[DefaultDuplication(DuplicationMethod.Deep)]
		[DefaultSerialization("Color")]
		[StorageVersion("3.4.4.0")]
		int SerializeColor
		{
			get
			{
				// ToArgb drops the colour's name, so after a round trip a named or known colour
				// comes back as a plain ARGB value.
				return this._color.ToArgb();
			}
			set
			{
				this._color = Color.FromArgb(value);
			}
		}

		public NamedStyleColor()
		{
		}

		public NamedStyleColor(Color c, string stCanonicalName)
		{
			if (stCanonicalName == null)
				throw new ArgumentNullException("stCanonicalName");

			this._color = c;
			this._stCanonicalName = stCanonicalName;
		}

		#region INamedStyleColor2

		/// <summary>
		/// return the color that was used for initialization. This could be a "septcial" color (e.g. Color.FromArgb(0,0,0,1) == Transparent, which
		/// have a different Name and are not "equal" to other colors as defined by the equals operator. This value is mandatory and initialized in the constructors.
		/// </summary>
		public Color OriginalColor
		{
			get
			{
				return this._color;
			}
		}

		/// <summary>
		/// Returns a color that should be used if a NamedColor could not be resolved (e.g. via a style).
		/// </summary>
		public object FallbackValue
		{
			get
			{
				// Returned as unsigned so that opaque colours, whose alpha byte sets the sign bit,
				// stay positive; e.g. opaque black gives 0xFF000000.
				return (uint)this._color.ToArgb();
			}
		}

		/// <summary>
		/// Returns something unique (e.g. a file-relativ path for styles.
		/// </summary>
		public string CanonicalName
		{
			get
			{
				return this._stCanonicalName;
			}
		}

		#region internal setter for deserialization

		/// <summary>
		/// Accepts null, unlike the constructor which rejects a null name.
		/// </summary>
		public void SetCanonicalName(string stCanonincalName)
		{
			this._stCanonicalName = stCanonincalName;
		}

		public void SetFallbackColor(Color FallbackColor)
		{
			this._color = FallbackColor;
		}

		#endregion
		#endregion

		#region ToString
		public override string ToString()
		{
			return string.Format("{0}, {1}", this.CanonicalName, this.OriginalColor);
		}
		#endregion
	}
}
