/*
 * Builds and edits a four-column tree table of device parameters. Parameter sections become
 * expandable rows and visible parameters become leaf rows, whose values are read from and written
 * to per-set byte images held by the editor's conditions. Refill re-runs the conditions, records
 * which sections are expanded and which row is on top, rebuilds every row, and then restores both.
 * Leaf nodes decode their bytes into float text, strings, choice lists or range-limited integers
 * for display, and SetValue encodes edited cells back into the same bytes. The cell data classes
 * and the renderer supply the value column's text and grey out read-only rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using _3S.ElreVia.Controls;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
	#region class ConfigParameterUsrPrmTreeModel
	/// <summary>
	/// common part for both types of usr prm editors
	/// it contains reference to the editor, which generated this structure
	/// </summary>
	internal class ConfigParameterUsrPrmTreeModel : AbstractTreeTableModel
	{
		#region Column Indices
		/// <summary>
		/// The column order matches the AddColumn calls in the constructor, and the GetValue
		/// switches of both node types depend on these indices.
		/// </summary>
		public const int COLIDX_PARAMETER = 0;
		public const int COLIDX_VALUE = 1;
		public const int COLIDX_DATATYPE = 2;
		public const int COLIDX_DEFAULTVALUE = 3;
		#endregion

		/// <summary>
		/// When true, choice cells list the enum texts; when false, they list the numeric keys.
		/// UsrPrmNode reads this through Symbolic on every GetValue and SetValue.
		/// </summary>
		private bool _symbolic;

		/// <summary>
		/// Supplies the conditions, the parameter sets and the user parameter images. Every Refill
		/// and every cell read or write goes through it.
		/// </summary>
		private Sercos3BaseEditor _editor;

		/// <summary>
		/// Its visible rows are used to save and restore the expansion and the scroll position
		/// across a Refill.
		/// </summary>
		private TreeTableView _view;


		public ConfigParameterUsrPrmTreeModel(Sercos3BaseEditor editor, TreeTableView view, bool symbolic)
		{
			_editor = editor;
			_symbolic = symbolic;
			_view = view;

			// The columns are added in COLIDX order so the constants line up with them. Only the
			// value column gets the generic renderer and editor, which handle the cell data
			// objects that UsrPrmNode.GetValue returns.
			this.UnderlyingModel.AddColumn(strings.TreetableColumnName, HorizontalAlignment.Left,
				MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(strings.TreetableColumnValue, HorizontalAlignment.Left, 
				SercosGenericCellTreeTableViewRenderer.Generic, MyGenericCellTreeTableViewEditor.Editor, true);
			this.UnderlyingModel.AddColumn(strings.TreetableColumnType, HorizontalAlignment.Left, 
				MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(strings.TreetableColumnDefault, HorizontalAlignment.Left, 
				MyLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

			// The model is filled here, so it already holds rows when the constructor returns.
			Refill();
		}

		#region Building up the treeview 

		/// <summary>
		/// rebuild internal structures to reflect current configuration
		/// </summary>
		public void Refill()
		{
			// before refilling parameters, click the DoConditions method first
			_editor.Conditions.DoConditions();

			// remember expanded sections in order to restore lates them after refill
			ArrayList arExpandedSections = new ArrayList();
			// View rows are recreated by the rebuild, so the top row's model node is kept to find
			// the matching row afterwards.
			TreeTableViewNode ttvnTopmost = _view.TopNode;
			ITreeTableNode parentOfTopmost = null;
			if (ttvnTopmost != null)
			{ 
				 parentOfTopmost = _view.GetModelNode(ttvnTopmost);
			}
			// The expanded nodes must be recorded before ClearRootNodes, because clearing the
			// model discards the view rows they are read from.
			StoreExpanded(arExpandedSections, _view.Nodes);
			
			//
			// clear model
			//
			this.UnderlyingModel.ClearRootNodes();
			
			//
			// iterate over parameters
			//
			for(int i = 0; i < _editor.Conditions.Parameters.Count; i++)
			{
				// The loop index i identifies the parameter set. It is passed to every node built
				// from this set, so those nodes read DataImage[i] and DefDataImage[i]; for
				// example, rows of set 2 read the bytes of DataImage[2].
				SercosPropritaryParameterSet _sercpps = _editor.Conditions.Parameters[i];
				try
				{
					foreach(SercosParameter sp in _sercpps.Parameters)
						RefillModel(sp, null, i);
				}
				catch(Exception exc)
				{
					
				}
			}

			// Expansion is restored only after all sets have been added, so sections from every
			// set can be matched.
			RestoreExpanded(arExpandedSections, _view.Nodes);
			if (parentOfTopmost != null)
			{
				TreeTableViewNode ttvnNewTopmost;
				// Walks the visible rows from the top. The first row that matches the saved top
				// row becomes the new top row and the method returns; if no row matches, the view
				// keeps whatever position the rebuild left.
				for(ttvnNewTopmost = _view.TopNode; ttvnNewTopmost != null; ttvnNewTopmost = ttvnNewTopmost.NextVisibleNode)
				{
					ITreeTableNode nodeType = _view.GetModelNode(ttvnNewTopmost);
					if (nodeType != null)
					{
						// A parameter row matches when it wraps the same SercosParam as the saved
						// row, and a section row matches when it wraps the same Section.
						if ((nodeType is UsrPrmNode) && (parentOfTopmost is UsrPrmNode) && ((nodeType as UsrPrmNode).SercosParam == (parentOfTopmost as UsrPrmNode).SercosParam)) // UsrPrm parameter is now topmost node
						{
							_view.TopNode = ttvnNewTopmost;
							return;
						}
						else if ((nodeType is UsrPrmSection) && (parentOfTopmost is UsrPrmSection) && ((nodeType as UsrPrmSection).Section == (parentOfTopmost as UsrPrmSection).Section)) // UsrPrm section is now topmost node
						{
							_view.TopNode = ttvnNewTopmost;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// store a collection of expanded usrprm nodes as an arraylist
		/// </summary>
		/// <param name="arExpanded"></param>
		/// <param name="treeNodes"></param>
		internal void StoreExpanded(ArrayList arExpanded, TreeTableViewNodeCollection treeNodes)
		{
			// Recursion descends only below expanded rows, so an expanded section inside a
			// collapsed branch is not recorded.
			foreach(TreeTableViewNode ttvn in treeNodes)
			{
				if (ttvn.Expanded == true)
				{
					
					// Model nodes are stored rather than view rows, because the view rows are
					// rebuilt. Parameter nodes are stored as well, but RestoreExpanded matches
					// only sections.
					ITreeTableNode ttn = _view.GetModelNode(ttvn);
					arExpanded.Add(ttn);
					this.StoreExpanded(arExpanded, ttvn.Nodes);
				}
			}
		}

		/// <summary>
		/// expand those nodes that were already expanded previously
		/// </summary>
		/// <param name="arExpanded"></param>
		/// <param name="treeNodes"></param>
		internal void RestoreExpanded(ArrayList arExpanded, TreeTableViewNodeCollection treeNodes)
		{
			foreach(TreeTableViewNode ttvn in treeNodes)
			{
				ITreeTableNode ttn = _view.GetModelNode(ttvn);
				foreach(ITreeTableNode ittnStoredExpanded in arExpanded)
				{
					// Sections are matched by name, because Refill creates new UsrPrmSection
					// objects. Every section whose name equals that of any stored section is
					// expanded.
					if (
						(ittnStoredExpanded is UsrPrmSection)
						&& (ttn is UsrPrmSection)
						&& ((ittnStoredExpanded as UsrPrmSection).Section.stSectionName == (ttn as UsrPrmSection).Section.stSectionName)
						)
					{
						ttvn.Expand();
					}
				}
				
				// The recursion follows the Expand call, so the children of a section that was
				// just expanded are checked for nested sections too.
				this.RestoreExpanded(arExpanded, ttvn.Nodes);
			}
		}


		/// <summary>
		/// rebuild internal structures of the model
		/// </summary>
		/// <param name="sercosParam"></param>
		/// <param name="parent"></param>
		internal void RefillModel(SercosParameter sercosParam, UsrPrmSection parent, int iParamIndex)
		{
            // Non-section entries become leaf rows; sections become UsrPrmSection rows whose
            // contents are added recursively below.
            if (sercosParam.IsSection == false)
            {
                SercosPropritaryParameter sparam = sercosParam as SercosPropritaryParameter;
                // Invisible parameters get no row at all, so a condition that hides a parameter
                // removes its row on the next Refill.
                if (true == sparam.IsVisible)
                {
                    if (parent == null)
                    {
                        UsrPrmNode rootNode = new UsrPrmNode(this, sparam, iParamIndex);
                        this.UnderlyingModel.AddRootNode(rootNode);
                    }
                    else
                    {
                        // The child constructor adds the node to parent._children, which is what
                        // lets parent.GetIndex return its position for the insert event.
                        UsrPrmNode childNode = new UsrPrmNode(this, sparam, iParamIndex, parent);
                        RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(childNode), childNode));
                    }
                }
            }
            else
            {
                // Despite its name, this local holds a UsrPrmSection.
                UsrPrmSection UsrPrmNode;
                if (parent == null)
                {
                    UsrPrmNode = new UsrPrmSection(this, sercosParam as SercosPropritarySection, null);
                    this.UnderlyingModel.AddRootNode(UsrPrmNode);
                }
                else
                {
                    UsrPrmNode = new UsrPrmSection(this, sercosParam as SercosPropritarySection, parent);
                    RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(UsrPrmNode), UsrPrmNode));
                }
                // Children are added depth first, in the section's own order, and all of them
                // share the iParamIndex of their parameter set.
                foreach (SercosParameter sp in UsrPrmNode.Section.Parameters)
                {
                    
                    RefillModel(sp, UsrPrmNode, iParamIndex);
                }
            }
		}
		#endregion

		#region public properties
		/// <summary>
		/// user parameters of controller
		/// </summary>
		public IUsrPrmContainer UsrPrm
		{
			get
			{
				// Read live from the editor's conditions on each access, so it follows any
				// replacement of the container.
				return _editor.Conditions.UsrPrm;
			}
		}

		public bool Symbolic
		{
			get
			{
				return _symbolic;
			}
			set
			{
				_symbolic = value;
			}
		}
		#endregion

		#region performing events
		/// <summary>
		/// notifies the owner that one node has data with changed visible state
		/// </summary>
		/// <param name="node"></param>
		public void RaiseChanged(ITreeTableNode node)
		{
			// Root nodes have a null Parent, so their index is taken from the model's Sentinel
			// instead.
			if (node == null)
			{
				throw new ArgumentNullException("node");
			}
			int index;
			if (node.Parent != null)
			{
				index = node.Parent.GetIndex(node);
			}
			else
			{
				index = this.UnderlyingModel.Sentinel.GetIndex(node);
			}
			// The node's parent is passed with the node's index in it, so the view repaints that row.
			base.RaiseChanged(new TreeTableModelEventArgs(node.Parent, index, node));
		}

		/// <summary>
		/// Raises a change for the model node behind every view row, recursing through all child
		/// collections, so the view repaints every row.
		/// </summary>
		internal void Invalidate(TreeTableViewNodeCollection treeNodes)
		{
			foreach(TreeTableViewNode ttvn in treeNodes)
			{
				ITreeTableNode ttn = _view.GetModelNode(ttvn);
				if (ttn != null)
				{
					this.RaiseChanged(ttn);
				}

				this.Invalidate(ttvn.Nodes);
			}
		}
		public void Invalidate()
		{
			this.Invalidate(_view.Nodes);
		}
		#endregion

	}
	#endregion

	#region class UsrPrmContainer
	/// <summary>
	/// container of user parameters wrapped into the data node
	/// </summary>
	internal class UsrPrmContainer : IUsrPrmContainer
	{
		/// <summary>
		/// Byte images keyed by parameter set index, which is the same index that UsrPrmNode keeps
		/// as _iUsrParamIndex.
		/// </summary>
		Dictionary<int, byte[]> _dataImage;
		Dictionary<int, byte[]> _default;
		bool _symbolic;

		public UsrPrmContainer(Dictionary<int, byte[]> dataImage, Dictionary<int, byte[]> defDataImage, bool symbolic)
		{
			_dataImage = dataImage;
			_default = defDataImage;
			_symbolic = symbolic;
		}

		#region IUsrPrmContainer Members

		public Dictionary<int, byte[]> DataImage
		{
			set
			{
				_dataImage = value;
			}
			get
			{
				return _dataImage;
			}
		}

		public Dictionary<int, byte[]> DefDataImage
		{
			set
			{
				_default = value;
			}
			get
			{
				return _default;
			}
		}

		/// <summary>
		/// Keys found only in the defaults are skipped. CopyTo throws if a default array is longer
		/// than the data array it is copied into.
		/// </summary>
		public void SetToDefault()
		{
			// The default values are copied into the data image's own arrays, so later edits leave
			// the defaults as they are.
			foreach (KeyValuePair<int, byte[]> entry in _default)
				if (_dataImage.ContainsKey(entry.Key))
					entry.Value.CopyTo(_dataImage[entry.Key], 0);
		}

		public bool Symbolic
		{
			set
			{
				_symbolic = value;
			}
			get
			{
				return _symbolic;
			}
		}

		#endregion
	}
	#endregion


	/// <summary>
	/// A non-editable row showing a section name. Its children list is filled by the child node
	/// constructors, not by this class.
	/// </summary>
	internal class UsrPrmSection : ITreeTableNode
	{
		private SercosPropritarySection _section;
		private UsrPrmSection _parent;
		private ConfigParameterUsrPrmTreeModel _model;

		public SercosPropritarySection Section
		{
			get
			{
				return _section;
			}
		}
		/// <summary>
		/// Children register themselves in their constructors, so the registration order is the
		/// display order.
		/// </summary>
		internal ArrayList _children = new ArrayList();

		public UsrPrmSection(ConfigParameterUsrPrmTreeModel model, SercosPropritarySection section, UsrPrmSection parent)
		{
			_section = section;
			_parent = parent;
			_model = model;
			if (parent != null) parent._children.Add(this);
		}
		#region ITreeTableNode Members

		public int ChildCount
		{
			get
			{
				return _children.Count;
			}
		}

		/// <summary>
		/// An index past the end returns null, while a negative index reaches ArrayList and throws.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			if (nIndex < _children.Count)
			{
				return (ITreeTableNode)_children[nIndex];
			}
			else
			{
				return null;
			}
		}

		public int GetIndex(ITreeTableNode node)
		{
			return _children.IndexOf(node);
		}

		/// <summary>
		/// Only the name column has content; every other column shows an empty string.
		/// </summary>
		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER:
					return _section.stSectionName;
				default:
					return string.Empty;
			}
		}

		public bool HasChildren
		{
			get
			{
				return ChildCount > 0;
			}
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		public void SetValue(int nColumnIndex, object value)
		{
			
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion
	}

	#region class UsrPrmNode
	/// <summary>
	/// this nodes represent sercos parameters
	/// </summary>
	internal class UsrPrmNode : ITreeTableNode
	{
		#region private members
		private SercosPropritaryParameter _param;

		private ConfigParameterUsrPrmTreeModel _model;

		private int _iUsrParamIndex;

		private UsrPrmSection _parent;

		/// <summary>
		/// Set by PrmNode when any bit-description possible value declares the Float format. It
		/// switches GetValue and SetValue to reinterpret the raw bits as a float or a double.
		/// </summary>
		private bool _bIsFloat;

		#endregion

		#region get-only properties
		/// <summary>
		/// parameter of sercos node, references sercppe table, associated with this nodeMap
		/// </summary>
		public SercosPropritaryParameter SercosParam
		{
			get
			{
				return _param;
			}
		}
		#endregion

		/// <summary>
		/// Maps each enum value to its text, sorted by key. It stays empty unless the parameter has
		/// a possible value list.
		/// </summary>
		private SortedList<long, string> _cellItems = new SortedList<long, string>();

		#region constructor
		/// <summary>
		/// The node is added to the parent before PrmNode runs, so the parent can already return
		/// the node's index.
		/// </summary>
		public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, SercosPropritaryParameter param, int iUsrParamIndex, UsrPrmSection parent)
		{
			_parent = parent;
			if (parent != null) 
				parent._children.Add(this);
			PrmNode(model, param, iUsrParamIndex);
		}

		public UsrPrmNode(ConfigParameterUsrPrmTreeModel model, SercosPropritaryParameter param, int iUsrParamIndex)
		{
			PrmNode(model, param, iUsrParamIndex);
		}

		public void PrmNode(ConfigParameterUsrPrmTreeModel model, SercosPropritaryParameter param, int iUsrParamIndex)
		{
			_model = model;
			_param = param;
			_iUsrParamIndex = iUsrParamIndex;
			
			if (param.possibleValueList != null)
			{
				// Float detection sits inside this branch, so a parameter without a possible value
				// list is never treated as a float.
				_cellItems = new SortedList<long, string>(param.possibleValueList.Count);
			
				//
				// is the data type a float?
				//
				if (_param != null && _param.bitDescription != null && _param.bitDescription.PossibleValue != null)
				{
					foreach (PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.BitDescriptionTypePossibleValue PVT in _param.bitDescription.PossibleValue)
					{
						if (PVT.SERCOSDataFormat == PELTELOR.ElreVia.DeviceEditorSercos3.SDDML.SERCOSDataFormat.Float)
						{
							_bIsFloat = true;
						}
					}
				}
				
				foreach (PossibleValue pv in param.possibleValueList)
				{
					// When keys are duplicated, the first text is kept.
					if (!_cellItems.ContainsKey(pv.lEnumValue))
						_cellItems.Add(pv.lEnumValue, pv.stEnumString);
				}
			}
		}
		#endregion

		#region ITreeTableNode Members

		/// <summary>
		/// no children here
		/// </summary>
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}
		
		/// <summary>
		/// no children here
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			// Throws even though ChildCount reports 0, so callers must check HasChildren first.
			throw new InvalidOperationException("No children are defined for this kind of node");
		}

		/// <summary>
		/// no children here
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		/// <summary>
		/// Passed as the converter to the range cell data. It allows surrounding white space, and a
		/// leading sign only when bSigned is true; for example, " -5 " gives -5 when signed and
		/// throws FormatException when unsigned.
		/// </summary>
		private long Range32ValueConverter(string stValue, bool bSigned) 
		{
			System.Globalization.NumberStyles myInt64Style = System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite;
			if (bSigned) myInt64Style |= System.Globalization.NumberStyles.AllowLeadingSign;
			return long.Parse(stValue, myInt64Style);
		} 
		public object GetValue(int nColumnIndex)
		{
			
			switch(nColumnIndex)
			{
				//
				// parameter name
				//
				case ConfigParameterUsrPrmTreeModel.COLIDX_PARAMETER:
					if(string.IsNullOrEmpty(_param.stParameterName))
						return string.Empty;
					else
						return _param.stParameterName;

					//
					// dataimage
					//
				case ConfigParameterUsrPrmTreeModel.COLIDX_VALUE:
				{
					// The current image of this node's parameter set; the indexer throws if no
					// image exists for that index.
					byte[] stBDataImage = _model.UsrPrm.DataImage[_iUsrParamIndex];
					long lvalue = 0;
					if (_bIsFloat)
					{
						string stFloat = string.Empty;
						System.Globalization.CultureInfo floatCulture =
						System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
						
						// uiOffset is a bit offset, so dividing by 8 gives the starting byte; for
						// example, uiOffset 40 reads from byte 5.
						lvalue = PrmDataUtil.GetValue(
							stBDataImage, 
							(_param.uiOffset / 8), 
							_param.DataType, 
							_param.IsBigEndian);
						byte[] ba = BitConverter.GetBytes(lvalue);
						switch (_param.uiBitSize)
						{
							case 32:
								float lFloat = BitConverter.ToSingle(ba, 0);
								// A fixed culture always gives '.' as the decimal separator, and
								// SetValue parses with that same culture.
								stFloat = lFloat.ToString(floatCulture);
								break;
							case 64:
								double dFloat = BitConverter.ToDouble(ba, 0);
								stFloat = dFloat.ToString(floatCulture);
								break;
						}
						
						return new LabelCellTreeTableViewCellData(stFloat, 80);
					}
					else if (_param.stDatatype == "String")
					{
						// The maximum length is the bit size divided by 8; for example, 256 bits
						// allow 32 characters.
						return new LabelCellTreeTableViewCellData(
							PrmDataUtil.GetValueAsString(
							stBDataImage,
							_param.uiOffset / 8,
							_param.DataType).Trim(),
							(int)_param.uiBitSize / 8);
					}
						
					else
					{
						DataType dt = _param.DataType;
						lvalue = PrmDataUtil.GetValue(
							stBDataImage, 
							(_param.uiOffset / 8), 
							dt, 
							_param.IsBigEndian);

					if (_param.possibleValueList != null && _param.possibleValueList.Count > 0)
						{
							
							// bsetFixedChoiceList stays true only if every possible value is
							// editable, and bHasUserValue is true if any one is. A mix of both,
							// such as one fixed entry plus one editable entry, selects the
							// choice-and-value cell.
							bool bsetFixedChoiceList = true;
							bool bHasUserValue = false;
							int iUserIndex = 0;
							int iIndex = 0;
							// die PossibleValue durchlaufen
							// ausgewaehlter Eintrag ist derselbe den wir suchen
							foreach (PossibleValue pv in _param.possibleValueList)
							{
								if (pv.bValueEditable)
								{
									bHasUserValue = true;
								}
								else
								{
									bsetFixedChoiceList = false;
								}

								if (pv.lEnumValue == lvalue)
								{
									// The last matching entry wins, and no match leaves the first
									// entry selected.
									iUserIndex = iIndex;
								}

								iIndex++;
							}

							if ((bHasUserValue == true) && (bsetFixedChoiceList == false))
							{
								return new FixedChoiceAndValueCellTreeTableViewCellData(
									iUserIndex,
									_param.possibleValueList,
									lvalue);
							}
							else
							{

								try
								{
									// ist ein Strings vorhanden so arbeite mit den Keys und Items an sich 
									ArrayList alItems = new ArrayList();
									string str = string.Empty;
									
									// _cellItems is sorted by key, so its order can differ from
									// possibleValueList; that is why the selection index is
									// computed again below.
									foreach (KeyValuePair<long,string> kvpair in _cellItems)
									{
										if (_model.Symbolic)
										{
											alItems.Add(kvpair.Value);
											// bei Symbol muss das Item herausgefunden werden.
											long llvalue = kvpair.Key;

											// Sign-extends keys whose top bit is set for the
											// type's size, so they compare equal to the signed
											// value that was read. For example, with Size 1, key
											// 0xFF has bit 7 set and becomes -1.
											if (dt.IsSigned && ((llvalue & (1 << ((int)dt.Size * 8 - 1))) != 0))
											{
												llvalue |= (-1L << ((int)dt.Size * 8));
											}

											// If several keys match, the text of the last one is
											// kept.
											if (llvalue == lvalue) str = kvpair.Value; // merke das letzte Item
										}
										else
										{
											alItems.Add(kvpair.Key);
										}
									}
									
									for (int i = 0; i < alItems.Count; i++)
									{
										if (_model.Symbolic)
										{
											// bein symbol gibt es nur ein item. lieber hier break
											if ((string)alItems[i] == str)
											{
												// The selection is found by comparing text, so when
												// two keys share a text, the first position is
												// selected.
												iUserIndex = i;
												break;
											}
										}
										else
										{
											if ((long)alItems[i] == lvalue)
											{
												iUserIndex = i;
												break;
											}
										}
									}
						
									// When every possible value is editable, no list is returned
									// here, and the value falls through to the range cell below.
									if (bsetFixedChoiceList == false)
									{
										return new FixedChoiceCellTreeTableViewCellData(
											iUserIndex, 
											alItems);
									}
								}
								catch {}
							}
						}

						// Clamps the declared limits to what the bit size can hold. For example,
						// with signed 16 bits, a maximum of 100000 becomes 32767 and a minimum of
						// -100000 becomes -32768; with unsigned 8 bits, the maximum is at most 255
						// and the minimum at least 0.
						long lMax = _param.lMaximimum;
						long lMin = _param.lMinimum;
						if (_param.DataType.IsSigned)
						{
							lMax = System.Math.Min(lMax, (1L << ((int)_param.uiBitSize - 1)) - 1);
							lMin = System.Math.Max(lMin, -(1L << ((int)_param.uiBitSize - 1)));
						}
						else
						{
							lMax = System.Math.Min(lMax, (1L << ((int)_param.uiBitSize)) - 1);
							lMin = System.Math.Max(lMin, 0);
						}
						return new Range32CellTreeTableViewCellData(
							lvalue.ToString(), 
							lMin, 
							lMax, 
							_param.DataType.IsSigned,
							Range32ValueConverter);
					}
				}
				//
				// datatype
				//
				case ConfigParameterUsrPrmTreeModel.COLIDX_DATATYPE:
					return _param.stDatatype;

					//
					// defaultdatavalue
					//
				case ConfigParameterUsrPrmTreeModel.COLIDX_DEFAULTVALUE:
				{
					// The default image of the same parameter set, decoded at the same offset as
					// the current value.
					byte[] stBDefDataImage = _model.UsrPrm.DefDataImage[_iUsrParamIndex];
					long def = 0;
					if (_param.stDatatype == "String")
					{
						return PrmDataUtil.GetValueAsString(
							stBDefDataImage, 
							_param.uiOffset / 8,
							_param.DataType).Trim();
					}
					else
					{
						DataType dt = _param.DataType;
						def = PrmDataUtil.GetValue(
							stBDefDataImage, 
							(_param.uiOffset / 8), 
							dt, 
							_param.IsBigEndian);

						// Returns the enum text when Symbolic is set and that text is non-empty;
						// otherwise it returns the numeric key as a long rather than as a string.
						if (_param.possibleValueList != null && _param.possibleValueList.Count > 0)
						{
							foreach (KeyValuePair<long, string> kvPair in _cellItems)
							{
								long llvalue = kvPair.Key;
								if (dt.IsSigned && ((llvalue & (1 << ((int)dt.Size * 8 - 1))) != 0))
								{
									llvalue |= (-1L << ((int)dt.Size * 8));
								}

								if (llvalue == def)
								{
									if (_model.Symbolic && (!string.IsNullOrEmpty(kvPair.Value.ToString())))
										return kvPair.Value;
									else
										return kvPair.Key;
								}
							}
						}

						// Without a list, or when no key matches, the default is shown as decimal
						// text.
						return def.ToString();
					}
				}
				default:
					return null;
			}
		}

		/// <summary>
		/// no children here
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// determines whether a cell at the specified column index is editable
		/// for all columns except value column, false is returned
		/// for value column editability is determined by possibility of editing a proper usr param type
		/// </summary>
		/// <param name="nColumnIndex">index of the column</param>
		/// <returns>true, iff the column at the specified column index is editable</returns>
		public bool IsEditable(int nColumnIndex)
		{
			// Only the value column can be edited, and only when the parameter is not read-only.
			if(nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_VALUE && !_param.IsReadonly)
			{
				return true;
			}
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// changes the local image for users parameter
		/// and notifies the view that the image has been changed
		/// </summary>
		/// <param name="nColumnIndex"></param>
		/// <param name="value"></param>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == ConfigParameterUsrPrmTreeModel.COLIDX_VALUE)
			{
				// The type of the edited cell data decides how lvalue is derived, while strings
				// and floats are taken from value.ToString() further down.
				byte[] stBDataImage = _model.UsrPrm.DataImage[_iUsrParamIndex];
				long lvalue = 0;
				if (typeof(Range32CellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
				{
					Range32CellTreeTableViewCellData data = (Range32CellTreeTableViewCellData)value;
					// The range cell's text is parsed by the language model's IEC converter, so it
					// accepts the integer literal forms that this converter recognises.
					IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
					try
					{
						TypeClass tc;
						object oValue;
						converter.GetInteger(
							data.Value, 
							out oValue, 
							out tc);
						lvalue = Convert.ToInt64(oValue);
					}
					catch {}
				}
				
				if (typeof(FixedChoiceAndValueCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
				{
					lvalue = ((FixedChoiceAndValueCellTreeTableViewCellData)value).Value;
				}
				if (
					(typeof(FixedChoiceCellTreeTableViewCellData).IsAssignableFrom(value.GetType()))
					&& (_param.possibleValueList != null && _param.possibleValueList.Count > 0)
					)
				{
					FixedChoiceCellTreeTableViewCellData data = (FixedChoiceCellTreeTableViewCellData)value;
					if (_model.Symbolic)
					{
						// In symbolic mode, the selected text is mapped back to its key; if
						// several keys share that text, the last one wins.
						string str = (string)data.Items[data.Selection];
						foreach (KeyValuePair<long,string> kvpair in _cellItems)
						{
							if (kvpair.Value == str) lvalue = kvpair.Key;
						}
					}
					else
					{
						// In numeric mode, the items are the boxed long keys that GetValue put
						// into the list.
						lvalue = (long)data.Items[data.Selection];
					}
				}
			
				DataType dt = _param.DataType;
				if (stBDataImage != null)
				{
					if (_param.stDatatype == "String")
					{
						// Zeroes the string's whole byte range first, so a shorter new string
						// leaves no old characters behind; bytes past the end of the array are
						// skipped. For example, uiOffset 64 and uiBitSize 128 clear bytes 8 to 23.
						for (uint i = _param.uiOffset / 8; i < (_param.uiOffset + _param.uiBitSize) / 8; i++)
						{
							if (i < stBDataImage.Length)
								stBDataImage[i] = 0x0;

						}
						PrmDataUtil.SetValueAsString(
							stBDataImage,
							_param.uiOffset / 8,
							dt,
							value.ToString());
					}
					else
					{
						if (_bIsFloat)
						{
							System.Globalization.CultureInfo floatCulture =
							System.Globalization.CultureInfo.CreateSpecificCulture("en-US");
							switch (_param.uiBitSize)
							{
								case 32:
								{
									float dFloat;
									// Negative floats and exponent notation are accepted; text
									// that is no number returns here without writing anything.
									if (float.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, floatCulture, out dFloat))
									{
										// The float's bit pattern is stored as an int and widened
										// to long, and SetValue below writes it with the
										// parameter's data type.
										lvalue = BitConverter.ToInt32(BitConverter.GetBytes(dFloat), 0);
									}
									else
										return;

									break;
								}
								case 64:
								{
									double dFloat;
									if (double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, floatCulture, out dFloat))
									{
										lvalue = BitConverter.ToInt64(BitConverter.GetBytes(dFloat), 0);
									}
									else
										return;

									break;
								}
							}
						}

						// Writes lvalue at the starting byte, using the data type's width and the
						// parameter's byte order.
						PrmDataUtil.SetValue(
							stBDataImage,
							(_param.uiOffset / 8),
							dt,
							lvalue,
							_param.IsBigEndian);
					}
				}
				
				// an UI benachrichtigen, dass die Daten verändert worden sind
				_model.RaiseChanged(new TreeTableModelEventArgs(this, nColumnIndex, this));

				// ueberpruefen parameter hat hat bedingungen. Wenn ja refill ausfuehren

				if (_param.possibleValueList != null)
				{
					// A Refill follows whenever any possible value carries conditions, whichever
					// value was chosen, because Refill re-runs DoConditions, which may show or
					// hide parameters.
					bool bRefill = false;
					foreach (PossibleValue pv in _param.possibleValueList)
					{
						if (pv.conditionList != null && pv.conditionList.Count > 0)
						{
							bRefill = true;
						}
					}
					if (bRefill == true)
						_model.Refill();
				}
			}
		}

		/// <summary>
		/// no children here
		/// </summary>
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion
	}
	#endregion
	
	#region class ParameterUtil
	/// <summary>
	/// Static helpers that turn text into a number using the language model scanner, reading only
	/// the first token, or a leading minus followed by the next token.
	/// </summary>
	abstract class ParameterUtil
	{
		public static long GetNumeric(string stvalue)
		{
			_3S.ElreVia.Core.LanguageModel.IToken current = null;
			ulong val = 0;
			bool has_sign = false;
			bool undefined_basis = false;
			Operator op;
			_3S.ElreVia.Core.LanguageModel.IScanner myScanner = APEnvironment.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
			myScanner.GetNext(out current);
			// If the first token is not a number, val stays 0 and 0 is returned.
			if (current.Type == TokenType.Number)
				myScanner.GetInteger(current, out val, out has_sign, out op, out undefined_basis);
			
			// Casting to int keeps the low 32 bits and sign-extends them; for example, 0xFFFFFFFF
			// gives -1.
			if (has_sign)
				return (int)val;
			else
				return (long)val;
		}

		public static long GetNumeric(string stvalue, bool bSigned)
		{
			_3S.ElreVia.Core.LanguageModel.IToken current = null;
			ulong val = 0;
			bool has_sign = false;
			bool _bSigned = false;
			bool undefined_basis = false;
			Operator op;

			_3S.ElreVia.Core.LanguageModel.IScanner myScanner = APEnvironment.LanguageModelMgr.CreateScanner(stvalue, false, false, false, false);
			myScanner.GetNext(out current);
			// A leading minus arrives as a separate operator token, so it is consumed here and the
			// number that follows is negated.
			if (current.Type == TokenType.Operator
				&& myScanner.GetOperator(current) == Operator.Minus)
			{
				_bSigned = true;
				myScanner.GetNext(out current);
			}

			if (current.Type == TokenType.Number)
				myScanner.GetInteger(current, out val, out has_sign, out op, out undefined_basis);

			if (_bSigned)
				return -(long)val;
			else
				return (long)val;
		}
	}
	#endregion

	#region class FixedChoiceAndValueCellTreeTableViewCellData
	/// <summary>
	/// celldata for posiible values of cells
	/// contains the index of the selected item and a string to be edited
	/// </summary>
	public class FixedChoiceAndValueCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		/// <summary>
		/// An index into _items; a negative value makes ToString return an empty string.
		/// </summary>
		private int _selection;
		private long _lValue;
		private LList<PossibleValue> _items = new LList<PossibleValue>();

		public FixedChoiceAndValueCellTreeTableViewCellData(int selection, List<PossibleValue> items, long lValue)
		{
			_selection = selection;
			// The items are copied into this object's own list.
			_items.Capacity = items.Count;
			_items.AddRange(items);
			_lValue = lValue;
		}

		/// <summary>
		/// returns the underlying string
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			if (_selection < 0) return string.Empty;
			try
			{
				// An editable entry displays the numeric value, and a fixed entry displays its
				// enum text; an index past the end throws and is caught, giving an empty string.
				if (_items[_selection].bValueEditable == true)
				{
					return _lValue.ToString();
				}
				else 
				{
					return _items[_selection].stEnumString;
				}
			} 
			catch{}
			return string.Empty;
		}

		/// <summary>
		/// value in selection
		/// </summary>
		public long Value
		{
			get
			{
				return _lValue;
			}
			set
			{
				_lValue = value;
			}
		}

		/// <summary>
		/// selection in items
		/// </summary>
		public int Selection
		{
			get
			{
				return _selection;
			}
		}

		/// <summary>
		/// all items that may be chosen
		/// </summary>
		public System.Collections.IList Items
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Compares the displayed text with culture-sensitive string comparison, so for example
		/// "10" sorts before "9".
		/// </summary>
		public override int CompareTo(object obj)
		{
			return this.ToString().CompareTo(obj.ToString());
		}


		public override GenericCellDataType Type { get { return GenericCellDataType.TriState; } }
	}
	#endregion

	#region class LabelCellTreeTableViewCellData
	public class LabelCellTreeTableViewCellData : GenericCellTreeTableViewCellData
	{
		/// <summary>
		/// Returned through MaxLength; GetValue passes 80 for floats and the byte length for
		/// strings.
		/// </summary>
		int _nMaxLength = 80;
		string _stValue = string.Empty;

		public LabelCellTreeTableViewCellData(string stValue, int nMaxLength)
		{
			_stValue = stValue;
			_nMaxLength = nMaxLength;
		}

		public int MaxLength
		{
			get
			{
				return _nMaxLength;
			}
		}

		public override string ToString()
		{
			return _stValue;
		}

		public override int CompareTo(object obj)
		{
			return this.ToString().CompareTo(obj.ToString());
		}

		public override GenericCellDataType Type { get { return GenericCellDataType.TriState; } }
	}
	#endregion

	#region class SercosGenericCellTreeTableViewRenderer
	/// <summary>
	/// general renderer for all different types of possible value of the user parameters
	/// </summary>
	public class SercosGenericCellTreeTableViewRenderer : LabelTreeTableViewRenderer
	{
		/// <summary>
		/// One shared instance, handed out through Generic to the model's value column.
		/// </summary>
		private static ITreeTableViewRenderer s_generic = new SercosGenericCellTreeTableViewRenderer();

		public SercosGenericCellTreeTableViewRenderer()
			: base(false)
		{
		}

		/// <summary>
		/// converts a value to a string
		/// a value that is null results in string.Empty
		/// if the value is a GenericCellTreeTableViewCellData it's ToString() method is called
		/// if the value is a string it is returned. Otherwise string.Empty is returned
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		protected override string ConvertToString(object value)
		{
			// Any cell data object shows its own ToString, a plain string shows as it is, and
			// anything else, including null, shows as empty text.
			GenericCellTreeTableViewCellData genericValue = value as GenericCellTreeTableViewCellData;
			if (genericValue != null)
			{
				return genericValue.ToString();
			}
			else if (value is string)
			{
				return (string)value;
			}
			else
			{
				return string.Empty;
			}
		}

		#region ITreeTableViewRenderer Members

		public static ITreeTableViewRenderer Generic
		{
			get
			{
				return s_generic;
			}
		}

		#endregion

		/// <summary>
		/// Returns the preferred width of the specified node at the specified column index.
		/// These preferences are used in the column auto size algorithm.
		/// </summary>
		/// <param name="node">node for which we calculate the width</param>
		/// <param name="nColumnIndex">index of column for which we calculate the width</param>
		/// <param name="g">the graphics canvas</param>
		/// <returns></returns>
		public override int GetPreferredWidth(TreeTableViewNode node, int nColumnIndex, Graphics g)
		{
			int dx = base.GetPreferredWidth(node, nColumnIndex, g);
			// Only cells that hold cell data objects get the extra width, equal to a vertical
			// scroll bar.
			if (node.CellValues[nColumnIndex] is GenericCellTreeTableViewCellData)
			{
				dx += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
			}
			return dx;
		}

		protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
		{
			UsrPrmNode ttc = node.View.GetModelNode(node) as UsrPrmNode;
			// Rows are drawn in a lighter text colour when the whole view is read-only or the
			// parameter's bReadOnly is set; a new brush is created on each call in that case.
			if (node.View.ReadOnly || ((ttc != null) && (ttc.SercosParam.bReadOnly == true)))
			{
				return new SolidBrush(ControlPaint.LightLight(node.View.ForeColor));
			}
			else
			{
				return base.GetForeColorBrush(node, nColumnIndex);
			}
		}
	}
	#endregion
}
