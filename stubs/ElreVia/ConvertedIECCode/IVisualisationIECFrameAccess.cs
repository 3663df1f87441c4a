// Stand-in for the host platform: a visualization of the integrated visualization whose frame instances are found by the frame element's identification.
namespace _3S.ElreVia.ConvertedIECCode
{
    public interface IVisualisationIECFrameAccess
    {
        IFrameElementBase FindFrameInstance(System.Guid guidFrameElement);
    }
}
