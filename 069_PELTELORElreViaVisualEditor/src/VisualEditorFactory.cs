using System;
using System.Drawing;
using System.Resources;

using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Views;

using _3S.ElreVia.VisualEditor;
namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// Factory class for editor.
	/// </summary>
	[TypeGuid("{B51CE6DB-A985-4e51-A095-76663B0CAFD2}")]
	public class VisualEditorFactory : IModelessEditorViewFactory
	{
		/// <summary>
		/// Loads the Description text at call time from the Strings resources.
		/// </summary>
		private System.Resources.ResourceManager _resourceMgr = new ResourceManager(typeof(Strings));

		/// <summary>
		/// Creates a new view instance.
		/// </summary>
		/// <returns>The newly created view instance.</returns>
		public IEditorView Create()
		{
			// Creates the compound editor, not a bare VisualEditor.
			return new CompoundVisualEditor();
		}
		
		/// <summary>
		/// Checks whether this view factory can create a view that can display and compile object 
		/// with the specified interface type and embedded interface types.
		/// </summary>
		/// <param name="stObjectItf">The specified interface type which is the name of the object.</param>
		/// <param name="stEmbeddedObjectItf">The type of the optional object that is embedded in object described by stObjectItf.</param>
		/// <returns>True if this factory can create a view that can accept a object of the 
		/// specified type.</returns>
		public bool CanAcceptObject( string stObjectItf, string stEmbeddedObjectItf )
		{
			// Needs an exact match on the full interface name; AcceptsObjectType also accepts
			// derived types.
			return stObjectItf == typeof( _3S.ElreVia.VisualObject.IVisualObject ).FullName;		
		}

		/// <summary>
		/// Determines whether this instance can accept objects of the specified type.
		/// </summary>
		/// <param name="objectItfType">The specified object interface type.</param>
		/// <param name="embeddedObjectItfTypes">The specified embedded object types.</param>
		/// <returns>
		/// 	<c>true</c> if this factory can create a view that can accept a object of the 
		/// specified type, otherwise <c>false</c>.
		/// </returns>
		public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
		{
			return typeof( _3S.ElreVia.VisualObject.IVisualObject ).IsAssignableFrom( objectItfType );
		}

		/// <summary>
		/// Gets a larger icon for this factory.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				// The same icon serves as both the large and the small icon.
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// Description of the view.
		/// </summary>
		public string Description
		{
			get
			{
                return _resourceMgr.GetString("VisualEditorFactory_Description");
			}
		}

		/// <summary>
		/// Name of the factory.
		/// </summary>
		public string Name
		{
			get
			{
				return Strings.Visualization_Name;
			}
		}

		/// <summary>
		/// GUID of the factory's command type.
		/// </summary>
		public static Guid  TypeGuid
		{
			get
			{
				TypeGuidAttribute[] attributes = (TypeGuidAttribute[])typeof( VisualEditorFactory ).GetCustomAttributes( typeof( TypeGuidAttribute ), false );
				// Reads this class's TypeGuid attribute; indexing [0] assumes the attribute is
				// present.
				return attributes[0].Guid;
			}
		}
	
		/// <summary>
		/// A small icon for the view.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return Icons.VisuIconSmall;
			}
		}
	}
}
