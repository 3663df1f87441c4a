namespace FenveZa.Devices.Editors
{
	using _3S.ElreVia.Core.Online;
	using _3S.ElreVia.Core.Online.GwClient;
	using System.Net;

	/// <summary>
	/// NodeResolverInfo
	/// </summary>
	public class NodeResolverInfo
	{
		/// <summary>
		/// Field _ip
		/// </summary>
		private IPAddress _ip;

		/// <summary>
		/// Field _usPort
		/// </summary>
		private ushort _usPort;

		/// <summary>
		/// Field _blkDrvType
		/// </summary>
		private BlockDriverType _blkDrvType;

		/// <summary>
		/// FIeld _blkDrvFlags
		/// </summary>
		private BlockDriverFlags _blkDrvFlags = BlockDriverFlags.ResolveBlkDrvAddressDirectly;

		/// <summary>
		/// Field _stName
		/// </summary>
		private string _stName = string.Empty;

		/// <summary>
		/// Field _stAddress
		/// </summary>
		private string _stAddress = string.Empty;

		/// <summary>
		/// Field _address
		/// </summary>
		private IDeviceAddress _address;

		/// <summary>
		/// Field _bIsActiveDevice
		/// </summary>
		private bool _bIsActiveDevice;

		/// <summary>
		/// Initializes a new instance of the NodeResolverInfo class.
		/// </summary>
		public NodeResolverInfo()
		{
			// Zero is cast to the enum type here, so this BlockDriverType need not match any named
			// member.
			this._blkDrvType = 0;
		}

		/// <summary>
		/// Initializes a new instance of the NodeResolverInfo class. It initializes the class with the specified parameters
		/// </summary>
		/// <param name="ip">IP Address</param>
		/// <param name="usPort">Port</param>
		/// <param name="blkDrvType">Block driver type</param>
		/// <param name="blkDrvFlags">Block driver flags</param>
		/// <param name="stName">Node name</param>
		/// <param name="deviceAddress">Device address</param>
		/// <param name="bIsActiveDevice">Determines if the specified node is the active device</param>
		public NodeResolverInfo(System.Net.IPAddress ip, ushort usPort, BlockDriverType blkDrvType, BlockDriverFlags blkDrvFlags, string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
		{
			// The address string is only set when an address is passed in; otherwise it keeps its
			// empty default and does not become null.
			this._ip = ip;
			this._usPort = usPort;
			this._blkDrvType = blkDrvType;
			this._blkDrvFlags = blkDrvFlags;
			this._stName = stName;
			this._address = deviceAddress;
			if (_address != null)
			{
				this._stAddress = deviceAddress.ToString();
			}
			this._bIsActiveDevice = bIsActiveDevice;
		}

		/// <summary>
		/// Initializes a new instance of the NodeResolverInfo class. It initializes the class with the specified parameters
		/// </summary>
		/// <param name="stName">Node name</param>
		/// <param name="deviceAddress">Device address</param>
		/// <param name="bIsActiveDevice">Determines if the specified node is the active device</param>
		public NodeResolverInfo(string stName, IDeviceAddress deviceAddress, bool bIsActiveDevice)
		{
			// This constructor leaves IP and port unset and block driver type at zero, and keeps
			// the default flag ResolveBlkDrvAddressDirectly.
			this._stName = stName;
			this._address = deviceAddress;
			if (this._address != null)
			{
				this._stAddress = deviceAddress.ToString();
			}

			this._bIsActiveDevice = bIsActiveDevice;
		}

		/// <summary>
		/// Gets or sets block driver type
		/// </summary>
		public BlockDriverType BlockDriver
		{
			get { return this._blkDrvType; }
			set { this._blkDrvType = value; }
		}

		/// <summary>
		/// Gets or sets block driver flags
		/// </summary>
		public BlockDriverFlags BlockDriverFlags
		{
			get { return this._blkDrvFlags; }
			set { this._blkDrvFlags = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the node is the active device.
		/// </summary>
		public bool IsActiveDevice
		{
			get { return this._bIsActiveDevice; }
			set { this._bIsActiveDevice = value; }
		}

		/// <summary>
		/// Gets or sets IP Address
		/// </summary>
		public IPAddress IP
		{
			get { return this._ip; }
			set { this._ip = value; }
		}
		
		/// <summary>
		/// Gets or sets port
		/// </summary>
		public ushort Port
		{
			get { return this._usPort; }
			set { this._usPort = value; }
		}

		/// <summary>
		/// Gets name
		/// </summary>
		public string NodeName
		{
			get { return this._stName; }
		}

		/// <summary>
		/// Gets a string representation of a node address
		/// </summary>
		public string AddressString
		{
			get { return this._stAddress; }
		}

		/// <summary>
		/// Gets node address
		/// </summary>
		public IDeviceAddress Address
		{
			get { return this._address; }
		}
	}
}
