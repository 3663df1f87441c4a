using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>An element's font size: an expression and its unit (written from the font size editor that makes it).</summary>
	public class FontSizeObject : GenericObject, IFontSizeObject
	{
		[DefaultSerialization("Expression")]
		[StorageVersion("3.5.9.30")]
		private string _stExpression = string.Empty;

		[DefaultSerialization("Unit")]
		[StorageVersion("3.5.9.30")]
		private string _stUnit = string.Empty;

		public FontSizeObject()
		{
		}

		public FontSizeObject(string stExpression, string stUnit)
		{
			_stExpression = stExpression ?? string.Empty;
			_stUnit = stUnit ?? string.Empty;
		}

		public string Expression => _stExpression;

		public string Unit => _stUnit;

		public override string ToString() => _stExpression;
	}
}
