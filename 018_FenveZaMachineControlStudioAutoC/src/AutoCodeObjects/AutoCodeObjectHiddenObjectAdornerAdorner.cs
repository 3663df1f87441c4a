using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
  [TypeGuid("{54A9C0B4-0BB8-474B-97A8-8F52254863D8}")]
  public class AutoCodeObjectHiddenObjectAdornerAdorner : IHiddenObjectAdorner
  {
    /// <summary>
    /// Determines whether [should be hidden] [the specified meta object stub].
    /// </summary>
    /// <param name="mos">The <see cref="IMetaObjectStub"/> instance containing the event data.</param>
    /// <returns>
    ///   <c>true</c> if [should be hidden] [the specified meta object stub]; otherwise, <c>false</c>.
    /// </returns>
    public bool ShouldBeHidden(IMetaObjectStub mos)
    {
      // Looks up the full object to reach the IAutoCodeObject flag. This loads the object for each
      // stub that is checked.
      var obj = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
      return ShouldBeHidden(obj);
    }

    /// <summary>
    /// Determines whether [should be hidden] [the specified object].
    /// </summary>
    /// <param name="obj">The <see cref="IObject"/> instance containing the event data.</param>
    /// <returns>
    ///   <c>true</c> if [should be hidden] [the specified object]; otherwise, <c>false</c>.
    /// </returns>
    public bool ShouldBeHidden(IObject obj)
    {
      // Objects that are not AutoCode objects are never hidden.
      return (obj as IAutoCodeObject)?.IsHidden ?? false;
    }

    /// <summary>
    /// Determines whether [should be hidden] [the specified project handle].
    /// </summary>
    /// <param name="projectHandle">The project handle.</param>
    /// <param name="objectGuid">The object unique identifier.</param>
    /// <returns>
    ///   <c>true</c> if [should be hidden] [the specified project handle]; otherwise, <c>false</c>.
    /// </returns>
    public bool ShouldBeHidden(int projectHandle, System.Guid objectGuid)
    {
      var obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
      return ShouldBeHidden(obj);
    }
  }
}
