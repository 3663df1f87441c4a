/*
 * Maps the hidden flag to the ParameterAccessHidden or ParameterAccessExposed code object type,
 * and passes no required method, so Required stays null.
 */
using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredParameterAccessCodeObject : RequiredCodeObject, IRequiredParameterAccessCodeObject
  {
    internal RequiredParameterAccessCodeObject(Guid uniqueId, string name, bool autoName, bool hidden) : base(uniqueId, hidden ? RequiredCodeObjectType.ParameterAccessHidden : RequiredCodeObjectType.ParameterAccessExposed, name, autoName)
    {
    }
  }
}
