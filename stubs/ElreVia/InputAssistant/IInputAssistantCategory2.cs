// Stand-in for the host platform: an input-assistant category with flags, that tells whether it lists anything.
using System;

namespace _3S.ElreVia.InputAssistant
{
    public interface IInputAssistantCategory2 : IInputAssistantCategory
    {
        bool Sorted { get; }

        bool GetFlag(CategoryFlags cfFlag);

        void SetFlag(CategoryFlags cfFlags, bool bSetTrue);

        bool IsEmpty(int nProjectHandle, Guid objectGuid);
    }
}
