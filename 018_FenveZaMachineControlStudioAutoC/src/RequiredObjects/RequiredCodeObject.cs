using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredCodeObject : RequiredObjectBase, IRequiredCodeObject
  {
    /// <summary>
    /// The requiredMethod is passed to the base class and stored there as Required; it may be null.
    /// </summary>
    internal RequiredCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, Func<bool> requiredMethod = null) : base(uniqueId, requiredMethod)
    {
      Type = type;
      Name = name;
      AutoName = autoName;
    }

    /// <summary>
    /// Gets a value indicating whether [automatic name].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [automatic name]; otherwise, <c>false</c>.
    /// </value>
    public bool AutoName { get; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name { get; }

    /// <summary>
    /// Gets the type.
    /// </summary>
    /// <value>
    /// The type.
    /// </value>
    public RequiredCodeObjectType Type { get; }
  }
}
