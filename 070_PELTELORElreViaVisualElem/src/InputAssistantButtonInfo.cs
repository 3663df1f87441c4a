/*
 * Immutable bundle of a single-line IEC text editor with a project handle and an application guid.
 * Only the editor is checked: a null editor throws ArgumentNullException, while the handle and
 * guid are stored as given.
 */
using System;

using _3S.ElreVia.IECTextEditor;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 internal sealed class InputAssistantButtonInfo
 {
  #region Private Data

  private int                             _nProjectHandle;
  private Guid                            _gdApp;
  private ISingleLineIECTextEditor        _ed;
  #endregion

  public InputAssistantButtonInfo(ISingleLineIECTextEditor ed, int nProjectHandle, Guid gdApp)
  {
   if (ed == null)
    throw new ArgumentNullException("ed");

   _ed             = ed;
   _gdApp          = gdApp;
   _nProjectHandle = nProjectHandle;
  }

  #region Accessors

  public ISingleLineIECTextEditor SingleLineTextEditor
  {
   get{ return _ed; }
  }

  public Guid ApplicationGuid
  {
   get{ return _gdApp; }
  }

  public int ProjectHandle
  {
   get { return _nProjectHandle; }
  }
  #endregion

 }
}
