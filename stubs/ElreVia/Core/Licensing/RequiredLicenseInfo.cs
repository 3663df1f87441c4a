// Stand-in for the host platform: a licence that a plug-in needs and that was not found.
namespace _3S.ElreVia.Core.Licensing
{
    public class RequiredLicenseInfo
    {
        public RequiredLicenseInfo(uint baseCode, uint featureMap, string title, string description, string company, string licenseTitle, string licenseDescription, bool optional)
        {
            BaseCode = baseCode;
            FeatureMap = featureMap;
            Title = title;
            Description = description;
            Company = company;
            LicenseTitle = licenseTitle;
            LicenseDescription = licenseDescription;
            Optional = optional;
        }

        public uint BaseCode { get; }

        public uint FeatureMap { get; }

        public string Title { get; }

        public string Description { get; }

        public string Company { get; }

        public string LicenseTitle { get; }

        public string LicenseDescription { get; }

        public bool Optional { get; }

        public override string ToString() => $"{Company} {Title}: missing licence {LicenseTitle} (product code {BaseCode}, feature map {FeatureMap})";
    }
}
