using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>A signature read as a visual element: valid when it carries the attribute 'VisualElement'.</summary>
	internal class VisualElementSignatureWrapper
	{
		private readonly ISignature _signature;

		public VisualElementSignatureWrapper(ISignature signature)
		{
			_signature = signature;
		}

		public bool Valid => _signature != null && _signature.HasAttribute(Attributes.VisualElement);
	}
}
