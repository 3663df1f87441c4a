/*
 * Supplies the tree-table model behind the installed-elements list. VisualElementModel builds a
 * flat list of read-only VisualElementNode rows, one per element plus one per sub-element type,
 * taken either from a repository profile or from a set of HTML5 repository contents, and then
 * sorts them. Nodes compute each cell on demand (name with icon, vendor, library or version, and
 * repository), substituting fallback text when a lookup throws. A model built for a profile
 * refills itself when its source's Updated event fires, and Detach must be called to remove that
 * subscription before the model is dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
	#region Open Nodes

	/// <summary>
	/// Read-only node representing a visual element or one of its sub elements.
	/// </summary>
	internal class VisualElementNode : ITreeTableNode
	{
		/// <summary>
		/// The main row and the sub-element rows of one element all share this same object.
		/// </summary>
		private IVisualElementIdentification _element;
        /// <summary>
        /// -1 marks the element's main row; 0 to n-1 index into SubElementTypes and SmallIcons.
        /// </summary>
        private int _iSubIndex = -1;

		/// <summary>
		/// These indexes follow the order of the AddColumn calls in VisualElementModel;
		/// COLUMN_REPOS exists only when the model was built for all repositories.
		/// </summary>
		private const int COLUMN_NAME = 0;
		private const int COLUMN_VENDOR = 1;
		private const int COLUMN_LIBRARY = 2;
		private const int COLUMN_REPOS = 3;

		public VisualElementNode(IVisualElementIdentification element, int iSubIndex)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			// Example: an element with three sub-element types accepts -1 to 2, and 3 throws.
			if (iSubIndex < -1 || iSubIndex >= element.SubElementTypes.Length)
			{
				throw new ArgumentOutOfRangeException("iSubIndex");
			}
			_element = element;
			_iSubIndex = iSubIndex;
		}

		public VisualElementNode(IVisualElementIdentification element) : this(element, -1)
		{
		}

		public IVisualElementIdentification Element
		{
			get
			{
				return _element;
			}
		}

		public bool IsSubElement
		{
			get
			{
				return (_iSubIndex != -1);
			}
		}

        public int SubElementIndex
        {
            get
            {
                if (!IsSubElement)
                {
                    throw new InvalidOperationException("SubElementIndex not supported by this element");
                }
                return _iSubIndex;
            }
        }

		#region ITreeTableNode Members

		/// <summary>
		/// Every node is a childless root, and sub-element rows are siblings of their element's
		/// row, so the table stays flat.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return false;
			}
		}
		
		public int ChildCount
		{
			get
			{
				return 0;
			}
		}

		public object GetValue(int nColumnIndex)
		{
            object vReturn;
			switch (nColumnIndex)
			{
				case COLUMN_NAME:
				{
					try
					{
                        // The generic icon is used unless the element supplies a suitable one.
                        Image img = Common.Images.VisualElemSmall;
                        string elemName = "";
                        if (!IsSubElement)
                        {
                            elemName = _element.Name;
                            // A main row uses the element's icon only when exactly one non-null
                            // small icon exists; otherwise it keeps the generic one.
                            if (_element.SmallIcons.Length == 1 && _element.SmallIcons[0] != null)
                            {
                                img = _element.SmallIcons[0].ToBitmap();
                            }
                        }
                        else
                        {
                            elemName = _element.SubElementTypes[this.SubElementIndex];
                            // A sub-element row uses the icon at its own index when that index
                            // exists and the icon is non-null; the length check prevents an
                            // out-of-range access.
                            if (_element.SmallIcons.Length > this.SubElementIndex && _element.SmallIcons[this.SubElementIndex] != null)
                            {
                                img = _element.SmallIcons[this.SubElementIndex].ToBitmap();
                            }
                        }
                        vReturn = new IconLabelTreeTableViewCellData(img, elemName);
					}
					catch (Exception ex)
					{
                        // Any failure shows the exception text without an icon instead of breaking
                        // the view.
                        vReturn = new IconLabelTreeTableViewCellData(null, ex.Message);
					}
                }
                break;
				
				case COLUMN_VENDOR:
				{
					try
					{
                        // HTML5 elements report their Company directly, while others are looked up
                        // by library display name; the break inside try exits the switch with the
                        // value set.
                        if (_element is IHtml5VisualElementIdentification)
                        {
                            vReturn = ((IHtml5VisualElementIdentification)_element).Company;
                            break;
                        }

						vReturn = Utilities.FindLibraryByDisplayName(_element.InstallationLibrary).Company;
					}
					catch
					{
						// Any failure in the lookup shows "???" in the cell.
						vReturn = "???";
					}
				}
                break;

                case COLUMN_LIBRARY:
				{
					try
                    {
                        if(_element is IHtml5VisualElementIdentification)
                        {
                            // HTML5 elements show their version here, matching the Version header
                            // that the model uses when it receives HTML5 contents.
                            vReturn = ((IHtml5VisualElementIdentification)_element).Version;
                            break;
                        }

                        vReturn = _element.InstallationLibrary;
					}
					catch
					{
						vReturn = "???";
					}
                }
                break;

                case COLUMN_REPOS:
				{
					try
					{
						vReturn = _element.Source.Name;
					}
					catch
					{
						vReturn = "???";
					}
				}
                break;

                default:
					// An index outside the known columns is rejected.
					throw new ArgumentOutOfRangeException("nColumnIndex");
            }
			return vReturn;
		}

		public void SetValue(int nColumnIndex, object value)
		{
			// Nodes are read-only, and IsEditable returns false for every column.
			throw new InvalidOperationException("Cannot modify the cells of this node.");
		}

		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
			//ignore
		}

		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}

		public bool IsEditable(int nColumnIndex)
		{
			return false;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return null;
			}
		}

		#endregion

	}

	#endregion

	/// <summary>
	/// This model lists the visual elements of a repository profile or of the available HTML5 controls.
	/// </summary>
	internal class VisualElementModel : AbstractTreeTableModel
	{
		/// <summary>
		/// When set, the profile takes precedence over _repositoryContents in Refill.
		/// </summary>
		private RepositoryProfile _profile;
        private IEnumerable<IRepositoryContent2> _repositoryContents;
		private bool _bAllRepositories;

		public VisualElementModel(RepositoryProfile profile, bool bAllRepositories, IEnumerable<IRepositoryContent2> repositoryContents)
		{
			_profile = profile;
            _repositoryContents = repositoryContents;
			_bAllRepositories = bAllRepositories;
			
            // The third column's header becomes Version when HTML5 contents are supplied and stays
            // Library otherwise.
            string colLibrary = Strings.Column_Library;
            if (repositoryContents != null)
            {
                colLibrary = Strings.Column_Version;
            }

			//the columns of the underlying model
            UnderlyingModel.AddColumn(Strings.Column_Name, HorizontalAlignment.Left, ElementIconTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Column_Vendor, HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(colLibrary, HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            if (bAllRepositories)
			{
                UnderlyingModel.AddColumn(Strings.Column_Repository, HorizontalAlignment.Left, ElementTextTreeTableViewRenderer.Singleton, TextBoxTreeTableViewEditor.TextBox, false);
            }

			if (_profile != null)
			{
				// Only a model built for a profile subscribes. Detach removes a new delegate for
				// the same method and target, which .NET treats as equal, so the subscription is
				// removed.
				_profile._Profile.ContainingSource.Updated += new RepositorySourceUpdatedEventHandler(OnRepositoryUpdated);
			}

            Refill();
		}

		internal void Detach()
		{
			if (_profile != null)
			{
				_profile._Profile.ContainingSource.Updated -= new RepositorySourceUpdatedEventHandler(OnRepositoryUpdated);
			}
		}

		/// <summary>
		/// Clears the root node and fills in all elements of the repository.
		/// </summary>
		private void Refill()
		{
			// Clearing first keeps repeated refills from duplicating rows.
			UnderlyingModel.ClearRootNodes();
			
            if (_profile != null)
            {
                this.AddElementNodes(_profile.Content.Elements);
            }
            else if (_repositoryContents != null)
            {
                foreach (IRepositoryContent2 content in _repositoryContents)
			    {
				    this.AddElementNodes(content.Elements);
			    }
            }

			Sort(null, true, VisualElementNodeComparer.Singleton);
		}

        /// <summary>
        /// Adds each element's main row first, then one row per sub-element type in index order;
        /// for example, an element with two types adds rows for -1, 0 and 1. The final order is
        /// decided by the sort that follows.
        /// </summary>
        private void AddElementNodes(IVisualElementIdentification[] elems)
		{
			foreach (IVisualElementIdentification element in elems)
			{
				bool bHasSubElements = element.SubElementTypes.Length > 0;
				if (!bHasSubElements)
				{
					UnderlyingModel.AddRootNode(new VisualElementNode(element));
				}
				else
				{
					UnderlyingModel.AddRootNode(new VisualElementNode(element));
					for (int i = 0; i < element.SubElementTypes.Length; i++)
					{
						UnderlyingModel.AddRootNode(new VisualElementNode(element, i));
					}
				}
			}
		}

		#region Event Handling

        /// <summary>
        /// A source update rebuilds all rows; this keeps happening until Detach is called.
        /// </summary>
        private void OnRepositoryUpdated(object sender, RepositorySourceUpdatedEventArgs e)
		{
			Refill();
		}

		#endregion

	}
}
