// Stand-in for the host platform: a category of the input assistant.
using System;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory
    {
        string Name { get; }

        bool EnableStructuredView { get; }

        /// <summary>The items the category lists for the object the assistant is asked for.</summary>
        IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid);
    }
}
