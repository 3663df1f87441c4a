/*
 * Defines the AutoCode project folder. It accepts any child type and can sit only under an
 * application object. It is also refused when a search below that application already finds an
 * AutoCode folder, so an application gets at most one. The folder cannot be renamed, gives empty
 * text to content and position queries, and has no embedded objects.
 */
using System;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
  [TypeGuid("{FDBB2EE4-C768-49FF-A36D-8B438555514F}")]
  [StorageVersion("1.7.94.0")]
  public class AutoCodeFolderObject : GenericObject2, IAutoCodeFolderObject
  {
    public IUniqueIdGenerator UniqueIdGenerator { get; } = new FenveZa.MachineControlStudio.Common.DefaultUniqueIdGenerator();

    public bool AcceptsChildObject(Type childObjectType)
    {
      return true;
    }

    public bool AcceptsParentObject(IObject parentObject)
    {
      // The second test looks for an existing AutoCode folder below the prospective parent and
      // refuses to add a second one.
      return parentObject is IApplicationObject && ProjectHelper.FindObjectBelow<IAutoCodeFolderObject>(parentObject) is null;
    }

    public bool CheckName(string stName)
    {
      // Any name that is not null or empty passes.
      return !string.IsNullOrEmpty(stName);
    }

    public int CheckRelationships(IObject parentObject, IObject[] childObjects)
    {
      return 0;
    }

    public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
    {
      // The ref position and length are left as passed in.
      return string.Empty;
    }

    public string GetPositionText(long nPosition)
    {
      return string.Empty;
    }

    public bool CanRename => false;

    public IEmbeddedObject[] EmbeddedObjects => null;

    public IMetaObject MetaObject { get; set; }
    public Guid Namespace => Guid.Empty;

    /// <summary>
    /// This static value is separate from the instance Namespace, which returns Guid.Empty.
    /// </summary>
    public static Guid NamespaceGuid { get; } = new Guid("{E5B60C93-5445-4e40-ADA9-CD9C005549B4}");

    public void HandleRenamed()
    {
    }
  }
}
