using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	/// <summary>
	/// Base of the complex-element initialization providers: the element served and the source position of
	/// the element in its visualization, which the generated code's position pragmas carry.
	/// </summary>
	public abstract class AbstractComplexInitialization
	{
		/// <summary>The element the provider serves (set by Initialize).</summary>
		protected IVisualElem _visuElem;

		/// <summary>The element's position in the visualization (set by SetSourcePosition; null before).</summary>
		protected VisualSourcePosition _position;

		/// <summary>The position the host gives the element (its element number in the low bits).</summary>
		public virtual void SetSourcePosition(long lPosition)
		{
			_position = new VisualSourcePosition();
			_position.Position = lPosition;
		}

		/// <summary>The type guid of the provider.</summary>
		protected abstract string TypeGuid { get; }
	}
}
