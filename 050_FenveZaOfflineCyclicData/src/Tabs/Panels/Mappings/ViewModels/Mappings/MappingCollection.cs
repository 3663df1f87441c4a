/*
 * Makes a mapping row that is also an editable list of child mapping rows, backed by a private
 * list. Owner id and selectability set on the collection are copied to every child present at that
 * moment. Size is the sum over the selected children. The address shows either a single address or
 * a first-to-last range. Adding, inserting or replacing children raises no notifications and
 * subscribes to nothing, so subclasses attach their own handlers after building their children.
 */
using FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Devices;
using System;
using System.Linq;
using System.Collections.Generic;

namespace FenveZa.OfflineCyclicData.Tabs.Panels.Mappings.ViewModels.Mappings
{
    public class MappingCollection : MappingBaseViewModel, System.Collections.Generic.IList<MappingBaseViewModel>
    {
        private List<MappingBaseViewModel> _mappings = new List<MappingBaseViewModel>();

        /// <summary>
        /// Overriden size for collections.
        /// </summary>
        public override int Size => this.Where(c => c.IsSelected).Aggregate(0, (current, c) => current + c.Size);

        public MappingCollection(DeviceViewModel parent, string type, string name)
            : base(parent, type, name)
        {
            // Collections are always selectable as a group.
            IsSelectable = true;
        }

        public IEnumerator<MappingBaseViewModel> GetEnumerator()
        {
            return _mappings.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _mappings.GetEnumerator();
        }

        public void Add(MappingBaseViewModel item)
        {
            _mappings.Add(item);
        }

        public void Clear()
        {
            _mappings.Clear();
        }

        public bool Contains(MappingBaseViewModel item)
        {
            return _mappings.Contains(item);
        }

        public void CopyTo(MappingBaseViewModel[] array, int arrayIndex)
        {
            _mappings.CopyTo(array, arrayIndex);
        }

        public bool Remove(MappingBaseViewModel item)
        {
            return _mappings.Remove(item);
        }

        public int Count
        {
            get { return _mappings.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(MappingBaseViewModel item)
        {
            return _mappings.IndexOf(item);
        }

        public void Insert(int index, MappingBaseViewModel item)
        {
            _mappings.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _mappings.RemoveAt(index);
        }

        public MappingBaseViewModel this[int index]
        {
            get { return _mappings[index]; }

            set { _mappings[index] = value; }
        }

        public override Guid OwnerGuid
        {
            get { return base.OwnerGuid; }

            set
            {
                base.OwnerGuid = value;

                // Only children present at this moment get the new owner; children added later
                // keep their own.
                foreach (var mapping in this)
                {
                    mapping.OwnerGuid = value;
                }
            }
        }

        public override string Address
        {
            get
            {
                if (IsSelected)
                {
                    // A collection whose selected sizes add up to exactly one word shows a single
                    // address.
                    if (RequiredMappings == 1)
                    {
                        return base.Address;
                    }

                    try
                    {
                        if (IsEasyModeMapping) 
                        {
                            var selectedMappings = this.Count(i => i.IsSelected);
                            // Three selected children give "EasyModeMappings (3)", and one gives
                            // "EasyModeMapping".
                            var mult = selectedMappings > 1 ? "s (" + selectedMappings.ToString() + ")" : string.Empty;
                            return selectedMappings > 0 ? "EasyModeMapping" + mult : Dashes;
                        }
                        // Shows a range like "12.034 to 12.036" from the first and last selected
                        // child.
                        var start = this.First(i => i.IsSelected).Address;
                        var end = this.Last(i => i.IsSelected).Address;
                        return start + " to " + end;
                    }
                    catch (Exception)
                    {//gap in mappings, e.g. not all pay modules selected
                        // First and Last throw when no child is selected, and that case ends here.
                        return Dashes;
                    }
                }
                else
                {
                    return Dashes;
                }
            }
        }

        public override bool CanSelect
        {
            get { return base.CanSelect; }
            set
            {
                foreach (var mapping in this)
                {
                    // Children are updated before the collection's own flag.
                    mapping.CanSelect = value;
                }
                base.CanSelect = value;
            }
        }
    }
}
