/*
 * Edits how a frame is chosen: by a direct value typed in or picked from an input assistant, or by
 * an expression, plus an index field that the radio buttons do not affect. UpdateControlStates
 * enables inputs by radio button. InitializeIntellisense may swap the expression and index text
 * boxes for IEC text editors; the value accessors and selection methods then use those editors.
 * GetPositionOffset and SetPositionOffset encode a selection so that the upper 16 bits of its
 * start name the field and the lower 16 bits hold the character offset.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.InputAssistant;
using _3S.ElreVia.IECTextEditor;

using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Implements IInputActionControl through the two position offset methods; InitializeBounds
	/// does nothing.
	/// </summary>
	public class FrameSelectionGloballyControl : System.Windows.Forms.UserControl, IInputActionControl
	{
		// Flags to set the offset position.
		private const int AssignDirectlyPropertyFlag = 0x000000;
		private const int AssignExpressionPropertyFlag = 0x010000;
		private const int AssignIndexPropertyFlag = 0x020000;
	
		#region Controls
		
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button _btnPossibleExpressions;
		private System.Windows.Forms.Button _btnPossibleVisus;
		private System.Windows.Forms.TextBox _tbAssign;
		private System.Windows.Forms.RadioButton _rbAssign;
		private System.Windows.Forms.RadioButton _rbAssignExpression;
		private System.Windows.Forms.TextBox _tbAssignExpr;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox _tbIndex;
		private System.Windows.Forms.Button _btnInputAssistIndex;

		#endregion
		
		#region Fields

		/// <summary>
		/// Stays Guid.Empty until CallingObject is set; passed to the input assistant and to the
		/// intellisense callback.
		/// </summary>
		private Guid _gdCallingObject = Guid.Empty;
		
		/// <summary>
		/// Null until InitializeIntellisense creates it; every accessor and selection method checks
		/// for null and falls back to the text box.
		/// </summary>
		private ISingleLineIECTextEditor _iecTextEdFrameExpr;
		private ISingleLineIECTextEditor _iecTextEdIndex;

		/// <summary>
		/// The cached project handle used in the intellisense callback.
		/// </summary>
		private int _nProjectHandle;

		private System.ComponentModel.Container components;

		#endregion // Fields

		#region Constructors

		public FrameSelectionGloballyControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion // Constructors

		#region IInputActionControl

		public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
		{} // NOP

		public void SetPositionOffset(long lPositionOffset, System.Windows.Forms.Control control)
		{
			int nSelStart = 0;
			int nSelLength = 0;
			// The start returned here still carries the field tag above the character position.
			_3S.ElreVia.Controls.Controls.ControlPositionHelper.SplitPosition(lPositionOffset, out nSelStart, out nSelLength);
			
			// Example: a start of 0x00010005 gives property 1 (expression) and position 5.
			int nProperty = (int)(nSelStart & 0xFFFF0000) >> 16;
			int nPos = nSelStart & 0x0FFFF;

			// Focus moves to the control and group box before any branch; if no branch matches,
			// this is the only effect.
			this.Focus();
			groupBox1.Focus();

			// A direct or expression selection is restored only while that radio button is
			// checked; otherwise its tag is ignored.
			if ((_rbAssign.Checked)
				&& (nProperty == (AssignDirectlyPropertyFlag >> 16)))
			{
				_tbAssign.Focus();
				_tbAssign.Select(nPos, nSelLength);
				return;
			}

			if ((_rbAssignExpression.Checked)
				&& (nProperty == (AssignExpressionPropertyFlag >> 16)))
			{
				if (_iecTextEdFrameExpr != null)
				{
					_iecTextEdFrameExpr.Select(nPos, nSelLength);
				}
				else
				{
					_tbAssignExpr.Focus();
					_tbAssignExpr.Select(nPos, nSelLength);
				}
				
				return;
			}

			// The index selection is restored whichever radio button is checked.
			if (nProperty == (AssignIndexPropertyFlag >> 16))
			{
				if (_iecTextEdIndex != null)
				{
					_iecTextEdIndex.Select(nPos, nSelLength);
					return;
				}
				else
				{
					_tbIndex.Focus();
					_tbIndex.Select(nPos, nSelLength);
				}
			}
		} // SetPositionOffset(...)

		public long GetPositionOffset(System.Windows.Forms.Control control)
		{
			int nSelStart = 0;
			int nSelLength = 0;
			
			// Fields are tested in the order direct, expression, index and the first with a
			// non-empty selection wins; the direct case adds no tag because its flag is zero.
			if (_rbAssign.Checked && (_tbAssign.SelectionLength > 0))
			{					
				nSelStart = _tbAssign.SelectionStart;
                nSelLength = _tbAssign.SelectionLength;

				return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nSelStart, nSelLength);	
			}
			
			if (_rbAssignExpression.Checked)
			{
				// A selection in either the IEC editor or the text box lets this branch run; the
				// values are then read from the IEC editor whenever one exists.
				if (((_iecTextEdFrameExpr != null) && (_iecTextEdFrameExpr.SelectionLength > 0)) || (_tbAssignExpr.SelectionLength > 0))
				{
					if (_iecTextEdFrameExpr != null)
					{
						nSelStart = _iecTextEdFrameExpr.SelectionStart;
						nSelLength = _iecTextEdFrameExpr.SelectionLength;
					}
					else
					{
						nSelStart = _tbAssignExpr.SelectionStart;
						nSelLength = _tbAssignExpr.SelectionLength;
					}
				
					// Example: start 5, length 3 becomes start 0x00010005 before combining, which
					// SetPositionOffset splits back into property 1, position 5.
					nSelStart |= AssignExpressionPropertyFlag;

					return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nSelStart, nSelLength);
				}
			}
			
			if (((_iecTextEdIndex != null) && (_iecTextEdIndex.SelectionLength > 0)) || (_tbIndex.SelectionLength > 0))
			{
				if (_iecTextEdIndex != null)
				{
					nSelStart = _iecTextEdIndex.SelectionStart;
					nSelLength = _iecTextEdIndex.SelectionLength;
				}
				else
				{
					nSelStart = _tbIndex.SelectionStart;
					nSelLength = _tbIndex.SelectionLength;
				}
				
				nSelStart |= AssignIndexPropertyFlag;

				return _3S.ElreVia.Controls.Controls.ControlPositionHelper.CombinePosition(nSelStart, nSelLength);
			}
			
			// Zero means no field has a selection.
			return 0;
		} // GetPositionOffset(...)

		#endregion // IInputActionControl


		/// <summary>
		/// Initializes intellisense style input assistance for the expression and index editors.
		/// This method must be called when the control is already initialized.
		/// </summary>
		public void InitializeIntellisense(int nProjectHandle, Guid gdOwningObj)
		{
			// Cached for EditorIntellisenseCallback, which runs later from the editors.
			_nProjectHandle = nProjectHandle;

			// IEC editor for the frame expression
			if (_iecTextEdFrameExpr == null)
			{
				// Guarded by the null check, so repeated calls keep the first editor; the text box
				// and button go to the helper together with expression categories for the owning
				// object.
				_iecTextEdFrameExpr = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
					_tbAssignExpr,
					_btnPossibleExpressions,
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(
						nProjectHandle, 
						gdOwningObj),
					new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle,
					gdOwningObj);
			}

			// IEC editor for the index
			if (_iecTextEdIndex == null)
			{
				// The index uses the plain variant of the same helper and shares the same
				// callback.
				_iecTextEdIndex = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditor(
					_tbIndex,
					_btnInputAssistIndex,
					CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(
						nProjectHandle, 
						gdOwningObj),
					new IntelliSenseItemsCallback(EditorIntellisenseCallback),
					nProjectHandle,
					gdOwningObj);
			}

			// Applies the current radio state to the editors just created.
			UpdateControlStates();
		}

		#region InitializeComponent

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: sizes and texts come from resources, and the click and CheckedChanged
		/// handlers are wired here.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrameSelectionGloballyControl));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this._btnInputAssistIndex = new System.Windows.Forms.Button();
			this._tbIndex = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this._btnPossibleExpressions = new System.Windows.Forms.Button();
			this._btnPossibleVisus = new System.Windows.Forms.Button();
			this._tbAssign = new System.Windows.Forms.TextBox();
			this._rbAssign = new System.Windows.Forms.RadioButton();
			this._rbAssignExpression = new System.Windows.Forms.RadioButton();
			this._tbAssignExpr = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this._btnInputAssistIndex);
			this.groupBox1.Controls.Add(this._tbIndex);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this._btnPossibleExpressions);
			this.groupBox1.Controls.Add(this._btnPossibleVisus);
			this.groupBox1.Controls.Add(this._tbAssign);
			this.groupBox1.Controls.Add(this._rbAssign);
			this.groupBox1.Controls.Add(this._rbAssignExpression);
			this.groupBox1.Controls.Add(this._tbAssignExpr);
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// _btnInputAssistIndex
			// 
			resources.ApplyResources(this._btnInputAssistIndex, "_btnInputAssistIndex");
			this._btnInputAssistIndex.Name = "_btnInputAssistIndex";
			// 
			// _tbIndex
			// 
			resources.ApplyResources(this._tbIndex, "_tbIndex");
			this._tbIndex.Name = "_tbIndex";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _btnPossibleExpressions
			// 
			resources.ApplyResources(this._btnPossibleExpressions, "_btnPossibleExpressions");
			this._btnPossibleExpressions.Name = "_btnPossibleExpressions";
			// 
			// _btnPossibleVisus
			// 
			resources.ApplyResources(this._btnPossibleVisus, "_btnPossibleVisus");
			this._btnPossibleVisus.Name = "_btnPossibleVisus";
			this._btnPossibleVisus.Click += new System.EventHandler(this._btnPossibleVisus_Click);
			// 
			// _tbAssign
			// 
			resources.ApplyResources(this._tbAssign, "_tbAssign");
			this._tbAssign.Name = "_tbAssign";
			// 
			// _rbAssign
			// 
			resources.ApplyResources(this._rbAssign, "_rbAssign");
			this._rbAssign.Name = "_rbAssign";
			this._rbAssign.CheckedChanged += new System.EventHandler(this._rbAssign_CheckedChanged);
			// 
			// _rbAssignExpression
			// 
			resources.ApplyResources(this._rbAssignExpression, "_rbAssignExpression");
			this._rbAssignExpression.Name = "_rbAssignExpression";
			this._rbAssignExpression.CheckedChanged += new System.EventHandler(this._rbAssignExpression_CheckedChanged);
			// 
			// _tbAssignExpr
			// 
			resources.ApplyResources(this._tbAssignExpr, "_tbAssignExpr");
			this._tbAssignExpr.Name = "_tbAssignExpr";
			// 
			// FrameSelectionGloballyControl
			// 
			this.Controls.Add(this.groupBox1);
			resources.ApplyResources(this, "$this");
			this.Name = "FrameSelectionGloballyControl";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);
		
		}
		#endregion

		#region IAssignMethod Members

		public AssignType AssignType
		{
			get
			{
				// Any state other than the direct button being checked, including neither, reads
				// as Expression.
				if (_rbAssign.Checked)
					return AssignType.Directly;
				return AssignType.Expression;
			}	
			set
			{
				// Every value other than Directly checks the expression button.
				if (value == AssignType.Directly)
					_rbAssign.Checked = true;
				else
					_rbAssignExpression.Checked = true;
			}
		}

		public string AssignDirectlyValue
		{
			get
			{
				return _tbAssign.Text;
			}
			set
			{
				_tbAssign.Text = value;
			}
		}

		public string AssignExpressionValue
		{
			get
			{
				// Reads the IEC editor when InitializeIntellisense has created one, otherwise the
				// text box, so the property works before and after that call.
				if (_iecTextEdFrameExpr != null)
				{
					return _iecTextEdFrameExpr.Text;
				}
				
				return _tbAssignExpr.Text;
			}
			set
			{
				// Null becomes an empty string for the IEC editor; the text box branch gets value
				// as passed.
				string stText = value ?? string.Empty;

				if (_iecTextEdFrameExpr != null)
				{
					_iecTextEdFrameExpr.Text = stText;
				}
				else
				{
					_tbAssignExpr.Text = value;
				}
			}
		}

		public string AssignIndexValue
		{
			get
			{
				if (_iecTextEdIndex != null)
				{
					return _iecTextEdIndex.Text;
				}
				
				return _tbIndex.Text;
			}
			set
			{
				// Same null handling and editor fallback as AssignExpressionValue.
				string stText = value ?? string.Empty;

				if (_iecTextEdIndex != null)
				{
					_iecTextEdIndex.Text = stText;
				}
				else
				{
					_tbIndex.Text = value;
				}
			}
		}

		public Guid CallingObject
		{
			get
			{
				return _gdCallingObject;
			}
			set
			{
				_gdCallingObject = value;
			}
		}

		#endregion

		#region Eventhandler

		private void _btnPossibleVisus_Click(object sender, System.EventArgs e)
		{
			// Any exception from the assistant is caught and ignored, leaving the direct text
			// unchanged.
			try
			{
				// Offers frame elements by element and by access path, for the primary project and
				// the calling object.
				IInputAssistantService inputAssistant = APEnvironment.CreateInputAssistantService();
				
				IInputAssistantCategory[] categories = new IInputAssistantCategory[2]{
					APEnvironment.CreateAvailableFrameElementsByElementInputAssistantCategory(),
					APEnvironment.CreateAvailableFrameElementsByAccessPathInputAssistantCategory()
				};

				string selectedResult = inputAssistant.Invoke(
					categories,
					null,
					null,
					null,
					null,
					null,
					APEnvironment.Engine.Projects.PrimaryProject.Handle,
					_gdCallingObject,
					this);

				// A null result leaves the direct text unchanged.
				if (selectedResult != null)
				{
					_tbAssign.Text = selectedResult;	
				}
			}
			catch
			{}
		} // _btnPossibleVisus_Click(...)

		/// <summary>
		/// Both radio handlers call UpdateControlStates, so a change on either button re-applies
		/// the enabled states.
		/// </summary>
		private void _rbAssign_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		private void _rbAssignExpression_CheckedChanged(object sender, System.EventArgs e)
		{
			UpdateControlStates();
		}

		/// <summary>
		/// Updates the control state dependent upon the currently selected radio button.
		/// </summary>
		private void UpdateControlStates()
		{
            // The direct text box and its assistant button follow the direct button, the
            // expression controls follow the expression button; the index controls are not
            // touched.
            _tbAssign.Enabled = _btnPossibleVisus.Enabled = _rbAssign.Checked;
			_btnPossibleExpressions.Enabled = _rbAssignExpression.Checked;

			// Once an IEC editor exists, it is enabled through EnableIecTextEditor instead of the
			// text box.
			if (_iecTextEdFrameExpr != null)
			{
				InputAssistantUtilities.EnableIecTextEditor(
					_rbAssignExpression.Checked,
					_iecTextEdFrameExpr);
			}
			else
			{
				_tbAssignExpr.Enabled = _rbAssignExpression.Checked;
			}
		} // UpdateControlStates()

		/// <summary>
		/// Event handler for evaluating intellisense-items for the expression and index editors.
		/// </summary>
		/// <param name="stAccessPath">the logical access path</param>
		/// <param name="icons">the icons</param>
		/// <param name="texts">the texts for each single intellisense-item.</param>
		/// <param name="descriptions">the descriptions for each single intellisense-item.</param>
		/// <param name="bIncludeKeywordsIfAppropriate">include the keywords if appropriate.</param>
		private void EditorIntellisenseCallback(
			string stAccessPath,
			out Icon[] icons,
			out string[] texts,
			out string[] descriptions,
			out bool bIncludeKeywordsIfAppropriate)
		{
			// Uses the project handle cached by InitializeIntellisense and the CallingObject GUID,
			// not the owning object passed to that method.
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(
				stAccessPath,
				out icons,
				out texts,
				out descriptions,
				out bIncludeKeywordsIfAppropriate,
				_nProjectHandle,
				_gdCallingObject,
				false,
				null);
		} // EditorIntellisenseCallback(...)

		#endregion

	}
}

/* ---- End Of File ---- */
