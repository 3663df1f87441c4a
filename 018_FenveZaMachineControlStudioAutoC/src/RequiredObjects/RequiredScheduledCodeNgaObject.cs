/*
 * Adds a task interval to a scheduled code requirement. The two constructors differ only in
 * whether a required-check delegate is forwarded. The first relies on the base default, which
 * leaves Required null. Both store the interval after the base has set the type, name, task name
 * and position.
 */
using System;

namespace FenveZa.MachineControlStudio.AutoCode.RequiredObjects
{
  public class RequiredScheduledCodeNgaObject : RequiredScheduledCodeObject, IRequiredScheduledCodeNgaObject
  {
    internal RequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval) : base(uniqueId, type, name, autoName, taskName, taskPosition)
    {
      TaskInterval = taskInterval;
    }

    /// <summary>
    /// Forwards requiredMethod as given, so a null argument here behaves the same as the first
    /// constructor.
    /// </summary>
    internal RequiredScheduledCodeNgaObject(Guid uniqueId, RequiredCodeObjectType type, string name, bool autoName, string taskName, TaskPosition taskPosition, uint taskInterval, Func<bool> requiredMethod) :base(uniqueId, type, name, autoName, taskName, taskPosition, requiredMethod)
    {
      TaskInterval = taskInterval;
    }

    /// <summary>
    /// Gets the task interval.
    /// </summary>
    /// <value>
    /// The task interval.
    /// </value>
    public uint TaskInterval { get; }
  }
}
