namespace FenveZa.Devices.Editors
{
	/// <summary>
	/// The different address modes for communications that can be used.
	/// </summary>
	public abstract class AddressMode
	{
		/// <summary>
		/// Creates a new AddressMode object instance.
		/// </summary>
		protected AddressMode() 
		{ 
		}

		/// <summary>
		/// The device name address mode.
		/// </summary>
		public static readonly int DEVICE_NAME = 0;
		/// <summary>
		/// The ELREVIA address mode.
		/// </summary>
		public static readonly int ELREVIA_ADDRESS = 1;

		/// <summary>
		/// Indicates an unresolved source address
		/// </summary>
		public static readonly string UNRESOLVED_ADDRESS = "0000.0000.0000";

	}

}
