namespace FenveZa.BririNia.Modules.Scanning
{
	using FenveZa.MachineControlStudio.ProjectBuilder;

	/// <summary>
	/// The class to represent module properties in the DataGrid. Implementing INotifyPropertyChanged allows
	/// the DataGrid to refresh on any property changed.
	/// </summary>
	public class ModuleViewModel : ViewModelBase
    {
        /// <summary>
        /// The module resolver.
        /// </summary>
        public ICouplerModuleDeviceResolver Resolver { get; private set; }

        /// <summary>
        /// Gets the project device string.
        /// </summary>
        public string ProjectDeviceString => this.Resolver?.ProjectDeviceDescription?.DeviceInfo.Name ?? "<Empty>";

		/// <summary>
		/// Gets the online device string.
		/// </summary>
		public string OnlineDeviceString
		{
			get
			{
				// An online slot with no description and id 0 is treated as empty. A nonzero id
				// with no description is a module that was detected but not recognised.
				if (this.Resolver.OnlineDeviceDescription == null &&
				    this.Resolver.OnlineModuleId == 0)
				{
					return "<Empty>";
				}

				if (this.Resolver.OnlineDeviceDescription == null &&
				    this.Resolver.OnlineModuleId > 0)
				{
					// The id is shown as four lowercase hex digits, so 26 becomes "Unknown Module
					// (0x001a)".
					return $"Unknown Module (0x{this.Resolver.OnlineModuleId:x4})";
				}

				return this.Resolver?.OnlineDeviceDescription?.DeviceInfo.Name ?? "<Empty>";
			}
		}

        /// <summary>
        /// The resolution action.
        /// </summary>
        public ProjectResolutionAction ProjectResolutionAction => this.Resolver?.ProjectResolutionAction ?? ProjectResolutionAction.Out_of_Scope;

        /// <summary>
        /// The position of the module on the coupler.
        /// </summary>
        public int ModulePosition { get; private set; }

        /// <summary>
        /// Initialises a new instance of the <see cref="ModuleViewModel"/> class.
        /// </summary>
        public ModuleViewModel(ICouplerModuleDeviceResolver resolver)
        {
	        this.Resolver = resolver;
        }

        /// <summary>
        /// Initialises a new instance of the <see cref="ModuleViewModel"/> class.
        /// </summary>
        public ModuleViewModel(ICouplerModuleDeviceResolver resolver, int order) : this(resolver)
		{
			this.ModulePosition = order;
		}

        /// <summary>
        /// Provides a nice ToString for the object.
        /// </summary>
        /// <returns>
        /// A string describing the resolver.
        /// </returns>
        public override string ToString()
        {
	        return "Project : (" + this.ProjectDeviceString + ") -> Online : (" + this.OnlineDeviceString + ")";
        }
    }
}
