// Stand-in for the host platform: an input-assistant item with its image, address and origin.
using System.Drawing;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem3 : IInputAssistantItem2
    {
        Image Image { get; }

        bool GetFlag(ItemFlags itemFlag);

        string GVLPrefix { get; }

        IDirectVariable Address { get; }

        IPreCompileContext PreCompileContext { get; }

        string Namespace { get; }

        string Origin { get; }
    }
}
