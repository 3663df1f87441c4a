using System;

using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Factory Class for the InputActionData renderer.
	/// </summary>
	/// <remarks>
	/// NoDoc
	/// </remarks>
	public class GenericInputActionRendererFactory : _3S.ElreVia.PropertyView.IPropertyViewRendererFactory
	{
		#region IPropertyViewRendererFactory Members

		/// <remarks>
		/// NoDoc
		/// </remarks>
		public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
		{
			// The guid is ignored; every request gets the one shared renderer instance.
			return GenericInputActionTreeTableViewRenderer.GenericRenderer;
		}

		#endregion
	}
}
