namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Supplies the compatibility attributes shared by data-source generators.
	/// </summary>
	internal abstract class OriginalDataSourceTypeGenerator
	{
		protected OriginalDataSourceTypeGenerator()
		{}

		/// <summary>
		/// Gets the compatibility attribute to inform the ElreVia compiler, that the data source type of this structure
		/// is the dataserver-class
		/// </summary>
		protected string CompatibilityOriginalDataserverTypeAttribute
		{
			get
			{
				string stCompatibilityAttribute = string.Empty;
				// Emitted only for compiler versions from 3.5.1 below 3.5.17; other versions get
				// an empty string.
				if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
				{
					stCompatibilityAttribute = string.Format("{{attribute '{0}' := 'original'}}", "OriginalDataSourceType");
				}
				return stCompatibilityAttribute;
			}
		}

		/// <summary>
		/// Gets the compatibility attribute to inform the ElreVia compiler, that the item is not to be added in the dataserver interface
		/// </summary>
		protected string CompatibilityDataserverHiddenItemAttribute
		{
			get
			{
				string stCompatibilityAttribute = string.Empty;
				if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
				{
					stCompatibilityAttribute = string.Format("{{attribute '{0}'}}", "DataSourceHiddenItem");
				}
				return stCompatibilityAttribute;
			}
		}
	}
}
