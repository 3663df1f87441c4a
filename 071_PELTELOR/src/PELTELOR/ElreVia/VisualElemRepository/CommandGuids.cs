using System;


namespace PELTELOR.ElreVia.VisualElemRepository
{
	 /// <summary>
	/// Container class that contains the GUIDs of the commands used by this package.
	/// </summary>
	abstract class CommandGuids
	{
		/// <summary>
        /// Protected default constructor to avoid object creation.
        /// </summary>
        protected CommandGuids()
        {
        }

        /// <summary>
        /// GUID of the installation command category
        /// </summary>
        static public readonly Guid InstallationCommandCategory = new Guid("{5D307819-752A-4ea4-BCAC-D96D23491133}");
		
        /// <summary>
        /// GUID of the visual command category
        /// </summary>
		static public readonly Guid VisualCommandCategory = new Guid("{A1E02DE2-F18A-4EA4-B2DC-56537264BC62}");
    } // endclass

}
