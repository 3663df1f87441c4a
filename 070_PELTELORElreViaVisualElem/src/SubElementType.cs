/*
 * Immutable pair of an enum member name and a value. GetObjectByType builds it from the installed
 * type's sub element member and the requested sub element.
 */
using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
 internal class SubElementType : ISubElementType
 {
  private string                          _stEnumMemberName = null;
  private string                          _stEnumValue      = null;

  internal SubElementType(string stEnumMemberName, string stEnumValue)
  {
   _stEnumMemberName = stEnumMemberName;
   _stEnumValue      = stEnumValue;
  }

  #region ISubElementType Members

  public string EnumMemberName
  {
   get { return _stEnumMemberName; }
  }

  public string EnumValue
  {
   get { return _stEnumValue; }
  }

  #endregion
 }
}
