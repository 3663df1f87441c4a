namespace FenveZa.MachineControlStudio.MonitoringProviders
{
	/// <summary>
	/// An interface for describing a variable on the target machine.
	/// </summary>
	public interface ICompiledVariable
	{
		#region Public Properties

		/// <summary>
		/// Gets/sets the memory area of this variable.
		/// </summary>
		int MemoryArea
		{
			get;
			set;
		}

		/// <summary>
		/// Gets/sets the offset into the memory area for this variable.
		/// </summary>
		int MemoryLocationOffset
		{
			get;
			set;
		}

		/// <summary>
		/// Gets/sets the compiled size of the variable down on the target.
		/// </summary>
		int CompiledSize
		{
			// Together with MemoryArea and MemoryLocationOffset this gives the byte range the
			// variable fills; for offset 16 and size 4 it covers bytes 16 to 19.
			get;
			set;
		}

		/// <summary>
		/// Gets/sets the full name of the variable on the target.
		/// </summary>
		string Name
		{
			get;
			set;
		}

		#endregion
	}
}
