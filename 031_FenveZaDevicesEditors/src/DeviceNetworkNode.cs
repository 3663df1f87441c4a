using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using static FenveZa.CommsServer.Protocol; // Protocol is a class: its T_PROTOCOL
using FenveZa.Devices.Editors.Models;
using FenveZa.Devices.Editors.Properties;
using System.Collections;
using _3S.ElreVia.Core.Online;

namespace FenveZa.Devices.Editors
{
  /// <summary>
  /// Represents a device implementation in the network tree.
  /// Including the identification class necessary to identify online devices.
  /// </summary>
  public class DeviceNetworkNode : NetworkNode
  {
    #region fields
    /// <summary>
    /// A network tree node for a device or a module found below a gateway. Child devices are kept
    /// sorted by device address.
    /// </summary>
    private string _stNewName = String.Empty;
    private string _stName = String.Empty;
    private long _lTargetID = -1;
    private long _lTargetType = -1;
    private ITargetDescription2 _deviceDescription = null;
    private bool _bActive = false;
    private bool _bIsDummy = false;
    private bool _bPingFailed = false;
    private String _stTypeName = null;
    #endregion

    #region Properties
    /// <summary>
    /// Returns the resolver info which is inherited from NetworkNode.
    /// A DeviceNetworkNode cannot initially invoke a set method, because
    /// it is initialized by the constructor.
    /// </summary>
    public override NodeResolverInfo ResolverInfo
    {
      get
      {
        return base.ResolverInfo;
      }
      // The resolver info can be set only by the constructor, so this setter always throws.
      set
      {
        throw new FieldAccessException("Set accessor not allowed on a DeviceNetworkNode");
      }
    }
    /// <summary>
    /// Gets or sets the string which contains a new name to represent this device implementation.
    /// </summary>
    public override string NewName
    {
      get
      {
        return this._stNewName;
      }
      set
      {
        this._stNewName = value;
      }
    }

    /// <summary>
    /// Gets or sets the string which contains a name to name this device implementation.
    /// </summary>
    public override string Name
    {
      get
      {
        return this._stName;
      }
      set
      {
        this._stName = value;
      }
    }

    /// <summary>
    /// For TCP/IP devices the IP address is shown; every other protocol falls back to the address
    /// text from the device description.
    /// </summary>
    public override string GetNodeAddress()
    {
      ICTDeviceAddress address = DeviceAddress as ICTDeviceAddress;
      if (address != null && address.Protocol == T_PROTOCOL.T_ETHERNET)
      {
        CommsAddress commsAddress = address.CreateCommsAddress();
        if (commsAddress != null)
        {
          return commsAddress.IpAddress.ToString();
        }
      }
      return (_deviceDescription.Address.ToString());
    }

    /// <summary>
    /// Returns the option address as an integer formatted with the invariant culture, or "Unknown"
    /// if no comms address can be built.
    /// </summary>
    public string GetSlotNumber()
    {
      ICTDeviceAddress address = DeviceAddress as ICTDeviceAddress;
      if (address != null)
      {
        CommsAddress commsAddress = address.CreateCommsAddress();
        if (commsAddress != null)
        {
          return commsAddress.OptionAddressAsInteger.ToString(CultureInfo.InvariantCulture);
        }
      }
      return "Unknown";
    }

    /// <summary>
    /// Returns a string representation which will be used in the device tree logical view
    /// </summary>
    public override string TreeString
    {
      // Directly below a gateway the label is the name with the type in brackets, then the
      // address. If the name is empty, the type name is shown instead. Deeper nodes show only the
      // type name. " [Active]" is added when the device is active.
      get
      {
        // the type name (textual description if this network device, retrived by IIdentifiedDevice.QueryDeviceDiscription)
        // only add it if there is no (empty) or no name
        string stType = String.Empty;
        if (!String.IsNullOrEmpty(_stTypeName)) // useful for Options
        {
          stType = String.Format(" ({0})", _stTypeName);
        }

        // active ?
        string stActive = String.Empty;
        if (Active)
        {
          stActive = String.Format(" [{0}]", Resources.Active);
        }

        // I am a gateway ?
        if (this.Parent is GatewayNetworkNode)
        {
          if (String.IsNullOrEmpty(Name))
          {
            return String.Format("{0} - {1}{2}", _stTypeName, GetNodeAddress(), stActive);
          }
          else
          {
            return String.Format("{0}{1} - {2}{3}", Name, stType, GetNodeAddress(), stActive);
          }
        }
        else
        {
          return String.Format("{0}{1}", _stTypeName, stActive);
        }
      }
    }

    /// <summary>
    /// Returns weather another NetworkNode can be added as child to this DeviceNetworkNode
    /// </summary>
    public override bool CanAddChildNode(NetworkNode node)
    {
      return node is DeviceNetworkNode || node is SlotNetworkNode;
    }

    ///  <summary>
    ///  This method has not been implemented yet on DeviceNetworkNodes. Only
    ///  used for GatewayNetworkNodes.
    ///  </summary>
    public override void FillPropertyTable(IDictionary dictionary)
    {
      // no props
    }

    /// <summary>
    /// Returns an asynchronous result to inform on which OnlineState a DeviceNetworkNode has.
    /// </summary>
    public override IAsyncResult BeginUpdateOnlineState(AsyncCallback callback, object state)
    {
      // not applicable for DeviceNetworkNode
      return null;
    }

    /// <summary>
    /// Returns the OnlineState a DeviceNetworkNode has.
    /// </summary>
    public override OnlineState EndUpdateOnlineState(IAsyncResult asyncResult)
    {
      // BeginUpdateOnlineState always returns null for this node, so this method has nothing to
      // end and always throws.
      throw new InvalidOperationException("EndUpdateOnlineState may be called only after a previous successful BeginUpdateOnlineState.");
    }

    /// <summary>
    /// Returns an instance of type NetworkNodeData which
    /// contains a representation of this DeviceNetworkNode in the DeviceTree.
    /// </summary>
    public override NetworkNodeData GetNodeData()
    {
      FontStyle fontStyle;
      // Italic takes priority over bold, so an active dummy device, or one whose ping failed, is
      // still shown in italic.
      if (IsDummy || PingFailed)
      {
        fontStyle = FontStyle.Italic;
      }
      else if (Active)
      {
        fontStyle = FontStyle.Bold;
      }
      else
      {
        fontStyle = FontStyle.Regular;
      }
      return new NetworkNodeData(TreeString, TreeString, fontStyle,
        ImageIndex, IsSubDevice(), IsDisabled);
    }

    /// <summary>
    /// Provides the DeviceIdentificationManagers device Address
    /// </summary>
    public IDeviceAddress DeviceAddress
    {
      get { return _deviceDescription.Address; }
    }

    /// <summary>
    /// Provides the DeviceIdentificationManagers DeviceDescription
    /// </summary>
    public ITargetDescription2 DeviceDescription
    {
      get { return _deviceDescription; }
      set { _deviceDescription = value; }
    }

    ///<summary>
    /// Returns weather this device is a dummy device (a dummy device cannot be activated.
    /// mostly used for virtual devices.
    /// </summary>
    public bool IsDummy
    {
      get { return _bIsDummy; }
      set { _bIsDummy = value; }
    }
    ///<summary>
    /// Gets or sets the property vor a failed ping. Mostly used for virtual devices.
    /// </summary>
    public bool PingFailed
    {
      get { return _bPingFailed; }
      set { _bPingFailed = value; }
    }
    /// <summary>
    /// Gets or sets the property whether this device implementation is active.
    /// </summary>
    public bool Active
    {
      get { return _bActive; }
      set { _bActive = value; }
    }
    /// <summary>
    /// Gets a bool flag as to whether the device is one on the DigitaxMCi devices with
    /// Field Fast Monitoring capibility
    /// </summary>
    public bool HasFFMCi
    {
      get;
      private set;
    }
    #endregion

    private List<string> _ffMciDevices = new List<string>() { "Digitax M754", "Digitax M754 HW V2" };
    /// <summary>
    /// Only a description that is an ITargetDescription2 is stored; any other type leaves the
    /// stored description null.
    /// </summary>
    public DeviceNetworkNode(ITargetDescription deviceDescription, long lTargetID, long lTargetType, NodeResolverInfo nodeResolverInfo, bool isDummy)
    {
      this._lTargetID = lTargetID;
      this._lTargetType = lTargetType;

      this._deviceDescription = deviceDescription as ITargetDescription2;
      if (this._deviceDescription != null)
      {
        // the name (configurable textual description of this network device, retrived by IIdentifiedDevice.QueryDeviceDiscription)
        if (deviceDescription.Name != null)
        {
          this._stName = deviceDescription.Name;
        }
        // the type name (textual description if this network device, retrived by IIdentifiedDevice.QueryDeviceDiscription)
        if (this._deviceDescription.TypeName != "89A6DC71-DA43-43e6-BD3C-DAEC43D49856")
        {
          this._stTypeName = deviceDescription.TypeName;
        }

        // A device with this type name is treated as a dummy whatever value isDummy has, and its
        // type name is left out of the labels.
        this._bIsDummy = isDummy || this._deviceDescription.TypeName == "89A6DC71-DA43-43e6-BD3C-DAEC43D49856";
        // Only an exact match with one of the listed type names sets HasFFMCi.
        HasFFMCi = _ffMciDevices.Contains(this._deviceDescription.TypeName);
      }
      else
      {
        HasFFMCi = false;
      }

      // info maybe not provided
      if (nodeResolverInfo != null)
      {
        base.ResolverInfo = nodeResolverInfo;
      }

    }

    /// <summary>
    /// Tries to find the Device with a given address in a DeviceNetworkNode containing Descendents
    /// </summary>
    public DeviceNetworkNode FindDevice(IDeviceAddress address)
    {
      // Depth first search. A subtree is entered only when this node's address is an ancestor of
      // the address being looked for, so unrelated branches are skipped.
      if (address.Equals(_deviceDescription.Address))
      {
        return this;
      }

      if (!_deviceDescription.Address.IsAncestorOf(address))
      {
        return null;
      }

      foreach (DeviceNetworkNode childNode in this._children.Devices)
      {
        DeviceNetworkNode device = childNode.FindDevice(address);
        if (device != null)
        {
          return device;
        }
      }

      return null;
    }

    /// <summary>
    /// This method is used to find an ancestor. The method tries to find an node
    /// that is prents with the given address.
    /// For example the address of an module lies in the children of a device. Then
    /// this method will return the devices' networknode.
    /// </summary>
    public DeviceNetworkNode FindClosestAncestor(IDeviceAddress addrNode)
    {
      // Returns the deepest node whose address is an ancestor of the given one. Each child is
      // asked first, and this node is returned only when no child matches.
      if (!_deviceDescription.Address.IsAncestorOf(addrNode))
      {
        return null;
      }

      foreach (DeviceNetworkNode childNode in this._children.Devices)
      {
        DeviceNetworkNode foundParent = childNode.FindClosestAncestor(addrNode);
        if (foundParent != null)
        {
          return foundParent;
        }
      }

      return this;
    }

    /// <summary>
    ///  Returns the image index for a specific type of device
    /// </summary>
    protected internal int ImageIndex
    {
      get
      {
        // Is the device unknown ?
        if (this._deviceDescription.TypeName == "89A6DC71-DA43-43e6-BD3C-DAEC43D49856")
        {
          return 0;
        }
        try
        {
          // Is the device is a Coupler (maily used by old cards)
          if (this.Parent is GatewayNetworkNode)
          {
            // Below a gateway, a type name containing "BC" gets the coupler icon and everything
            // else gets image 1.
            if (IsCoupler())
            {
              return (int)NetworkModel.IconOrder.Coupler;
            }
            else
            {
              return 1;
            }
          }
          // Checked before the general MCi test because "Onboard MCi" also contains "MCi" and must
          // keep its own icon.
          if (IsFFMCiModule())
          {
            return (int)NetworkModel.IconOrder.FFMCi;
          }
          // Is the device a MCi Module (maily used by old cards)
          if (IsMciModule())
          {
            return (int)NetworkModel.IconOrder.Module;
          }
          // Is the device a Ethernet Module (maily used by old cards)
          if (IsEthernetModule())
          {
            return (int)NetworkModel.IconOrder.Ethernet;
          }
          // return a module for all other sub devices
          return (int)NetworkModel.IconOrder.DeafultModule;
        }
        catch
        {
          // return a computer for other devices (as NetworkTree devices)
          return (int)NetworkModel.IconOrder.Computer;
        }
      }
    }

    #region Is methods
    /// <summary>
    /// Provides the devices target id
    /// </summary>
    public long TargetId
    {
      get { return this._lTargetID; }
    }

    /// <summary>
    /// Provides the devices targettype. Mostly not used at all yet.
    /// </summary>
    public long TargetType
    {
      get { return this._lTargetType; }
    }

    public String TypeName
    {
      get { return _stTypeName; }
      set { _stTypeName = value; }
    }

    private bool IsCoupler()
    {
      return (DeviceDescription != null &&
        DeviceDescription.TypeName != null &&
        DeviceDescription.TypeName.Contains("BC"));
    }

    private bool IsMciModule()
    {
      return (DeviceDescription != null &&
        DeviceDescription.TypeName != null &&
        IsSubDevice() &&
        DeviceDescription.TypeName.Contains("MCi"));
    }

    private bool IsFFMCiModule()
    {
      // Returns false only when there is no description; a null type name still reaches Contains
      // and throws.
      return (DeviceDescription?.TypeName.Contains("Onboard MCi") ?? false);
    }
    private bool IsEthernetModule()
    {
      return (DeviceDescription != null &&
        DeviceDescription.TypeName != null &&
              IsSubDevice() &&
        DeviceDescription.TypeName.Contains("Ethernet"));
    }

    private bool IsSubDevice()
    {
      return this.Parent is DeviceNetworkNode;
    }

    #endregion

    /// <summary>
    /// Overrides the NetworkNode AddChild method to allow for inserting modules into devices
    /// </summary>
    public override int AddChild(NetworkNode node)
    {
      if (!CanAddChildNode(node))
      {
        throw new ArgumentException("Cannot add this node");
      }

      // The parent is set before the node is inserted, so its Parent checks work as soon as it is
      // in the list.
      node.Parent = this;

      // sort children within a gateway by it's DeviceAddress
      DeviceNetworkNode childDevice = node as DeviceNetworkNode;
      if (childDevice != null)
      {
        // iteratate over list of children to compare addresses
        // for inserting at the right place
        for (int index = 0; index < this._children.Count; index++)
        {
          // only devices within a gateway have to be sorted
          DeviceNetworkNode currNode = this._children[index] as DeviceNetworkNode;
          if (currNode != null)
          {
            if (childDevice.DeviceAddress.CompareTo(currNode.DeviceAddress) < 0)
            {
              this._children.Insert(index, childDevice);
              return index;
            }
          }
        }
      }

      // Used when the node is not a device or no larger address exists, so the node is appended at
      // the end.
      return base.AddChild(node);
    }
  }
}
