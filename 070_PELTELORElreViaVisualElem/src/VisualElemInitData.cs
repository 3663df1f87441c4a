/*
 * Read-only carrier of the values a visual element needs for Init: a signature, an identifier, an
 * owning object guid, a default-initialisation switch and an optional sub element type. All values
 * are fixed in the constructor and nothing is validated, so any of them may be null or empty. The
 * repository subclass passes null for the signature.
 */
using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 internal class VisualElemInitData : IVisualElemInitData
 {
  private ISignature                      _signature        = null;
  private string                          _stIdentifier     = null;
  private Guid                            _owningObjectGuid = Guid.Empty;
  private bool                            _bInitByDefault   = false;
  private ISubElementType                 _subElementType   = null;

  internal VisualElemInitData(ISignature signature, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault, ISubElementType subElementType)
  {
   _signature        = signature;
   _stIdentifier     = stIdentifier;
   _owningObjectGuid = owningObjectGuid;
   _bInitByDefault   = bInitByDefault;
   _subElementType   = subElementType;
  }

  #region IVisualElemInitData Members

  public ISignature Signature
  {
   get { return _signature; }
  }

  public string Identifier
  {
   get { return _stIdentifier; }
  }

  public Guid OwningObjectGuid
  {
   get { return _owningObjectGuid; }
  }

  public bool InitByDefault
  {
   get { return _bInitByDefault; }
  }

  public ISubElementType SubElementType
  {
   get { return _subElementType; }
  }

  #endregion
 }
}
