using System;

using _3S.ElreVia.PropertyView;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 /// <summary>
 /// Implementation of IPropertyViewEditorFactory
 /// </summary>
 /// <remarks>
 /// NoDoc
 /// </remarks>
 public class GenericInputActionEditorFactory : IPropertyViewEditorFactory
 {

  /// <remarks>
  /// NoDoc
  /// </remarks>
  public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
  {
   // The guid is ignored; every request gets the one shared editor.
   return GenericInputActionTreeTableViewEditor.GenericEditor;
  }

 }
}
