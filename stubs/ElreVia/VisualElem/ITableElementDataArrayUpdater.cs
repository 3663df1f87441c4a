// Stand-in for the host platform: a visual element interface.
using System;

namespace _3S.ElreVia.VisualElem
{
    public interface ITableElementDataArrayUpdater
    {
        /// <summary>The declaration of the array that the table element shows changed since its data array was made.</summary>
        bool HasArrayDeclarationChanged(IVisualElem elem, System.Guid objectGuid);

        void UpdateDataArray(IVisualElem elem, System.Guid objectGuid);
    }
}
