using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
using System.Collections.Generic;

namespace ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper
{
	/// <summary>
	/// Hierarchical settings key. The indexer builds child items without touching the device, and
	/// the component and handler are taken from the root ConfigComponent.
	/// </summary>
	public class ConfigItem
	{
		protected string stName;
		bool _bGlobal = false;
		ConfigItem parent;

		/// <summary>
		/// Builds a new child item on each access; nothing is cached, so the global flag set by
		/// Load or Save applies only to that instance.
		/// </summary>
		public ConfigItem this[string name] => new ConfigItem { stName = name, parent = this };
		public ConfigItem this[int index] => this[index.ToString()];

		/// <summary>
		/// Loads a value from the config
		/// </summary>
		/// <returns>The value</returns>
		public string Load() => Load(false);

		/// <summary>
		/// Loads a value from the config
		/// </summary>
		/// <param name="bGlobal">True if the config item is global, false for project related data</param>
		/// <returns>The value</returns>
		public string Load(bool bGlobal)
		{
			// The flag persists on this instance and changes ItemKey for every later call,
			// including LoadInt and CheckExists, which do not reset it.
			_bGlobal = bGlobal;
			return ConfigHandler.readValue(this);
		}

		/// <summary>
		/// Returns a list of strings stored in this config node
		/// Starts with the specified index and reads in increasing index order until the first item does not exist.
		/// </summary>
		public List<string> LoadIndexList(int startIndex)
		{
			var configList = new List<string>();
			var i = startIndex;
			string valueStr = null;

			// Stops at the first missing index, so a gap ends the list early; e.g. keys 0, 1 and 3
			// with startIndex 0 return only two values.
			while ((valueStr = ConfigHandler.readValue(this[i++])) != null){
				configList.Add(valueStr);
			}

			return configList;
		}

		protected virtual ConfigHandler ConfigHandler => parent.ConfigHandler;
		public virtual string ComponentKey => parent.ComponentKey;

		public virtual string ItemKey
		{
			get
			{
				// Project-scoped keys join the parent path with dots, e.g. "a.b.c"; global keys
				// use only this item's own name.
				if (!_bGlobal)
				{
					string stKey = parent.ItemKey;
					// The root ItemKey is empty, so top-level children get no leading dot.
					if (stKey != string.Empty)
						stKey += ".";
					return stKey + stName;
				}

				return stName;
			}
		}

		/// <summary>
		/// Loads a value from the config
		/// </summary>
		/// <returns>The value</returns>
		public int LoadInt() => ConfigHandler.readIntValue(this);

		/// <summary>
		/// Saves a value into the config
		/// </summary>
		/// <param name="value">The value to store.</param>
		internal void Save(string value) => Save(value, false);

		/// <summary>
		/// Saves a value into the config
		/// </summary>
		/// <param name="value">The value to store.</param>
		///	<param name="bGlobal">True if the config item is global, false for project related data</param>
		internal void Save(string value, bool bGlobal)
		{
			_bGlobal = bGlobal;
			ConfigHandler.writeValue(this, value);
		}

		/// <summary>
		/// Saves a value into the config
		/// </summary>
		/// <param name="value">The value to store.</param>
		internal void Save(int value) => Save(value, false);

		/// <summary>
		/// Saves a value into the config
		/// </summary>
		/// <param name="value">The value to store.</param>
		///	<param name="bGlobal">True if the config item is global, false for project related data</param>
		internal void Save(int value, bool bGlobal)
		{
			_bGlobal = bGlobal;
			ConfigHandler.writeValue(this, value.ToString());
		}

		/// <summary>
		/// Deletes the config node.
		/// </summary>
		internal void Delete() => Delete(false);

		/// <summary>
		/// Deletes the config node.
		/// </summary>
		/// <param name="bGlobal">True if the config item is global, false for project related data</param>
		internal void Delete(bool bGlobal)
		{
			_bGlobal = bGlobal;
			ConfigHandler.Delete(this);
		}

		/// <summary>
		/// Checks if the config node exists.
		/// </summary>
		internal bool CheckExists() => ConfigHandler.CheckExists(this);
	}


	/// <summary>
	/// Root of a ConfigItem tree: it supplies the handler and component and ends the parent chain
	/// with an empty key.
	/// </summary>
	public class ConfigComponent : ConfigItem
	{
		private string componentName;
		private ConfigHandler configHandler;

		public ConfigComponent(ConfigHandler configHandler, string componentName)
		{
			this.configHandler = configHandler;
			this.componentName = componentName;
			this.stName = string.Empty;
		}

		public override string ComponentKey => componentName;
		public override string ItemKey => string.Empty;
		protected override ConfigHandler ConfigHandler => configHandler;
	}
}
