/*
 * Device category named and described as "Encoders", numbered from the Mcs encoders identifier;
 * its small icon is null, so the inherited large icon is also null.
 */
namespace FenveZa.Elrevia.Plugins.DeviceSupport.DeviceCategories
{
    using _3S.ElreVia.Core.Components;
    using FenveZa.MachineControlStudio.Common.Identifiers;

    [TypeGuid("{A412521A-CFD3-4F76-BE91-4AD210CB718D}")]
    public class EncodersCategory : DeviceCategoryBase
    {
        public override int Category => DeviceCategories.Mcs.Encoders;

        public override string Description => "Encoders";

        public override string Name => "Encoders";

        public override System.Drawing.Icon SmallIcon => null;
    }
}
