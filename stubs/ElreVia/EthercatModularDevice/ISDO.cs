// Stand-in for the host platform: a service data object written to the device at start-up.
namespace _3S.ElreVia.EthercatModularDevice
{
    public interface ISDO : IDictionaryObject
    {
        /// <summary>Written with complete access: all subindices at once.</summary>
        bool IsCompleteAccess { get; }

        object Data { get; }
    }
}
