/*
 * Decodes an edit-field rectangle, font, alignment and initial value bytes. Execute then places a
 * TextBox on an online renderer that has no input control yet, scaling it by the editor's zoom
 * factor. The command stores itself in the box's Tag and keeps the renderer in _Renderer.
 * OnKeyPressed and FinishInput both depend on that renderer. On Return, the typed text is encoded
 * and posted as event 512, and the box stays open until EditBoxResponseCommand calls FinishInput.
 * On Escape, the command posts the Escape flag and closes the box at once.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.VisualEditor;
using _3S.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	/// <summary>
	/// Summary description for OpenEditControlCommand.
	/// </summary>
	[StorageVersion("3.3.0.0")]
	[TypeGuid("{A9996BFB-1A6F-4C3D-AC03-2F332E5BA995}")]
	public class OpenEditControlCommand : CommandBase
	{
		/// <summary>
		/// These values are sent as the second argument of event 512. CommitW marks a payload
		/// encoded as a two-byte string.
		/// </summary>
		private enum ResultFlags : uint
		{
			Commit = 1,
			Escape = 2,
			CommitW = 3,
		}
		
		private Rectangle _rElement;
		/// <summary>
		/// Assigned only in Execute. OnKeyPressed checks it for null, but FinishInput assumes it is
		/// set.
		/// </summary>
		IOnlineEditorRenderer _Renderer;
		private Font _Font;
		private UInt16 _usAlignment;

		private string _stInitialVal;
		private byte[] _abyInitialVal;
		private bool _bIntelByteOrder;

		/// <summary>
		/// Assigned only inside the InitialVal getter. Execute reads InitialVal before hooking up
		/// key handling, which ensures the encoding is ready when OnKeyPressed encodes the text.
		/// </summary>
		Encoding _encoding;

		public OpenEditControlCommand() : base()
		{
		}

		public OpenEditControlCommand(ReadHelper rh) : base()
		{
			// Skips two shorts so that the rectangle fields line up.
			rh.ReadShort();	//unused in PLC
			rh.ReadShort();	//unused in PLC
			int left = rh.ReadShort();
			int top = rh.ReadShort();
			int right = rh.ReadShort();
			int bottom = rh.ReadShort();
			_rElement = Rectangle.FromLTRB(left, top, right, bottom);
			uint dwFontFlags = rh.ReadDWord();
			ushort wFontHeight = rh.ReadWord();
			ushort wLen  = rh.ReadWord();
			string stFontName = rh.ReadString(wLen, Encoding.Default);
			FontStyleFlags additionalFontStyle = 0;
			// This Font constructor measures size in points, unlike SetFontCommand, which uses
			// pixels.
			_Font = new Font(stFontName, wFontHeight, 
				FontCommandHelper.GetFontFlags(dwFontFlags, ref additionalFontStyle)
				);
			_usAlignment = rh.ReadWord();
			ushort wLenVal  = rh.ReadWord();
			_abyInitialVal = rh.ReadBytes(wLenVal);
			_bIntelByteOrder = rh.IntelByteOrder;
		}

		public override void Execute(Graphics g, IVisualEditorRenderer rend)
		{
			if (rend is IOnlineEditorRenderer)
			{
				_Renderer = (IOnlineEditorRenderer)rend;
				// An existing input control is left alone, so a second open command does nothing
				// while one box is active.
				if (_Renderer.InputControl == null)
				{		// create and show the new edit-control
					IOnlineEditorRenderer2 renderer2 = (IOnlineEditorRenderer2)_Renderer;
					IVisualEditor3 vis3 = null;
					float zoomFactor = 1;
					if (renderer2 != null && renderer2.Control != null)
						vis3 = renderer2.Control as IVisualEditor3;
					if (vis3 != null)
						zoomFactor = vis3.ZoomFactor;
					TextBox box = new System.Windows.Forms.TextBox();
					box.Font = _Font;
					box.TextAlign = FontCommandHelper.GetTextAlignment(_usAlignment);

					// Multiline is switched on while the size is set so that the single-line auto
					// height of the TextBox does not override the computed height. It is then
					// switched back off.
					int height =  (int)_Font.GetHeight(g);
					box.Location = new Point(_rElement.Left + 3, GetYPos(_rElement.Top, height));
					box.Multiline = true;
					box.MinimumSize = new Size(_rElement.Size.Width - 6, height);
					box.Size = new Size(_rElement.Size.Width - 6, height);
					box.Multiline = false;
					if (zoomFactor != 1)
					{
						// Example: font height 20 at zoom 1.5 gives 20*0.7*1.5=21, which becomes
						// the new font size. Location and width are scaled by 1.5.
						height = (int)(height * 0.7 * zoomFactor);
						box.Font = new Font(_Font.FontFamily, height, _Font.Style);
						box.Location = new Point((int)(box.Location.X * zoomFactor),
												 (int)(box.Location.Y * zoomFactor));
						int width = (int)(box.Size.Width * zoomFactor);
						box.Multiline = true;
						box.MinimumSize = new Size(width, height);
						box.Size = new Size(width, height);
						box.Multiline = false;
					}
					if (renderer2 is IOnlineEditorRenderer4)
						((IOnlineEditorRenderer4)renderer2).OffsetEditControlWhenDeviceImageIsShown(box, zoomFactor, true);
					box.KeyPress += new KeyPressEventHandler(OnKeyPressed);
					// The Tag is how EditBoxResponseCommand finds this command so it can call
					// FinishInput.
					box.Tag = this;
					// Reading InitialVal decodes the initial bytes and fixes _encoding for later
					// commits.
					box.Text = InitialVal;
					box.PasswordChar = this.PasswordChar;
					box.SelectAll();
					//activate and show the edit control
					//the renderer has a reference to the inputControle and 
					//the exechandler disposes the editcontrol
					_Renderer.InputControl = box;
				}
			}
		}

		protected virtual char PasswordChar
		{
			get
			{
				return '\0';
			}
		}

		protected virtual bool IsWString
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Decodes lazily, once, using the wide-string setting of the subclass and the stream's
		/// byte order.
		/// </summary>
		private string InitialVal
		{
			get
			{
				if (_stInitialVal == null)
				{
					if (IsWString)
					{
						if (_bIntelByteOrder)
							_encoding = Encoding.Unicode;
						else
							_encoding = Encoding.BigEndianUnicode;
					}
					else
					{
						_encoding = Encoding.Default;
					}
					// convert			
					_stInitialVal = _encoding.GetString(_abyInitialVal, 0, _abyInitialVal.Length);
				}
				return _stInitialVal;
			}
		}

		public override string ToString()
		{
			return string.Format("OpenEditControlCommand:\n\tRect: {0}", _rElement);
		}

		// handle the text you type in the edit controle
		private void OnKeyPressed(object sender, KeyPressEventArgs e)
		{
			if ((IsFinishInputKey(e.KeyChar)) && (_Renderer != null) 
				&& (sender is TextBox))
			{
				if (IsReturn(e.KeyChar))
				{
					TextBox textedit = (TextBox)sender;
					// One zero terminator is added, plus a second one for wide strings. Example:
					// "ab" in UTF-16 takes 4 bytes plus 2, giving 6. In a single-byte encoding it
					// takes 2 plus 1, giving 3.
					int inputLength = _encoding.GetByteCount(textedit.Text) + 1;
					if (IsWString)
						++inputLength;
					// convert
					byte[] inputBuf = new byte[inputLength];

					_encoding.GetBytes(textedit.Text, 0, textedit.Text.Length, inputBuf, 0);
					inputBuf [inputLength-1] = 0;
					ResultFlags resultFlags = ResultFlags.Commit;
					if (IsWString)
					{
						inputBuf[inputLength - 2] = 0; // string-termination
						resultFlags = ResultFlags.CommitW;
					}
					IRendererExtension3 rendExt3 = _Renderer as IRendererExtension3;
					// The flag is raised before posting. EditBoxResponseCommand lowers it when the
					// response arrives.
					if (rendExt3 != null)
						rendExt3.CommittingEnteredValue = true;
					_Renderer.PostEvent(512, (uint)resultFlags, 0, Rectangle.Empty, inputBuf);
				}
				else
				{
					// No payload is sent on Escape, and the box is removed without waiting for a
					// response.
					_Renderer.PostEvent(512, (uint)ResultFlags.Escape, 0, Rectangle.Empty, null);
					FinishInput();
				}
				// Marks the key as handled so Return and Escape characters do not reach the
				// TextBox itself.
				e.Handled = true;
			}
		}

		/// <summary>
		/// Requires both _Renderer and its InputControl to be set. Unhooking the handler before
		/// disposal releases the box's reference to this command.
		/// </summary>
		internal void FinishInput()
		{
			// THIS IS VERY IMPORTANT ! otherwise editboxcontrols remain in memory as long as VISU is open and creates problems (e.g. when input a string that is too long)
			_Renderer.InputControl.KeyPress -= new KeyPressEventHandler(OnKeyPressed);	// THIS IS VERY IMPORTANT ! otherwise editboxcontrols remain in memory as long as VISU is open and creates problems (e.g. when input a string that is too long)
			_Renderer.InputControl.Hide();
			_Renderer.InputControl.Dispose();
			_Renderer.InputControl = null;
		}


		bool IsFinishInputKey(char c)
		{
			return (IsEscape(c) || IsReturn(c));
		}

		private bool IsReturn(char c)
		{
			return(c == '\r');
		}

		private bool IsEscape(char c)
		{
			return (c == (char)27);
		}

		/// <summary>
		/// Alignment bit 8 means bottom and bit 4 means centre. Bit 8 wins if both are set. Example
		/// with top 100, element height 40 and text height 16: bottom gives 121, centre gives 112,
		/// and the default gives 103.
		/// </summary>
		private int GetYPos(int iYOffset, int iHeight)
		{
			if ((_usAlignment & 8) != 0)
			{
				return iYOffset + _rElement.Height -  iHeight - 3;
			}
			else if ((_usAlignment & 4) != 0)
			{
				return iYOffset + (_rElement.Height - iHeight)/2;
			}
			return iYOffset + 3;
		}
	}
}
