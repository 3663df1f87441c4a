using System.Collections;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// A complex input of an element: an input function block that the element type offers
	/// (<see cref="IVisualElementIdentification.AvailableInputs"/>), with its description tree and
	/// the tables of its properties.
	/// </summary>
	internal sealed class ComplexInput : IComplexInput
	{
		private ComplexInput(string stImplementationName, TypeNodeTree descriptionTree)
		{
			ImplementationName = stImplementationName;
			Name = stImplementationName;
			DescriptionTree = descriptionTree;
		}

		/// <summary>The name it is shown by.</summary>
		public string Name { get; private set; }

		/// <summary>The function block that implements it.</summary>
		internal string ImplementationName { get; }

		internal TypeNodeTree DescriptionTree { get; }

		ITypeNodeTree IComplexInput.DescriptionTree => DescriptionTree;

		/// <summary>Configured: its function block is known, so the element's code calls it.</summary>
		internal bool IsConfigured => DescriptionTree.TypeNodes.Length > 0;

		internal Hashtable PropertyItem2TypeNodeIdTable { get; set; } = new Hashtable();

		internal Hashtable Object2PropertyNodeTable { get; set; } = new Hashtable();

		/// <summary>The complex input that the repository describes, its tree from the function block's signature.</summary>
		internal static ComplexInput CreateComplexInput(IVisualElementInputInformation inputInfo)
		{
			var sign = LanguageModelUtilities.FindSignatureGlobally(inputInfo.TypeName);
			var input = new ComplexInput(inputInfo.TypeName, sign != null ? new TypeNodeTree(sign) : new TypeNodeTree());
			if (inputInfo is IVisualElementInputInformation5 inputInfo5)
				input.UpdateLocalization(inputInfo5);
			return input;
		}

		internal void UpdateLocalization(IVisualElementInputInformation5 inputInfo)
		{
			if (!string.IsNullOrEmpty(inputInfo.LocalizedName))
				Name = inputInfo.LocalizedName;
		}

		string IComplexInput.ImplementationName => ImplementationName;
	}
}
