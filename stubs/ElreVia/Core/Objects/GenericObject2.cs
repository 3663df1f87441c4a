// Stand-in for the host platform: base class of the storable objects; their fields marked
// [DefaultSerialization] are what the host's storage writes and reads (Host.ObjectArchive).
namespace _3S.ElreVia.Core.Objects
{
    public abstract class GenericObject2
    {
    }
}
