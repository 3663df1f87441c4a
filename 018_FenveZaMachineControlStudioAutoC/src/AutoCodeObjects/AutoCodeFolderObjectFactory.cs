/*
 * Creates AutoCodeFolderObject instances. Batch arguments are ignored, and every call makes a
 * plain new folder. AcceptsParentObject here returns false for every parent, while the folder
 * object's own check accepts an application parent. The large icon reuses the small folder icon
 * resource, and Description repeats Name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.AutoCode.Properties;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
  [TypeGuid("{18D68139-E3B4-4937-AFD7-DC697A95AA72}")]
  [StorageVersion("1.7.94.0")]
  public class AutoCodeFolderObjectFactory : IObjectFactory
  {
    public IObject Create(string[] stBatchArguments)
    {
      // The batch argument array is not read.
      return Create();
    }

    public string Description => Name;

    public Type[] EmbeddedObjectTypes => null;

    /// <summary>
    /// Both icon sizes return the same resource.
    /// </summary>
    public Icon LargeIcon => SmallIcon;

    public string Name => "AutoCode Folder";

    public Guid Namespace => Guid.Empty;

    public string ObjectBaseName => "AutoCode";

    public Control ObjectNameControl => null;

    public Type ObjectType => typeof(AutoCodeFolderObject);

    public Icon SmallIcon => Resources.AutoCodeFolder;

    public Control WizardPage => null;

    public bool AcceptsParentObject(IObject parentObject)
    {
      // Returns false for every parent; the folder object performs its own parent check.
      return false;
    }

    public IObject Create()
    {
      return new AutoCodeFolderObject();
    }

    public void ObjectCreated(int nProjectHandle, Guid guidObject)
    {
    }
  }
}
