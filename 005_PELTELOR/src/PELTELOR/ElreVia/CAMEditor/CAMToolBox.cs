using System;
using System.Drawing;
using _3S.ElreVia.ToolBox;

namespace PELTELOR.ElreVia.CAMEditor
{
	#region CAM tool box category

	/// <summary>
	/// This singleton class provides infos about the CAMS ToolBox category.
	/// </summary>
	public class CAMToolBoxCategory : IToolBoxCategory
	{
		/// <summary>
		/// The singleton instance of the class.
		/// </summary>
		public static readonly CAMToolBoxCategory Singleton = new CAMToolBoxCategory();

		/// <summary>
		/// String Description
		/// </summary>
		public string Description
		{
			// Read on each get rather than stored in the singleton, so the text follows the
			// culture in effect at the time of the call.
			get	{ return Strings.CamToolBoxCategory_Description; }
		}

		/// <summary>
		/// String Text (Name of Category)
		/// </summary>
		public string Text
		{
			get	{	return Strings.CamToolBoxCategory_Name;	}
		}
	} // class

	#endregion

	#region class CAMPointerToolBoxItem

	/// <summary>
	/// A ToolBox item, which selects a pointer tool, which can select object from the CAM.
	/// </summary>
	public class CAMPointerToolBoxItem : IToolBoxItem
	{
		/// <summary>
		/// Returns the icon of the pointer tool.
		/// </summary>
		public Icon LargeIcon { get	{ return this.SmallIcon; } }

		/// <summary>
		/// Returns the descriptive text of the pointer tool.
		/// </summary>
		public string Description { get { return Strings.CamPointerToolBoxItem_Description; } }

		/// <summary>
		/// Returns the display text of the pointer tool.
		/// </summary>
		public string Name { get { return Strings.CamPointerToolBoxItem_Name; } }

		/// <summary>
		/// Returns always false
		/// </summary>
		public bool Draggable	{	get	{ return false; }	}

		/// <summary>
		/// Returns always true
		/// </summary>
		public bool Enabled { get { return true; } }

		/// <summary>
		/// Returns the icon of trhe pointer tool.
		/// </summary>
		public Icon SmallIcon
		{
			// this.GetType() is the runtime type, so a subclass in another assembly would pass
			// that assembly's type, not this one's. The icon is fetched anew on every get; nothing
			// is cached here.
			get { return ((_3S.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.
						 GetIcon( this.GetType(), "_3S.ElreVia.CAMEditor.Resources.PointerSmall.ico" ); }
		}

		/// <summary>
		/// Returns the pointer tool's category.
		/// </summary>
		public IToolBoxCategory Category { get { return CAMToolBoxCategory.Singleton; } }
	}

	#endregion

	#region class CAMPointToolBoxItem

	/// <summary>
	/// A toolbox item which selects the cam point inserter. After this toolbox item is selected, a user will be able to insert points
	/// into a segment just by left clicking in the segment.
	/// </summary>
	public class CAMPointToolBoxItem : IToolBoxItem
	{
		/// <summary>
		/// Returns the icon.
		/// </summary>
		public Icon LargeIcon
		{
			// No separate large image; the toolbox gets the small icon for both sizes.
			get { return this.SmallIcon; } 
		}

		/// <summary>
		/// Returns the descriptive text
		/// </summary>
		public string Description
		{
			get { return Strings.CamPointToolBoxItem_Description; } 
		}

		/// <summary>
		/// Returns the text of the tool box item.
		/// </summary>
		public string Name
		{
			get { return Strings.CamPointToolBoxItem_Name; } 
		}

		/// <summary>
		/// Returns always false.
		/// </summary>
		public bool Draggable
		{
			get { return false; } 
		}

		/// <summary>
		/// Returns always true.
		/// </summary>
		public bool Enabled
		{
			// Constant, so the item never greys out, whatever state the editor is in.
			get { return true; } 
		}

		/// <summary>
		/// Returns the icon for the cam point
		/// </summary>
		public Icon SmallIcon
		{
			// The resource name is the full dotted name, so renaming the namespace or moving the
			// .ico means changing this string too.
			get { return ((_3S.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.
						 GetIcon( this.GetType(), "_3S.ElreVia.CAMEditor.Resources.PointSmall.ico" ); }
		}

		/// <summary>
		/// Returns the cam point inserter's category.
		/// </summary>
		public IToolBoxCategory Category { get { return CAMToolBoxCategory.Singleton; } }
	}

	#endregion

	#region class TappetToolbox

	/// <summary>
	/// A toolbox item which selects the tappet inserter. After this toolbox item is selected, a user will be able to insert a 
	/// tappet and its primary tracks into the cam just by left clicking in the point where he wants the track to be.
	/// </summary>
	public class CAMTappetToolBoxItem : IToolBoxItem
	{
		/// <summary>
		/// Returns the icon
		/// </summary>
		public Icon LargeIcon
		{
			get { return this.SmallIcon; } 
		}

		/// <summary>
		/// Returns the descriptive text.
		/// </summary>
		public string Description
		{
			get { return Strings.CamTappetToolBoxItem_Description; } 
		}

		/// <summary>
		/// Returns the display name of this object
		/// </summary>
		public string Name
		{
			get { return Strings.CamTappetToolBoxItem_Name; } 
		}

		/// <summary>
		/// Returns always false.
		/// </summary>
		public bool Draggable
		{
			// Fixed at false; the tappet is placed by clicking in the cam, not by dragging from
			// the toolbox.
			get { return false; } 
		}

		/// <summary>
		/// Returns always true.
		/// </summary>
		public bool Enabled
		{
			get { return true; } 
		}

		/// <summary>
		/// Returns the icon of tappet tool.
		/// </summary>
		public Icon SmallIcon
		{
			// Same lookup as the other tools; only the resource name differs, and it must match
			// the embedded file's full name.
			get { return ((_3S.ElreVia.Core.IEngine)APEnvironment.Engine).ResourceManager.
						 GetIcon( this.GetType(), "_3S.ElreVia.CAMEditor.Resources.TappetSmall.ico" ); }
		}

		/// <summary>
		/// Returns the tappet tool's category
		/// </summary>
		public IToolBoxCategory Category { get { return CAMToolBoxCategory.Singleton; } }
	}
	#endregion
}
