/*
 * Holds current and default data images as byte arrays keyed by int, a symbolic flag, and a
 * SetToDefault operation.
 */
namespace PELTELOR.ElreVia.DeviceEditorSercos3 
{
    #region using

    using System.Collections.Generic;

    #endregion

    internal interface IUsrPrmContainer
    {
        Dictionary<int, byte[]> DataImage { get; set; }
        Dictionary<int, byte[]> DefDataImage { get; set; }
        void SetToDefault();
        bool Symbolic { get; set; }

    }
}
