/*
 * Describes a queued update for an object, optionally with its previous name, and compares by
 * value on ObjectId and OldName, so equal pairs collapse in hash sets and dictionaries.
 */
using System;

namespace FenveZa.MachineControlStudio.AutoCode
{
  public class QueuedUpdate
  {
    /// <summary>
    /// Leaves OldName null; such an instance equals another only if its OldName is also null.
    /// </summary>
    public QueuedUpdate(Guid objectId) : this(objectId, null)
    {
    }

    public QueuedUpdate(Guid objectId, string oldName)
    {
      ObjectId = objectId;
      OldName = oldName;
    }

    /// <summary>
    /// Both properties are settable, so changing one while the instance is in a hash-based
    /// collection leaves it under its old hash and makes it unfindable.
    /// </summary>
    public Guid ObjectId { get; set; }
    public string OldName { get; set; }

    public override bool Equals(object obj)
    {
      if (!(obj is QueuedUpdate other))
      {
        return false;
      }
      return
        Equals(ObjectId, other.ObjectId) &&
        string.Equals(OldName, other.OldName);
    }

    public override int GetHashCode()
    {
      // A null OldName adds 0, so the hash is then just the ObjectId hash.
      return ObjectId.GetHashCode() ^ (OldName != null ? OldName.GetHashCode() : 0);
    }
  }
}
