using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredLibraryCallNgaObject : RequiredLibraryCallObject, IRequiredLibraryCallNgaObject
  {
    /// <summary>
    /// TaskInterval is the interval in milliseconds, taken as given without checks.
    /// </summary>
    internal RequiredLibraryCallNgaObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod = null) : base(uniqueId, libraryCallName, taskName, taskPosition, requiredMethod)
    {
      TaskInterval = taskInterval;
    }

    /// <summary>
    /// Gets the task interval in Ms.
    /// </summary>
    /// <value>
    /// The task interval.
    /// </value>
    public uint TaskInterval { get; }
  }
}
