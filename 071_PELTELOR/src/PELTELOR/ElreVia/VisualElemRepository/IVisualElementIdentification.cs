namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>A visual element as the repository has it installed.</summary>
	public interface IVisualElementIdentification
	{
		/// <summary>The element's type: the name of its function block.</summary>
		string TypeName { get; }

		/// <summary>The name it is shown by.</summary>
		string Name { get; }

		/// <summary>The library ("Title, Version (Company)") it was installed from.</summary>
		string InstallationLibrary { get; }

		/// <summary>The libraries needed beside it.</summary>
		string[] AdditionalLibraries { get; }

		/// <summary>The source it is installed in.</summary>
		IRepositorySource Source { get; }

		/// <summary>The types of the sub-elements it brings (shown as rows of their own).</summary>
		string[] SubElementTypes { get; }

		/// <summary>The member that selects the element's sub-element type; null where it has none.</summary>
		string SubElementMember { get; }

		/// <summary>Its small icons: its own, then one a sub-element type.</summary>
		System.Drawing.Icon[] SmallIcons { get; }

		/// <summary>The complex inputs it offers.</summary>
		IVisualElementInputInformation[] AvailableInputs { get; }
	}
}
