using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
	#region Using directives

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	using _3S.ElreVia.Core.Components;
	using _3S.ElreVia.PropertyView;

	#endregion

	/// <summary>
	/// A renderer and editor (=GenericInputTreeTableViewEditor) for the GenericInputAction
	/// used to present the InputAction in the treetableview.
	/// </summary>
	/// <remarks>
	/// NoDoc
	/// </remarks>
	[TypeGuid("{107A5320-8231-4fc9-BD3E-4C34750BE843}")]
	public class GenericInputActionTreeTableViewRenderer : _3S.ElreVia.PropertyView.IPropertyViewRenderer
	{

		#region Private Data

		private static IPropertyViewRenderer	s_inputRenderer		= null;

		private static StringFormat			    _format				= null;

		#endregion

		/// <remarks>
		/// NoDoc
		/// </remarks>
		public static IPropertyViewRenderer GenericRenderer
		{
			get
			{
				AssureSingletonCreated();
				return s_inputRenderer;
			}
		}
		
		/// <summary>
		/// Static helper for creating the Singleton.
		/// </summary>
		private static void AssureSingletonCreated()
		{
			// The shared StringFormat is built together with the instance, so only code that has
			// gone through GenericRenderer may use _format. Not thread-safe; it is meant for the
			// UI thread.
			if(s_inputRenderer==null)
			{
				s_inputRenderer									= new GenericInputActionTreeTableViewRenderer();
				_format											= new StringFormat(StringFormat.GenericTypographic);
				_format.Alignment								= StringAlignment.Near;
				// NoWrap together with EllipsisCharacter keeps long action text on a single line
				// and cuts it with "...".
				_format.FormatFlags								= StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoWrap;
				_format.LineAlignment							= StringAlignment.Center;
				_format.Trimming								= StringTrimming.EllipsisCharacter;
			}
		}

		/// <summary>
		/// The GUID for the renderer.
		/// </summary>
		/// <remarks>
		/// NoDoc
		/// </remarks>
		public static Guid Guid
		{
			get
			{
				// Throws IndexOutOfRange if the TypeGuid attribute is ever removed from the class.
				object[] attribs=typeof(GenericInputActionTreeTableViewRenderer).GetCustomAttributes(typeof(TypeGuidAttribute),false); 
				return ((TypeGuidAttribute) attribs[0]).Guid;
			}
		}


		#region IPropertyViewRenderer Members

		/// <summary>
		/// Gets the Brush that is used while drawing the forecolor of the nodeDescription.
		/// </summary>
		/// <remarks>
		/// NoDoc
		/// </remarks>
		private Brush GetForeColorBrush (IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return new SolidBrush (nodeDescription.ForeColor);
		}

		/// <summary>
		/// Gets the Brush that is used while drawing the backcolor of the nodeDescription.
		/// </summary>
		/// <remarks>
		/// NoDoc
		/// </remarks>
		private Brush GetBackColorBrush (IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			// Transparent, so the cell background set by the grid shows through the filled
			// rectangle.
			return new SolidBrush (System.Drawing.Color.Transparent);
		}

        /// <inheritdoc/>
		public void DrawCell(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			if(nodeDescription==null)
				throw new ArgumentNullException("nodeDescription");
			if(g==null)
				throw new ArgumentNullException("g");

			// Any value other than InputActionData draws nothing.
			InputActionData actionData          = nodeDescription.Value as InputActionData;
			Rectangle  bounds					= nodeDescription.Bounds;

			if(actionData!=null)
			{
				Icon smallIcon	= GenericInputActionTreeTableViewEditor.GetActionSmallIcon(actionData.InputAction);
				if(smallIcon!=null)
				{
					using(Image image	= smallIcon.ToBitmap())
					{
						if(image!=null)
							g.DrawImageUnscaled(image, bounds.Left+2, bounds.Top+(bounds.Height-SystemInformation.SmallIconSize.Height)/2, SystemInformation.SmallIconSize.Width, SystemInformation.SmallIconSize.Height);
					}
				}

				string	itemString	= actionData.InputAction.ToString();

				// The text starts after icon width + 6 (2px left margin + 4px gap);
				// GetEditableArea only skips width + 4, so the two areas do not line up exactly.
				bounds.X			= bounds.X		+ (SystemInformation.SmallIconSize.Width+6);
				bounds.Width		= bounds.Width	- (SystemInformation.SmallIconSize.Width+6);

				if(itemString!=null)
				{
					using(Brush backgroundBrush = GetBackColorBrush(nodeDescription, nColumnIndex))
						g.FillRectangle(backgroundBrush, bounds);
					using(Brush foregroundBrush = GetForeColorBrush(nodeDescription, nColumnIndex))
						g.DrawString(itemString, nodeDescription.Font, foregroundBrush, bounds, _format);
				}
			}
		}

        /// <inheritdoc/>
		public Rectangle GetEditableArea(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{
			Rectangle editableArea = nodeDescription.Bounds;
			editableArea.X += (SystemInformation.SmallIconSize.Width + 4);
			editableArea.Width -= (SystemInformation.SmallIconSize.Width + 4);

			return editableArea;
		}

		/// <inheritdoc/>
		public int GetPreferredWidth(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, Graphics g)
		{//according to InputAction.ToString()
			if(nodeDescription==null)
				throw new ArgumentNullException("nodeDescription");
			if(g==null)
				throw new ArgumentNullException("g");

			// As in DrawCell, a value that is not InputActionData has no text; only the icon's room
			// is measured.
			InputActionData	data			= nodeDescription.Value as InputActionData; 
			
			string stackString	= data != null ? data.InputAction.ToString() : null;
			int preferred	= 0;
			if(stackString!=null)
			{
				// A width of -1 means no wrap limit; the +1 makes up for the cast to int cutting
				// off the fraction.
				preferred	= (int)g.MeasureString(stackString, nodeDescription.Font, -1, _format).Width + 1;
				preferred	+= 2; // adding left and right indentation.
				
			}
			// Makes room for the icon, to match the offset used in GetEditableArea.
			preferred += SystemInformation.SmallIconSize.Width + 4;
			return preferred;

		}

		/// <inheritdoc/>
		public string GetStringRepresentation(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			if(nodeDescription==null)
				throw new ArgumentNullException("nodeDescription");

			return (nodeDescription.Value as InputActionData)?.InputAction.ToString();
		}

		#endregion

	}
}
