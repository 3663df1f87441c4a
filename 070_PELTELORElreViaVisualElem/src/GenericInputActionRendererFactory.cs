using System;

using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Factory Class for the InputActionData renderer.
	/// </summary>
	/// <remarks>
	/// NoDoc
	/// </remarks>
	public class GenericInputActionRendererFactory : PELTELOR.ElreVia.PropertyView.IPropertyViewRendererFactory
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
