namespace FenveZa.Devices.Editors
{
	using _3S.ElreVia.Core.Device;

	/// <summary>
	/// DeviceIdentification
	/// </summary>
	internal class DeviceIdentification : IDeviceIdentification
	{
		/// <summary>
		/// The device identity
		/// </summary>
		private string _id;

		/// <summary>
		/// The type
		/// </summary>
		private int _type;

		/// <summary>
		/// The version
		/// </summary>
		private string _version;

		/// <summary>
		/// Initializes a new instance of the DeviceIdentification class.
		/// </summary>
		/// <param name="type">Device type</param>
		/// <param name="id">Device identity</param>
		/// <param name="version">Device version</param>
		public DeviceIdentification(long type, long id, long version)
		{
			// The cast keeps only the low 32 bits of the type.
			this._type = (int)type;
			// The id is split into two 16-bit halves in hex; for example 0x00120034 gives "0012
			// 0034".
			this._id = string.Format("{0:X4} {1:X4}", (id >> 16) & 0xFFFF, id & 0xFFFF);
			this._version = string.Format("{0}.{1}.{2}.{3}", (version >> 24) & 0xFF, (version >> 16) & 0xFF, (version >> 8) & 0xFF, version & 0xFF);
		}

		/// <summary>
		/// Gets device type
		/// </summary>
		public int Type
		{
			get
			{
				return this._type;
			}
		}

		/// <summary>
		/// Gets device identity
		/// </summary>
		public string Id
		{
			get
			{
				return this._id;
			}
		}

		/// <summary>
		/// Gets device version
		/// </summary>
		public string Version
		{
			get
			{
				return this._version;
			}
		}
	}
}
