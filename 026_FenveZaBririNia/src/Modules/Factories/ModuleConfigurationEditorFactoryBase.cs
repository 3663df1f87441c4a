namespace FenveZa.BririNia.Modules.Factories
{
	using _3S.ElreVia.DeviceEditor;
	using _3S.ElreVia.DeviceObject;
	using System.Linq;

	/// <summary>
    /// Base class to handle creation of module config editors.
    /// </summary>
    internal abstract class ModuleConfigurationEditorFactoryBase : IConnectorEditorFactory
    {
		#region Private Fields

		private int _type;
		private string _id;
		private ConnectorRole _role;

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates the module editor based on the device and connector information provided
		/// </summary>
		public abstract IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);

		#endregion


		#region Protected Constructors

		/// <summary>
		/// Initialises a new instance of the <see cref="ModuleConfigurationEditorFactoryBase"/> class.
		/// </summary>
		protected ModuleConfigurationEditorFactoryBase(int type, string id, ConnectorRole role)
        {
            this._type = type;
            this._id = id;
            this._role = role;
        }
        #endregion

        #region Public Methods

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            IConnector12 connector12 = connector as IConnector12;
            // All three conditions must hold: the connector must be an IConnector12, have the
            // matching role, and have the matching module type.
            if (connector12 != null && connector12.ConnectorRole == this._role && connector.ModuleType == this._type)
            {
                // The page id must also appear in the connector's allowed pages, so a matching
                // type alone does not get this editor chosen.
                if (!connector12.AllowedPages.Contains(this._id))
	                return -1;
                // A match returns priority 200, and -1 means this factory does not apply.
                return 200;
            }
            return -1;
        }

        #endregion
    }
}
