// Stand-in for the host platform: a placeholder reference of a library manager, by its placeholder
// name, and the item it resolves to (null: it resolves to nothing).
namespace _3S.ElreVia.LibManObject
{
    public interface IPlaceholderLibManItem4 : ILibManItem
    {
        string PlaceholderName { get; }

        ILibManItem EffectiveResolution { get; }
    }
}
