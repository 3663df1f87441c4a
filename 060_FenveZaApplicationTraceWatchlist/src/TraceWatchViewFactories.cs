/*
 * Four watch-list view factories that differ only in an index and a TypeGuid attribute. The shared
 * base class gives each factory a display name ending in its index, reads its identifier from the
 * attribute on the concrete class, and in Create builds a centered, dockable, editable
 * TraceWatchView whose persistence identifier comes from that same attribute.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;
using FenveZa.Application.TraceWatchlist.Properties;
using System.Diagnostics.CodeAnalysis;

namespace FenveZa.Application.TraceWatchlist
{
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "No action required.")]
  public abstract class TraceWatchViewFactoryBase : IViewFactory
  {
    protected abstract int Index { get; }

    #region IViewFactory Members
    public string Description
    {
      get
      {
        return Resources.AdvancedWatchListFactory_Description;
      }
    }

    public Icon LargeIcon
    {
      get
      {
        return null;
      }
    }

    public string Name
    {
      get
      {
        // Example: Index 3 gives the resource name text, a space, then "3".
        return string.Format("{0} {1}", Resources.AdvancedWatchListFactory_Name, Index);
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return Resources.TraceWatchListSmall;
      }
    }

    public Guid TypeGuid
    {
      get
      {
        // Only the concrete class carries the attribute, and inherit is false. In a release build
        // the assert is gone, so a subclass without the attribute fails with an index exception on
        // objects[0].
        object[] objects = GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
        System.Diagnostics.Debug.Assert(objects.Length == 1);
        return ((TypeGuidAttribute)objects[0]).Guid;
      }
    }

    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "No action required.")]
    public IView Create()
    {
      TraceWatchView watchView = new TraceWatchView();
      // LargeIcon always returns null, so the view gets no large icon.
      watchView.SetAppearance(SmallIcon, LargeIcon, Name, DockingPosition.Center, DockingPosition.All, BorderStyle.FixedSingle);

      // Every view from one factory gets the same persistence Guid, which is the factory's own
      // TypeGuid.
      watchView.PersistenceGuid = TypeGuidAttribute.FromObject(this).Guid;

      // setting instance path to be empty string makes it possible to create several instances of view from the same factory
      watchView.InstancePath = string.Empty;
      watchView.ReadOnly = false;
      // Refill runs only after the appearance, persistence Guid, instance path and read-only flag
      // have been set.
      watchView.Refill();

      return watchView;
    }
    #endregion
  }

  [TypeGuid("{B680E149-2944-4BE3-92B9-7587510A8D83}")]
  public class TraceWatchViewFactory1 : TraceWatchViewFactoryBase
  {
    /// <summary>
    /// Indexes 1 to 4 pair with Guids.GlobalWatchListViewFactory1 to GlobalWatchListViewFactory4
    /// through the matching attribute values.
    /// </summary>
    protected override int Index { get { return 1; } }
  }

  [TypeGuid("{44AA93C2-9FA4-489D-9FFD-95D23313A191}")]
  public class TraceWatchViewFactory2 : TraceWatchViewFactoryBase
  {
    protected override int Index { get { return 2; } }
  }

  [TypeGuid("{01D5516E-7EC7-456B-A430-A4D2994772F6}")]
  public class TraceWatchViewFactory3 : TraceWatchViewFactoryBase
  {
    protected override int Index { get { return 3; } }
  }

  [TypeGuid("{511D19A3-1227-4F57-BE14-A4ED48FBCEE3}")]
  public class TraceWatchViewFactory4 : TraceWatchViewFactoryBase
  {
    protected override int Index { get { return 4; } }
  }
}
