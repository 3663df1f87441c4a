using System;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Provides guids which are not in _3S.ElreVia.Core.Commands.CommandIDs or _3S.ElreVia.Core.Commands.Types
	/// </summary>
	abstract class Guids
	{
	    /// <summary>
	    /// Resolved once on first access: the PropertyView2 factory if its node item factory can be
	    /// created, otherwise the older property view factory.
	    /// </summary>
	    internal static Guid EffectivePropertyViewFactoryGuid
	    {
	        get { return s_EffectivePropertyViewFactoryGuid.Value; }
	    }

	    /// <summary>
		/// Constructor (no instance)
		/// </summary>
		protected Guids()
		{		
		}


		//
		// provide the IDs of all commands which are used by editors
		//
		#region Known Command Guids
        
        /// <summary>
		/// Id of the Edit undo actual version
		/// </summary>
		public static readonly System.Guid EditUndo = new System.Guid( "{9ECCAF22-3293-4165-943E-88C2C40B4A58}" );

		/// <summary>
		/// Id of the Edit redo actual version
		/// </summary>
		public static readonly System.Guid EditRedo =	new System.Guid( "{871B29A1-9E9F-47f9-A5CE-D56C40976743}" );

		/// <summary>
		/// Id of the Edit cut actual version
		/// </summary>
		public static readonly System.Guid EditCut =	new System.Guid( "{586FB001-60CA-4dd1-A2F9-F9319EE13C95}" );

		/// <summary>
		/// Id of the Edit copy actual version
		/// </summary>
		public static readonly System.Guid EditCopy =	new System.Guid( "{E76B8E0B-9247-41e7-93D5-80FE36AF9449}" );

		/// <summary>
		/// Id of the Edit paste actual version
		/// </summary>
		public static readonly System.Guid EditPaste =	new System.Guid( "{73A7678B-2707-44f6-963B-8A4B3C05A331}" );

		/// <summary>
		/// Id of the Edit delete actual version
		/// </summary>
		public static readonly System.Guid EditDelete =	new System.Guid( "{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}" );

		/// <summary>
		/// Id of the Edit select all actual version
		/// </summary>
		public static readonly System.Guid EditSelectAll =	new System.Guid( "{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}" );

		/// <summary>
		/// Id of the toolbox view factory
		/// </summary>
		public static readonly System.Guid ToolboxViewFactory = new System.Guid( "{1C243B97-28C7-494b-BF6C-4B158342FA86}" );


		/// <summary>
		/// Id of the tag toolbox view factory
		/// </summary>
		public static readonly System.Guid TagToolboxViewFactory = new System.Guid( "{bb2ddb9f-7490-4702-962c-e63194e7bd94}" );

        /// <summary>
        /// Id of the Visualiation Property Set in the Property Framework
        /// </summary>
        public static readonly System.Guid VisualPropertyGuid = new System.Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}");

		/// <summary>
		/// Id of the Views Factory
		/// </summary>
		internal static readonly System.Guid StructuredViewDevices = new System.Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}");

		/// <summary>
		/// Id of the Views Factory
		/// </summary>
		internal static readonly System.Guid StructuredViewPous = new System.Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}");
        
        /// <summary>
		/// Project desription, guid of the interface
		/// </summary>
		internal static readonly System.Guid ProjectInfoObjectGuid = new System.Guid( "{11C0FC3A-9BCF-4dd8-AC38-EFB93363E521}" );

        /// <summary>
		/// General description of the interface (old solution)
		/// </summary>
		private static readonly System.Guid PropertyViewFactory = new System.Guid( "{458169A4-3ABD-4340-AB70-8B75496D76AA}" );

        /// <summary>
		/// General description of the interface (propertyview2 solution)
		/// </summary>
		private static readonly System.Guid PropertyView2Factory = new System.Guid( "{27714325-70fe-4311-a98c-f608f40ccebd}" );

        /// <summary>
        /// The availability check runs only once per process, through Lazy.
        /// </summary>
        private static readonly Lazy<bool> s_usingPropertyView2 = new Lazy<bool>(() => APEnvironment.TryCreatePropertyView2NodeItemFactory() != null);

        private static readonly Lazy<Guid> s_EffectivePropertyViewFactoryGuid = new Lazy<Guid>(
	        () => s_usingPropertyView2.Value ? PropertyView2Factory : PropertyViewFactory);

		#endregion  // Known Command Guids

	}


    /// <summary>
    /// Reports each missing element name once per instance, whatever object or severity comes
    /// later.
    /// </summary>
    internal class NotInstalledElementsReporting
    {
        System.Collections.Hashtable _ht = new System.Collections.Hashtable();

        public void ReportMissing(string stName, int nProjectHandle, Guid gdObject, Severity severity)
        {
            // Deduplication is by name only; a second object using the same missing element gets
            // no message.
            if (!_ht.Contains(stName))
            {
                _ht.Add(stName, null);
                String stMessage = String.Format(Strings.ElementNotInstalled_Pattern, stName);
                APEnvironment.MessageStorage.AddMessage(new VisualMessageCategory(), new VisualMessage(severity, stMessage, gdObject, nProjectHandle));
            }
        }
    }

}
