// Stand-in for the host platform: reads the paint commands of a command buffer.
using _3S.ElreVia.VisualEditor;

namespace _3S.ElreVia.VisualElem
{
    public interface ICommandReaderUtility
    {
        /// <summary>The buffer that ReadOnlineCommands reads from now on.</summary>
        void Initialize(ICommandBuffer commandBuffer);

        /// <summary>The paint commands of the buffer, in their order.</summary>
        IVisualPaintCommand[] ReadOnlineCommands();
    }
}
