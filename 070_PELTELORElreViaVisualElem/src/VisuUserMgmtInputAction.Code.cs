using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using _3S.ElreVia.VisuGenerated;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using System.Xml;
using _3S.ElreVia.Utilities;
using _3S.ElreVia.LibManObject;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Storage;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ProjectCompare;
using _3S.ElreVia.Controls.Controls;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Editor with four radio buttons in one group box; checking one of them unchecks the others,
	/// so exactly one dialog type is selected at a time.
	/// </summary>
	public class VisuUserMgmtInputActionControl : UserControl, IInputActionControl
	{
		private RadioButton _rbLogin;
		private GroupBox groupBox1;
		private RadioButton _rbChangeUserPassword;
		private RadioButton _rbOpenUserConfiguration;
		private RadioButton _rbLogout;
		
		private Guid _gdObject;
		private int _nProjectHandle;
		
		public VisuUserMgmtInputActionControl()
		{
			InitializeComponent();
			// A freshly created control starts with Login selected, which matches the fallback
			// value of TypeOf.
			this._rbLogin.Checked = true;
			this.UpdateControlStates();
		}
		
		private void InitializeComponent()
		{
        	System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( VisuUserMgmtInputActionControl ) );
        	this._rbLogin = new System.Windows.Forms.RadioButton();
        	this.groupBox1 = new System.Windows.Forms.GroupBox();
        	this._rbLogout = new System.Windows.Forms.RadioButton();
        	this._rbChangeUserPassword = new System.Windows.Forms.RadioButton();
        	this._rbOpenUserConfiguration = new System.Windows.Forms.RadioButton();
        	this.groupBox1.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// _rbLogin
        	// 
        	resources.ApplyResources( this._rbLogin, "_rbLogin" );
        	this._rbLogin.Name = "_rbLogin";
        	this._rbLogin.CheckedChanged += new System.EventHandler( this.__rbLogin_CheckedChanged );
        	// 
        	// groupBox1
        	// 
        	this.groupBox1.Controls.Add( this._rbLogout );
        	this.groupBox1.Controls.Add( this._rbLogin );
        	this.groupBox1.Controls.Add( this._rbChangeUserPassword );
        	this.groupBox1.Controls.Add( this._rbOpenUserConfiguration );
        	resources.ApplyResources( this.groupBox1, "groupBox1" );
        	this.groupBox1.Name = "groupBox1";
        	this.groupBox1.TabStop = false;
        	// 
        	// _rbLogout
        	// 
        	resources.ApplyResources( this._rbLogout, "_rbLogout" );
        	this._rbLogout.Name = "_rbLogout";
        	this._rbLogout.CheckedChanged += new System.EventHandler( this._rbLogout_CheckedChanged );
        	// 
        	// _rbChangeUserPassword
        	// 
        	resources.ApplyResources( this._rbChangeUserPassword, "_rbChangeUserPassword" );
        	this._rbChangeUserPassword.Name = "_rbChangeUserPassword";
        	this._rbChangeUserPassword.CheckedChanged += new System.EventHandler( this._rbChangeUserPassword_CheckedChanged );
        	// 
        	// _rbOpenUserConfiguration
        	// 
        	resources.ApplyResources( this._rbOpenUserConfiguration, "_rbOpenUserConfiguration" );
        	this._rbOpenUserConfiguration.Name = "_rbOpenUserConfiguration";
        	this._rbOpenUserConfiguration.CheckedChanged += new System.EventHandler( this._rbOpenUserConfiguration_CheckedChanged );
        	// 
        	// VisuUserMgmtInputActionControl
        	// 
        	this.Controls.Add( this.groupBox1 );
        	this.Name = "VisuUserMgmtInputActionControl";
        	resources.ApplyResources( this, "$this" );
        	this.groupBox1.ResumeLayout( false );
        	this.ResumeLayout( false );
        }
		
		/// <summary>
		/// The getter has side effects: it adds libraries to the project object given by
		/// ProjectHandle and ObjectGuid. Those two properties must therefore be set before the
		/// value is read, as the four-argument Load of the action does.
		/// </summary>
		public VisuUserMgmtDialogType TypeOf
		{
			get
			{
				// Under GE_V35_4, the dialogs library is added for every choice, including Logout.
				if ( CompilerVersions.GE_V35_4 )
				{
					InputUtilities.AddVisuDialogsLibrary( this._nProjectHandle, this._gdObject );
				}
				if ( this._rbLogin.Checked )
				{
					// Login, password change and user configuration also need the user-management
					// library; Logout adds nothing beyond the dialogs library.
					InputUtilities.AddVisuUserMgmtLibrary( this._nProjectHandle, this._gdObject );
					return VisuUserMgmtDialogType.Login;
				}
				else if ( this._rbLogout.Checked )
				{
					return VisuUserMgmtDialogType.Logout;
				}
				else if ( this._rbChangeUserPassword.Checked )
				{
					InputUtilities.AddVisuUserMgmtLibrary( this._nProjectHandle, this._gdObject );
					return VisuUserMgmtDialogType.ChangeUserPassword;
				}
				else if ( this._rbOpenUserConfiguration.Checked )
				{
					InputUtilities.AddVisuUserMgmtLibrary( this._nProjectHandle, this._gdObject );
					return VisuUserMgmtDialogType.OpenUserConfiguration;
				}
				else
				{
					// Default-Return
					return VisuUserMgmtDialogType.Login;
				}
			}
			set
			{
				// A value outside the four known types leaves the current radio selection
				// unchanged.
				switch ( value )
				{
					case VisuUserMgmtDialogType.Login:
						this._rbLogin.Checked = true;
						break;
					case VisuUserMgmtDialogType.Logout:
						this._rbLogout.Checked = true;
						break;
					case VisuUserMgmtDialogType.ChangeUserPassword:
						this._rbChangeUserPassword.Checked = true;
						break;
					case VisuUserMgmtDialogType.OpenUserConfiguration:
						this._rbOpenUserConfiguration.Checked = true;
						break;
				}
				this.UpdateControlStates();
			}
		}
		
		public Guid ObjectGuid
		{
			get
			{
				return this._gdObject;
			}
			set
			{
				this._gdObject = value;
			}
		}
		
		public int ProjectHandle
		{
			get
			{
				return this._nProjectHandle;
			}
			set
			{
				this._nProjectHandle = value;
			}
		}
		
		private void UpdateControlStates()
		{
			
		}
		
		private void __rbLogin_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}
		
		private void _rbLogout_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}
		
		private void _rbChangeUserPassword_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}
		
		private void _rbOpenUserConfiguration_CheckedChanged(object sender, EventArgs e)
		{
			this.UpdateControlStates();
		}
		
		/// <summary>
		/// Both rectangles are ignored; the control always gets a fixed location of 20,30, a size
		/// of 246 by 231 and a single border.
		/// </summary>
		public void InitializeBounds(System.Drawing.Rectangle nodeBounds, System.Drawing.Rectangle viewBounds)
		{
			this.Location = new System.Drawing.Point(20, 30);
			this.Size = new System.Drawing.Size( 246, 231 );
			this.BorderStyle = BorderStyle.FixedSingle;
		}
		
		public void SetPositionOffset( long lPositionOffset, Control control )
		{
			int Y;
            int X;
            ControlPositionHelper.SplitPosition(lPositionOffset, out X, out Y);
            this.Focus();
		}

        /// <summary>
        /// Always returns the combined form of a zero X and a zero Y offset.
        /// </summary>
        public long GetPositionOffset( Control control )
        {
			int nPositionOffsetY = 0;
            int nPositionOffsetX = 0;
            return ControlPositionHelper.CombinePosition(nPositionOffsetY, nPositionOffsetX);
        }
	}

	/// <summary>
	/// Input action whose persisted state is the single dialog-type field; all other members
	/// compute their results from that field or return fixed values.
	/// </summary>
	[TypeGuid("{90722319-5366-4489-810A-357C35644546}")]
	[StorageVersion("3.5.2.0")]
	public class VisuUserMgmtInputAction : GenericObject2, IInputAction, IGenericObject, IArchivable, ICloneable, IComparable, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionReferencesVisualizations, IInputActionHasDeclaration2, IInputActionHasDeclaration3, IInputActionVisuUserMgmt, IFindReplace
	{
		#region Serialized Attributes
		/// <summary>
		/// The only persisted field. It keeps the enum's default value until Save or the diff
		/// assignment callback sets it.
		/// </summary>
		[DefaultSerialization("Type")]
		[StorageVersion("3.5.2.0")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		private VisuUserMgmtDialogType _type;
		#endregion

		public VisuUserMgmtInputAction()
		{
		}
		
		public override string ToString()
		{
			return this._type.ToString();
		}
		
		internal VisuUserMgmtDialogType Type
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}
		
		/// <summary>
		/// Uses the primary project's handle and the element's owning object, then delegates to the
		/// four-argument Load. A null element is rejected before the primary project is touched.
		/// </summary>
		public void Load(System.Windows.Forms.Control control, IVisualElem elem)
		{
			if ( elem == null )
			{
				throw new ArgumentNullException( "Argument must not be null for a call to Load(Control, IVisualElem)", "elem" );
			}
			this.Load( control,
			           APEnvironment.Engine.Projects.PrimaryProject.Handle,
			           elem.OwningObjectGuid,
			           elem );
		}
		
		/// <summary>
		/// Accepts only the editor control. Reading TypeOf here may add libraries to the project as
		/// well as fetching the choice.
		/// </summary>
		public void Save(System.Windows.Forms.Control control)
		{
			if ( control == null )
			{
				throw new ArgumentNullException( "control" );
			}
			if ( !( control is VisuUserMgmtInputActionControl ) )
			{
				throw new ArgumentException( "control" );
			}
			VisuUserMgmtInputActionControl userControl = (VisuUserMgmtInputActionControl)control;
			this._type = userControl.TypeOf;
		}
		
		/// <summary>
		/// Builds the action's structured text. For example, with Login, all version flags set,
		/// declared variable pVisu and element instance Elem1, the output reads: implicit on; IF
		/// the user-management variable exists; pVisu := m_pParentVisu; IF OpenLoginDialog2 is
		/// defined, call it with (pClientData, pVisu^.Elem1), ELSE call
		/// OpenLoginDialog(pClientData), END_IF; ELSE a compile warning; END_IF; implicit off.
		/// </summary>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// This default client-data name is used when the data object does not implement
			// IInputCodeGenerationData2.
			string stClientDataVariable = "pClientData";
			string stVisuNameVariable = string.Empty;
			IInputCodeGenerationData2 data2 = data as IInputCodeGenerationData2;
			if ( data2 != null )
			{
				stClientDataVariable = data2.SpecialVariables.ClientDataVariable;
				
				if ( CompilerVersions.GE_V35_6_20 )
				{
					if ( 0 < data2.DeclaredVariables.Length )
					{
						// The first name of the first declared variable is taken as the
						// visualization pointer; it stays empty when nothing is declared.
						stVisuNameVariable = data2.DeclaredVariables[0].VariableNames[0];
					}
				}
			}
			
			ILibraryIdentifiers libId = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			Debug.Assert( libId != null );
			
			StringBuilder sb = new StringBuilder( 200 );
			sb.Append("{implicit on}\r\n");
			
            if ( CompilerVersions.GE_V35_4 )
            {
                // The code may only be activated, when the Library 'VisuDialogs' is included,
                // because otherwise the output variable pClientData doesn't contain the address of the EnumVTable.
                sb.AppendLine( "{IF defined(variable:Visu__VisualManager__GVL__3.__VisuUserMgmt_Exist)}" );
            }
            
            string stPointerAssignment = string.Empty;
            if ( CompilerVersions.GE_V35_6_20 )
            {
			    // Logout gets no pointer assignment, because its generated call takes only the
			    // client data.
			    if ( !string.IsNullOrEmpty( stVisuNameVariable ) && ( VisuUserMgmtDialogType.Logout != this._type ) )
			    {
    				sb.AppendLine( string.Format( "{0} := m_pParentVisu;", stVisuNameVariable ) );
	    			// Dereferences the pointer and selects the element instance, for example
	    			// "pVisu^.Elem1".
	    			stPointerAssignment = string.Format( "{0}^.{1}", stVisuNameVariable, data.Element.InstanceName );
			    }
            }
            
            if ( CompilerVersions.GE_V35_9 && string.IsNullOrEmpty( stPointerAssignment ) )
            {
                // In case the container visu is unknown, we have to fake an address assignment.
                // Otherwise some initialisation routines would fail on the target.
                stPointerAssignment = "0";
            }
            
			switch ( this._type )
			{
				case VisuUserMgmtDialogType.Login:
					string stLogin = string.Format( "VisuUserManagement.OpenLoginDialog({0});\r\n", stClientDataVariable );
					// From GE_V35_6_20 on, the newer two-argument call is emitted when the target
					// library defines it, and the one-argument call remains as the fallback
					// branch.
					if ( CompilerVersions.GE_V35_6_20 )
					{
	                    sb.AppendLine( "{IF defined(pou:VisuUserManagement.OpenLoginDialog2)}" );
	                    sb.AppendFormat( "VisuUserManagement.OpenLoginDialog2({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
	                    sb.AppendLine( "{ELSE}" );
	                    sb.Append( stLogin );
	                    sb.AppendLine( "{END_IF}" );
					}
					else
					{
						sb.Append( stLogin );
					}
					break;
				case VisuUserMgmtDialogType.Logout:
					// The logout function name comes from the library identifiers rather than a
					// fixed string.
					sb.AppendFormat( "{0}({1});\r\n", libId.Visu_FctLogoutUser, stClientDataVariable );
					break;
				case VisuUserMgmtDialogType.ChangeUserPassword:
					string stChangePassword = string.Format( "VisuUserManagement.OpenChangePasswordDialog({0});\r\n", stClientDataVariable );
					if ( CompilerVersions.GE_V35_6_20 )
					{
					    // GE_V35_7 adds an outer check for __VisuShowChangePasswordDialog. The
					    // Dialog2 / original chain sits in its ELSE branch, so two END_IF lines
					    // close the nesting.
					    if ( CompilerVersions.GE_V35_7 )
					    {
                            sb.AppendLine( "{IF defined(pou:__VisuShowChangePasswordDialog)}" );
                            sb.AppendFormat( "__VisuShowChangePasswordDialog({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
                            sb.AppendLine( "{ELSE}" );

        					sb.AppendLine( "{IF defined(pou:VisuUserManagement.OpenChangePasswordDialog2)}" );
        					sb.AppendFormat( "VisuUserManagement.OpenChangePasswordDialog2({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
        					sb.AppendLine( "{ELSE}" );
        					sb.Append( stChangePassword );
		        			sb.AppendLine( "{END_IF}" );

		        			sb.AppendLine( "{END_IF}" );
					    }
					    else
					    {
        				    sb.AppendLine( "{IF defined(pou:VisuUserManagement.OpenChangePasswordDialog2)}" );
        					sb.AppendFormat( "VisuUserManagement.OpenChangePasswordDialog2({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
        					sb.AppendLine( "{ELSE}" );
        					sb.Append( stChangePassword );
		        			sb.AppendLine( "{END_IF}" );
					    }
					}
					else
					{
						sb.Append( stChangePassword );
					}
					break;
				case VisuUserMgmtDialogType.OpenUserConfiguration:
					string stOpenUserManagement = string.Format( "VisuUserManagement.OpenUserManagementDialog({0});\r\n", stClientDataVariable );
					if ( CompilerVersions.GE_V35_6_20 )
					{
					    // Same three-level fallback as the password case: the internal config call
					    // first, then OpenUserManagementDialog2, then the one-argument dialog.
					    if ( CompilerVersions.GE_V35_7 )
					    {
                            sb.AppendLine( "{IF defined(pou:__VisuShowChangeConfigDialog)}" );
                            sb.AppendFormat( "__VisuShowChangeConfigDialog({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
                            sb.AppendLine( "{ELSE}" );

        					sb.AppendLine( "{IF defined(pou:VisuUserManagement.OpenUserManagementDialog2)}" );
        					sb.AppendFormat( "VisuUserManagement.OpenUserManagementDialog2({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
        					sb.AppendLine( "{ELSE}" );
	        				sb.Append( stOpenUserManagement );
		        			sb.AppendLine( "{END_IF}" );

		        			sb.AppendLine( "{END_IF}" );
					    }
					    else
					    {
        					sb.AppendLine( "{IF defined(pou:VisuUserManagement.OpenUserManagementDialog2)}" );
        					sb.AppendFormat( "VisuUserManagement.OpenUserManagementDialog2({0}, {1});\r\n", stClientDataVariable, stPointerAssignment );
        					sb.AppendLine( "{ELSE}" );
        					sb.Append( stOpenUserManagement );
		        			sb.AppendLine( "{END_IF}" );
					    }
					}
					else
					{
					    sb.Append( stOpenUserManagement );
					}
					break;
			}
			
            if ( CompilerVersions.GE_V35_4 )
            {
                // This is the IF edge of "{IF defined(variable:Visu__VisualManager__GVL__3.__VisuUserMgmt_Exist)}"
                sb.AppendLine( "{ELSE}" );
                
                string stWarning = Strings.Warning_UserMgmtDeleted;
                // The doubled braces in the format string yield literal braces, so the line
                // becomes {warning '<text>' show_compile}.
                sb.AppendLine( string.Format( "{{warning '{0}' show_compile}}", stWarning ) );
                
                sb.AppendLine( "{END_IF}" );
            }
			
			// Closes the implicit mode opened at the start, after every conditional block has been
			// ended.
			sb.Append("{implicit off}\r\n");
			return sb.ToString();
		}
		
		private string GetNameWithoutAppSpec(string st)
		{
			if ( APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3, 3, 0, 0 ) )
			{
				return st;
			}
			string[] parts = st.Split( '.' );
			if ( parts.Length == 0 )
			{
				return string.Empty;
			}
			if ( parts.Length == 2 )
			{
				return st;
			}
			return parts[parts.Length - 1];
		}
		
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}
		
		public IIntegratedVisuInputActionAvailability Available
		{
			get
			{
				// The action is always reported as available with no message, and it offers no
				// variables, no final-check errors and no execution step.
				return IIntegratedVisuInputActionAvailability.Identical;
			}
		}
		
		public string Message
		{
			get
			{
				return string.Empty;
			}
		}
		
		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			return null;
		}
		
		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}
		
		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
		}

		/// <summary>
		/// The handle and guid are stored on the control before the type so that the later read of
		/// TypeOf in Save adds libraries to the right project object.
		/// </summary>
		public void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if ( control == null )
			{
				throw new ArgumentNullException( "control" );
			}
			if ( !( control is VisuUserMgmtInputActionControl ) )
			{
				throw new ArgumentException( "control" );
			}
			VisuUserMgmtInputActionControl userControl = (VisuUserMgmtInputActionControl)control;
			userControl.ObjectGuid = gdOwningObject;
			userControl.ProjectHandle = nProjectHandle;
			userControl.TypeOf = this._type;
		}
		
		public string LocalizedName
		{
			get
			{
				return Strings.VisuUserMgmt_Name;
			}
		}
		
		public bool RequiresElementInstance
		{
			get
			{
				return false;
			}
		}
		
		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
            // Writes one Type element holding the enum name, for example "Login". Null is
            // returned, so no further items are reported.
            xmlwriter.WriteElementString( "Type", this._type.ToString() );
			return null;
		}
		
		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				// not used
				return new IInputCodeSnippet[0];
			}
		}
		
		/// <summary>
		/// No snippets are exposed by STSnippets, so no tag is ever accepted; only a null snippet
		/// is treated as an error.
		/// </summary>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if ( stSnippet == null )
			{
				throw new ArgumentNullException( "stSnippet" );
			}
			return false;
		}

		public string[] ReferencedVisuNames
		{
			get
			{
				// Each dialog type names the visualization it opens. Logout, and any other value,
				// references none.
				switch ( this._type )
				{
					case VisuUserMgmtDialogType.Login:
						return new string[] { "VisuUserManagement.VUM_Login" };
					case VisuUserMgmtDialogType.ChangeUserPassword:
						return new string[] { "VisuUserManagement.VUM_ChangePassword" };
					case VisuUserMgmtDialogType.OpenUserConfiguration:
						return new string[] { "VisuUserManagement.VUM_UserManagement" };
					default:
						return new string[0];
				}
			}
		}
		
		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			// A handle of -1 and an empty guid skip the owning-object lookup, so this overload
			// declares nothing.
			return GetVariablesToDeclare( -1, Guid.Empty, elem );
		}
		
		/// <summary>
		/// Under GE_V35_6_20, if the owning object is a visualization named "MainVisu", one
		/// variable of type "POINTER TO MainVisu__vis" is declared. In all other cases the result
		/// is an empty array.
		/// </summary>
		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
		    if ( CompilerVersions.GE_V35_6_20 )
		    {
				// Let's check the owning object first.
				// If the owning object is a visualization, we can apply
				// a name mapping otherwise not (since it's used only inside of POUs and not in the global variable List)
				
				string stElemTypeName = null;
				// A negative handle or an empty guid leaves the type name null, so no variable is
				// declared.
				if ( 0 <= nProjectHandle )
				{
				    if ( ! Guid.Empty.Equals( gdOwningObject ) )
				    {
						IMetaObjectStub mosOwningObject = APEnvironment.ObjectMgr.GetMetaObjectStub( nProjectHandle, gdOwningObject );
						if ( typeof( IVisualObject ).IsAssignableFrom( mosOwningObject.ObjectType ) )
						{
							stElemTypeName = mosOwningObject.Name;
						}
					}
				}
				
				// Do we have to create an output variable (determined by producing a mapped name)
				if ( !string.IsNullOrEmpty( stElemTypeName ) )
				{
					InputVariableToDeclare[] sdVariables = new InputVariableToDeclare[] { new InputVariableToDeclare( string.Format( "POINTER TO {0}__vis", stElemTypeName ) ) };
					return sdVariables;
				}
		    }

			return new IVariableToDeclare[0];
		}

        public SearchableTextBlock[] GetSearchableTextBlocks()
        {
            return new SearchableTextBlock[0];
        }

        public void Replace( long nPosition, int nLength, string stReplacement )
        {
        }
	}
	
	/// <summary>
	/// Factory that the editor uses to create the control and the action and to test whether the
	/// action may be offered.
	/// </summary>
	[TypeGuid("{EC0C0850-AB5B-4C6A-AB3F-23F58576051D}")]
	public class VisuUserMgmtInputActionFactory : IInputActionFactory2, IInputActionFactory, IActionFactoryAdditional2, IActionFactoryAdditional, IInputActionFactoryProvidingDiffGeneric
	{
		/// <summary>
		/// Context set through SetObjectGuid and SetObjectAsMetaObject. When the meta object is
		/// present, it takes precedence over the guid in the three-argument IsAvailable.
		/// </summary>
		private Guid _objGuid = Guid.Empty;
		private IMetaObject _metaObj;
		
		#region IInputActionFactory2 members
		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			// This overload uses the element's type name and owning object with a false flag,
			// while the three-argument overload uses an empty name, the stored guid and true.
			string stAppSpec = elem.TypeName;
			Guid gdOwningObject = elem.OwningObjectGuid;
			return Utilities.VisuUsermanagementExists( stAppSpec, gdOwningObject, false );
		}
		#endregion
		#region IInputActionFactory members
		public System.Drawing.Icon LargeIcon
		{
			get
			{
				// The large icon reuses the small icon resource.
				return this.SmallIcon;
			}
		}

		public string Description
		{
			get
			{
			    return Strings.VisuUserMgmt_Description;
			}
		}

		public string Name
		{
			get
			{
				return Strings.VisuUserMgmt_Name;
			}
		}
		
		public Control CreateControl()
		{
			return new VisuUserMgmtInputActionControl();
		}
		
		public IInputAction CreateInputAction()
		{
			return new VisuUserMgmtInputAction();
		}
		#endregion
		#region IActionFactoryAdditional2 members
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon( this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico" );
			}
		}

		public string Category
		{
			get
			{
				return string.Empty;
			}
		}
		
		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			if ( this._metaObj != null )
			{
				return Utilities.VisuUsermanagementExists( this._metaObj );
			}
			return Utilities.VisuUsermanagementExists( string.Empty, this._objGuid, true );
		}
		
		public Type GetActionType()
		{
			return typeof( VisuUserMgmtInputAction );
		}
		
		public void SetObjectGuid( Guid objGuid )
		{
			this._objGuid = objGuid;
		}
		
		public void SetObjectAsMetaObject(_3S.ElreVia.Core.Objects.IMetaObject MetaObject)
		{
			// Only a meta object that holds an IVisualManagerObject6 is kept; anything else clears
			// the field so that IsAvailable falls back to the stored guid.
			if ( ( MetaObject != null ) && ( MetaObject.Object is IVisualManagerObject6 ) )
			{
				this._metaObj = MetaObject;
			}
			else
			{
				this._metaObj = null;
			}
		}
		
		#endregion IActionFactoryAdditional2 members
		
		/// <summary>
		/// As an iterator, this method runs its argument checks only when enumeration starts, not
		/// when it is called. It yields one node showing the localized type, whose callback maps an
		/// edited text back to a type.
		/// </summary>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			if (provider == null)
				throw new ArgumentNullException("provider");

			InputActionsDiffSnippetProviderBase prov = provider as InputActionsDiffSnippetProviderBase;
			if (prov == null)
				throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");

			if (action == null)
				throw new ArgumentNullException("action");

			VisuUserMgmtInputAction visuUsrMgmtAction = action as VisuUserMgmtInputAction;
			if (visuUsrMgmtAction == null)
				throw new InvalidOperationException("Instance of VisuUserMgmtInputAction expected");
			
			yield return new InputActionSimpleValueAssignmentNode(prov, ctx,
			                                                      Type2LocalizedText(visuUsrMgmtAction.Type),
			                                                      new InputActionValueAssignment
			                                                      ((actToModify, value) =>
			                                                       { ((VisuUserMgmtInputAction)actToModify).Type = LocalizedText2Type((string)value); }));
		}
		
		static string Type2LocalizedText(VisuUserMgmtDialogType type)
		{
			switch (type) {
				case VisuUserMgmtDialogType.ChangeUserPassword:
					return Strings.ChangePassword;
				case VisuUserMgmtDialogType.Login:
					return Strings.Login;
				case VisuUserMgmtDialogType.Logout:
					return Strings.Logout;
				case VisuUserMgmtDialogType.OpenUserConfiguration:
					return Strings.ChangeUserConfig;
				default:
					// Values with no localized text fall back to the enum name, which
					// LocalizedText2Type can parse back.
					return type.ToString();
			}
		}
		
		static VisuUserMgmtDialogType LocalizedText2Type(string localizedText)
		{
			// Exact string comparison against the localized names is tried first. Any other text
			// goes to Enum.Parse, which throws for a name that is not an enum member.
			if (localizedText == Strings.ChangePassword)
				return VisuUserMgmtDialogType.ChangeUserPassword;
			else if (localizedText == Strings.Login)
				return VisuUserMgmtDialogType.Login;
			else if (localizedText == Strings.Logout)
				return VisuUserMgmtDialogType.Logout;
			else if (localizedText == Strings.ChangeUserConfig)
				return VisuUserMgmtDialogType.OpenUserConfiguration;
			else
				return (VisuUserMgmtDialogType)Enum.Parse(typeof(VisuUserMgmtDialogType), localizedText);
		}
	}
}
