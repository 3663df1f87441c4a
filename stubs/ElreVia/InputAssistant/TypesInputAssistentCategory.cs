// Stand-in for the host platform: an input-assistant category that lists the items it is given.
using System;

namespace _3S.ElreVia.InputAssistant
{
    /// <summary>
    /// Returns its given items (null: none) for any query; flags read false, SetFlag ignores input.
    /// </summary>
    public class TypesInputAssistentCategory : IInputAssistantCategory2
    {
        private readonly IInputAssistantItem[] _items;

        public TypesInputAssistentCategory(string stName, IInputAssistantItem[] items)
        {
            Name = stName;
            _items = items ?? new IInputAssistantItem[0];
        }

        public string Name { get; }

        public bool EnableStructuredView => false;

        public bool Sorted => false;

        public IInputAssistantItem[] GetItems(bool bStructuredView, int nProjectHandle, Guid objectGuid) => _items;

        public bool IsEmpty(int nProjectHandle, Guid objectGuid) => _items.Length == 0;

        public bool GetFlag(CategoryFlags cfFlag) => false;

        public void SetFlag(CategoryFlags cfFlags, bool bSetTrue)
        {
        }
    }
}
