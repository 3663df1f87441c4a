using System.Drawing;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	// note: the .net gdi invalidation core does not want to deal with huge number of rectangles
	// => collect rectangles that were valid during monitoring
	// and invalidate at once after real paint idle.
	internal class InvalidationHelper
	{
		private int _iCount;

		public void AddInvalidRectangle(Rectangle r)
		{
			_iCount++;
		}

		public void DoEditorInvalidation(VisualEditor ed)
		{
			if (_iCount > 0)
			{
				ed.Invalidate();
				Reset();
			}
		}

		public void Reset()
		{
			_iCount = 0;
		}

		public void NotifyAfterRealPaint()
		{
		}
	}
}
