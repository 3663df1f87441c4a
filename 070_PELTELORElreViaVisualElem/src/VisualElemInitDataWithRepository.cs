/*
 * Init data that names the element by type name instead of by signature. The base constructor
 * always receives null for the signature, and the other values are passed through unchanged.
 */
using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 internal class VisualElemInitDataWithRepository : VisualElemInitData, IVisualElemInitData2
 {
  private string                          _stType           = null;

  internal VisualElemInitDataWithRepository(string stType, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
   : base(null, stIdentifier, owningObjectGuid, bInitByDefault, subElementType) 
  {
   _stType           = stType;
  }

  #region IVisualElemInitData2 Members

  public string TypeName
  {
   get { return _stType; }
  }
  #endregion
 }
}
