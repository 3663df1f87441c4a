using System;
using IAutoCodeCommon = FenveZa.MachineControlStudio.AutoCode.IAutoCodeGenerator;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public abstract class RequiredObjectBase : IRequiredObject
  {
    /// <summary>
    /// Required Object base.
    /// For use by inheriting <seealso cref="IAutoCodeCommon"/>s
    /// when they need to call <seealso cref="IAutoCodeCommon.RequiredObjects"/>.
    /// </summary>
    /// <param name="uniqueId">The unique identifier.</param>
    protected RequiredObjectBase(Guid uniqueId)
    {
      UniqueId = uniqueId;
    }

    /// <summary>
    /// Required is kept as a plain Delegate, so callers must know its signature; the derived
    /// classes only pass Func&lt;bool&gt;.
    /// </summary>
    protected RequiredObjectBase(Guid uniqueId, Delegate required): this(uniqueId)
    {
      Required = required;
    }

    public Guid UniqueId { get; }
    public Delegate Required { get; }
  }
}
