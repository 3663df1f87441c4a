// Stand-in for the host platform: the image pool's input assistance.
using System;

namespace _3S.ElreVia.ImagePool
{
    public interface IImagePoolInputAssistantHelper
    {
    }
}
