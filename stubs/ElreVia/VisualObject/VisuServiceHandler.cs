// Stand-in for the host platform: the controller's visualization service as the programming system uses it. The
// device stand-ins run no visualization, so no client is ever registered on them and removing one finds none.
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.VisualObject
{
    public class VisuServiceHandler
    {
        private readonly IOnlineDevice _device;

        public VisuServiceHandler(IOnlineDevice device)
        {
            _device = device;
        }

        /// <summary>Removes the visualization client (its extern id) from the device; false: the device has no such client.</summary>
        public bool RemoveClient(uint externId) => false;
    }
}
