/*
 * Creates AutoCodePOUObject instances. Its display name, base name and icons come from the
 * platform POU object factory, which it looks up through ComponentManager once and then keeps. A
 * batch call with exactly one argument that parses as a bool creates the object with that cyclic
 * flag; any other argument list falls back to the parameterless constructor.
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
  [TypeGuid("{9FE51CE4-D150-4563-AB7F-F36DDE471FC5}")]
  [StorageVersion("1.7.95.0")]
  public class AutoCodePOUObjectFactory : IObjectFactory
  {
    private IObjectFactory _baseObjectFactory;

    /// <summary>
    /// The base factory is resolved on the first use of any property that needs it and cached
    /// afterwards.
    /// </summary>
    private IObjectFactory BaseObjectFactory => _baseObjectFactory ?? (_baseObjectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(FenveZa.MachineControlStudio.Common.Guids.ObjectGuids.Elrevia.POUObjectFactory));

   
    public IObject Create(string[] stBatchArguments)
    {
      // bool.TryParse accepts "True" or "false" in any case, so ["False"] gives new
      // AutoCodePOUObject(false); ["1"] fails to parse and falls back to Create().
      return stBatchArguments.Length == 1 && bool.TryParse(stBatchArguments[0], out bool isCyclic) ? new AutoCodePOUObject(isCyclic) : Create();
    }

    public string Description => Name;

    public Type[] EmbeddedObjectTypes => null;

    public Icon LargeIcon => BaseObjectFactory.LargeIcon;

    /// <summary>
    /// Prefixes the base factory's name, with a space; ObjectBaseName joins without one.
    /// </summary>
    public string Name => "AutoCode " + BaseObjectFactory.Name;

    public Guid Namespace => Guid.Empty;

    public string ObjectBaseName => "AutoCode" + BaseObjectFactory.ObjectBaseName;

    public Control ObjectNameControl => null;

    /// <summary>
    /// Virtual, together with Create, so a derived factory can supply its own object type.
    /// </summary>
    public virtual Type ObjectType => typeof(AutoCodePOUObject);

    public Icon SmallIcon => BaseObjectFactory.SmallIcon;

    public Control WizardPage => null;

    public bool AcceptsParentObject(IObject parentObject)
    {
      return false;
    }

    public virtual IObject Create()
    {
      return new AutoCodePOUObject();
    }

    public void ObjectCreated(int nProjectHandle, Guid guidObject)
    {
    }
  }
}
