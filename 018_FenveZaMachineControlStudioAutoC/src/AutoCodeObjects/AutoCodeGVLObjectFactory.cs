/*
 * Creates AutoCodeGVLObject instances. It borrows icons and naming from the platform's POU object
 * factory, which it fetches through ComponentManager on first use and then caches. Batch creation
 * passes a cyclic flag when exactly one argument parses as a bool. AcceptsParentObject returns
 * false for every parent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using FenveZa.MachineControlStudio.Common.Guids;

namespace FenveZa.MachineControlStudio.AutoCode.AutoCodeObjects
{
  [TypeGuid("{13AA635E-C95F-4DB7-9FBE-2E354613C83C}")]
  [StorageVersion("1.7.95.0")]
  public class AutoCodeGVLObjectFactory : IObjectFactory
  {
    private IObjectFactory _baseObjectFactory;

    /// <summary>
    /// The base factory is created on the first property access and reused afterwards.
    /// </summary>
    private IObjectFactory BaseObjectFactory => _baseObjectFactory ?? (_baseObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(FenveZa.MachineControlStudio.Common.Guids.ObjectGuids.Elrevia.POUObjectFactory));

    public IObject Create(string[] stBatchArguments)
    {
      // For example, ["true"] gives new AutoCodeGVLObject(true), while ["yes"], no arguments or
      // two arguments fall back to the parameterless Create.
      return stBatchArguments.Length == 1 && bool.TryParse(stBatchArguments[0], out bool isCyclic) ? new AutoCodeGVLObject(isCyclic) : Create();
    }

    public string Description => Name;

    public Type[] EmbeddedObjectTypes => null;

    public Icon LargeIcon => BaseObjectFactory.LargeIcon;

    /// <summary>
    /// Name has a space after "AutoCode"; ObjectBaseName below has none.
    /// </summary>
    public string Name => "AutoCode " + BaseObjectFactory.Name;

    public Guid Namespace => Guid.Empty;

    public string ObjectBaseName => "AutoCode" + BaseObjectFactory.ObjectBaseName;

    public Control ObjectNameControl => null;

    /// <summary>
    /// ObjectType and Create are virtual so a subclass can produce another object type.
    /// </summary>
    public virtual Type ObjectType => typeof(AutoCodeGVLObject);

    public Icon SmallIcon => BaseObjectFactory.SmallIcon;

    public Control WizardPage => null;

    public bool AcceptsParentObject(IObject parentObject)
    {
      return false;
    }

    public virtual IObject Create()
    {
      return new AutoCodeGVLObject();
    }

    public void ObjectCreated(int nProjectHandle, Guid guidObject)
    {
    }
  }
}
