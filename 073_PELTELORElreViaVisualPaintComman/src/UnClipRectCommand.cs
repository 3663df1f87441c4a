/*
 * Decodes a rectangle the same way ClipRectCommand does, but Execute ignores it. Execute restores
 * the clip region most recently pushed by a ClipRectCommand, replacing the current clip entirely,
 * so clip and unclip commands must be paired and nested.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for UnClipRectCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{B0224D71-1222-4DE7-BEBF-7F011D789CCB}")]
	public class UnClipRectCommand : RectangleCommandBase
	{		

		public UnClipRectCommand() : base()
		{
		}

		public UnClipRectCommand(ReadHelper rh) : base()
		{
			short wLeft   = rh.ReadShort();
			int iTop    =  rh.ReadShort();
			int iRight  =  rh.ReadShort();
			int iBottom =  rh.ReadShort();

			Rectangle RectToSet = GetRectangle(wLeft, iTop, iRight, iBottom);
			RectToSet.Width += 1;
			RectToSet.Height += 1;
			Rectangle = RectToSet;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			// Reads the existing state data, the place where ClipRectCommand's AssureAvailable
			// stored the pushed regions.
			VisuStateData data = VisuStateData.FromExisting(rend.Data);
			//vorher gepushte Region wiederherstellen
			//	d.h. letztes cliprect wiederherstellen	
			g.SetClip(data.ClippingStack.Pop(), CombineMode.Replace);
		}

		public override string ToString()
		{
			return string.Format("UnClipRectCommand:\n\t{0}", base.ToString());
		}
	}
}
