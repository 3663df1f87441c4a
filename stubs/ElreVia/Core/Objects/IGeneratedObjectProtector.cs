// Stand-in for the host platform: a generated object and its protection.
using System;

namespace _3S.ElreVia.Core.Objects
{
    public interface IGeneratedObjectProtector
    {
        /// <summary>Sets the argument's Exception where the editor may not change the (generated) object.</summary>
        void CheckPermissionToModify(IEditor editor, MetaObjectCancelEventArgs e);
    }
}
