/*
 * Stores parameter instances in a CollectionBase, with typed add, insert, remove and indexer
 * members that go through its List view; ShallowCopy builds a second list over the same instance
 * objects.
 */
using System.Collections;
using System.Collections.Generic;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.TaskConfig;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    // PRQA S 1211 L500
    [StorageVersion("1.9.3.2")]
    [TypeGuid("{85EB1F1B-05B5-49CD-A650-4DE617403103}")]
    public class ParamInstanceList : CollectionBase, IParamInstanceList
    {
        #region Methods
        public int Add(IParamInstance parameter)
        {
            // Returns the zero-based index the parameter landed at, which is the count before the
            // add.
            return List.Add(parameter);
        }
        public IParamInstance AddNewParameter()
        {
            return null;
        }
        public IParameterBase FindParameter(string name)
        {
            return null;
        }
        public void Insert(int nIndex, IParamInstance parameter)
        {
            List.Insert(nIndex, parameter);
        }
        public void Remove(IParamInstance parameter)
        {
            List.Remove(parameter);
        }
        public IParamInstanceList ShallowCopy()
        {
            ParamInstanceList ret = new ParamInstanceList();
            // The copy has its own list, so adding or removing there leaves this one unchanged,
            // yet both hold the same parameter objects; filling InnerList directly skips
            // CollectionBase's insert hooks.
            ret.InnerList.AddRange(this.List);
            return ret;
        }
        #endregion
        #region Properties
        public IParamInstance this[int nIndex]
        {
            get
            {
                return (IParamInstance)List[nIndex];
            }
            set
            {
                List[nIndex] = value;
            }
        }
        #endregion
    }
}
