/*
 * Handles the device's answer to an edit-box input. The result short is read from the stream. On
 * Success or Close, it finds the TextBox currently held by the online renderer and, if that box's
 * Tag is the OpenEditControlCommand that created it, calls FinishInput to remove the box. Failed
 * leaves the box in place.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for EditBoxResponseCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{9EAAE381-44B8-475E-B589-686FC595F968}")]
	public class EditBoxResponseCommand : CommandBase
	{
		enum EditBoxResponses : int
		{
			Success = 0,
			Failed = 1,
			Close = 2
		}
		
		/// <summary>
		/// Holds the raw value, so codes outside the enum are kept and treated like Failed.
		/// </summary>
		int _iResult;

		public EditBoxResponseCommand() : base()
		{
		}

		public EditBoxResponseCommand(ReadHelper rh) : base()
		{
			_iResult = rh.ReadShort();
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if ((_iResult == (int)EditBoxResponses.Success) || (_iResult == (int)EditBoxResponses.Close))
			{		
				if (rend is IOnlineEditorRenderer)
				{
					IOnlineEditorRenderer renderer = (IOnlineEditorRenderer)rend;
					if (renderer.InputControl != null && renderer.InputControl.Tag != null
						&& renderer.InputControl.Tag is OpenEditControlCommand)
					{
						((OpenEditControlCommand)renderer.InputControl.Tag).FinishInput();
					}
				}
			}
			// Cleared for every result. OpenEditControlCommand sets this flag to true just before
			// posting a committed value.
			IRendererExtension3 rendExt3 = rend as IRendererExtension3;
			if (rendExt3 != null)
				rendExt3.CommittingEnteredValue = false;
		}

		public override string ToString()
		{
			return string.Format("EditBoxResponseCommand:\n\tResult: {0}", _iResult);
		}
	}
}
