using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredLibraryCallObject : RequiredObjectBase, IRequiredLibraryCallObject
  {
    /// <summary>
    /// taskPosition sets where in the named task the library call is placed.
    /// </summary>
    internal RequiredLibraryCallObject(Guid uniqueId, string libraryCallName, string taskName, TaskPosition taskPosition, Func<bool> requiredMethod = null) : base(uniqueId, requiredMethod)
    {
      LibraryCallName = libraryCallName;
      TaskName = taskName;
      TaskPosition = taskPosition;
    }
    /// <summary>
    /// Gets the name of the library call.
    /// </summary>
    /// <value>
    /// The name of the library call.
    /// </value>
    public string LibraryCallName { get; }

    /// <summary>
    /// Gets the name of the task.
    /// </summary>
    /// <value>
    /// The name of the task.
    /// </value>
    public string TaskName { get; }

    /// <summary>
    /// Gets the task position.
    /// </summary>
    /// <value>
    /// The task position.
    /// </value>
    public TaskPosition TaskPosition { get; }
  }
}
