using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredScheduledCodeObject : RequiredCodeObject, IRequiredScheduledCodeObject
  {
    internal RequiredScheduledCodeObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, Func<bool> requiredMethod = null) : base(uniqueId, type, name, autoName, requiredMethod)
    {
      TaskName = taskName;
      TaskPosition = taskPosition;
    }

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
