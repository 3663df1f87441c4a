// Stand-in for the host platform: an item the input assistant lists (a variable, a text, …).
using System.Drawing;
using _3S.ElreVia.Core.LanguageModel;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantItem
    {
        string Name { get; }

        string QualifiedName { get; }

        string Type { get; }

        Icon Icon { get; }

        IInputAssistantItem[] GetItems();

        bool GetFlag(ItemFlags itemFlag);

        IDirectVariable Address { get; }

        IPreCompileContext PreCompileContext { get; }
    }
}
