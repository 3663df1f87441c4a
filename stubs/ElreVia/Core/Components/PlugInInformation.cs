// Stand-in for the host platform: what the plug-in cache knows of one plug-in.
namespace _3S.ElreVia.Core.Components
{
    public class PlugInInformation
    {
        public PlugInInformation(PlugInName name, string title, string description, string company, string location)
        {
            Name = name;
            Title = title;
            Description = description;
            Company = company;
            Location = location;
        }

        public PlugInName Name { get; }

        public string Title { get; }

        public string Description { get; }

        public string Company { get; }

        public string Location { get; }

        /// <summary>Empty for a plug-in that carries no licence protection.</summary>
        public string[] LicenseProtectionData { get; set; } = new string[0];

        public string[] AlternativeLicenseProtectionData { get; set; }

        /// <summary>The plug-in's components.</summary>
        public TypeInformation[] TypeInfos { get; set; } = new TypeInformation[0];

        /// <summary>The resource of the plug-in's licence agreement; null when it has none.</summary>
        public string LicenseAgreementResourceName { get; set; }
    }
}
