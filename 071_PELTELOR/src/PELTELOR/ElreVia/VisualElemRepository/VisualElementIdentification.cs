using System;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	/// <summary>
	/// An element as the repository installs it: the function block of a library that carries the
	/// attribute 'VisualElement' (its attribute 'Name' gives the name shown, else the block's name).
	/// </summary>
	internal class VisualElementIdentification : IVisualElementIdentification6
	{
		public VisualElementIdentification(ISignature signElement, string stInstallationLibrary, string[] stsAdditionalLibraries)
			: this(signElement.OrgName ?? signElement.Name,
				  string.IsNullOrEmpty(signElement.GetAttributeValue(Attributes.ElementName)) ? signElement.OrgName ?? signElement.Name : signElement.GetAttributeValue(Attributes.ElementName),
				  stInstallationLibrary, stsAdditionalLibraries, null)
		{
		}

		internal VisualElementIdentification(string stTypeName, string stName, string stInstallationLibrary, string[] stsAdditionalLibraries, IRepositorySource source)
		{
			TypeName = stTypeName;
			Name = stName;
			InstallationLibrary = stInstallationLibrary;
			AdditionalLibraries = stsAdditionalLibraries ?? new string[0];
			Source = source;
		}

		public string TypeName { get; }

		public string Name { get; }

		public string InstallationLibrary { get; }

		public string[] AdditionalLibraries { get; }

		public IRepositorySource Source { get; }

		/// <summary>The repository installs an element's function block alone: no sub-elements.</summary>
		public string[] SubElementTypes => new string[0];

		/// <summary>An element brings no icon of its own here: the list shows the default image.</summary>
		public System.Drawing.Icon[] SmallIcons => new System.Drawing.Icon[0];

		/// <summary>Nor complex inputs of its own.</summary>
		public IVisualElementInputInformation[] AvailableInputs => new IVisualElementInputInformation[0];

		public string SubElementMember => null;

		/// <summary>The repository keeps one name of an element.</summary>
		public string LocalizedName => Name;

		public string Description => null;

		/// <summary>The element as a line of the source's element file.</summary>
		internal string ToLine() => string.Join("\t", TypeName, Name, InstallationLibrary, string.Join(";", AdditionalLibraries));

		internal static VisualElementIdentification FromLine(string stLine, IRepositorySource source)
		{
			string[] fields = stLine.Split('\t');
			return new VisualElementIdentification(fields[0], fields[1], fields[2], fields[3].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries), source);
		}

		public override string ToString() => Name + " (" + TypeName + ", " + InstallationLibrary + ")";
	}
}
