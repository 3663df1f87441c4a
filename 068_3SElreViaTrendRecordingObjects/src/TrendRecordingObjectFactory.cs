/*
 * Creates trend recording objects from the object wizard and decides where they may be placed. The
 * factory keeps one wizard page, and the name text box on that page supplies the packet name when
 * Create is called interactively. The batch overload skips the wizard and returns a bare instance.
 * AcceptsParentObject admits only trend recording manager objects for which trend recording is not
 * disabled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.MessageService;

namespace _3S.ElreVia.TrendRecordingObjects
{
	[TypeGuid("{C0276A0A-2E1D-4017-8519-63C88BE435FB}")]
	sealed class TrendRecordingObjectFactory : IObjectFactory
	{
		#region IObjectFactory Members

		public Control WizardPage
		{
			get
			{
				return _wizard;
			}
		}
		public Control ObjectNameControl
		{
			get
			{
				return _wizard.ObjectNameControl;
			}
		}

		public void ObjectCreated(int nProjectHandle, Guid guidObject)
													{}

		/// <summary>
		/// An interactively created object starts in signal-driven mode. Its packet name is copied
		/// from the wizard text box.
		/// </summary>
		public IObject Create()
		{
			TrendRecordingObject sc = TrendRecordingObject.CreateInstance();
			sc.RecordingMode = ETrendRecordingMode.SignalDriven;
			// The type check guards the cast. If the name control were not a TextBox, the packet
			// name would keep its default value.
			if (_wizard.ObjectNameControl is TextBox)
			{
				TextBox nameControl = (TextBox)_wizard.ObjectNameControl;
				sc.Packet.PacketName = nameControl.Text;
			}
			return sc;
		}

		/// <summary>
		/// The batch arguments are ignored. Unlike the wizard path, this path sets neither the
		/// recording mode nor the packet name.
		/// </summary>
		public IObject Create(string[] stBatchArguments)
		{
			return TrendRecordingObject.CreateInstance();
		}

		public Type[] EmbeddedObjectTypes
		{
			get { return null; }
		}

		public Guid Namespace
		{
			get { return TrendRecordingObject.TREND_RECORDING_CLASS_NAMESPACE; }
		}

		public string Name
		{
			get {return Strings.TrendRecordingObjectName; }
		}

		public string Description
		{
			get { return Strings.TrendRecordingObjectDescription; }
		}

		public Icon SmallIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TrendRecordingObjects.Resources.TrendRecordingSmall.ico"); 
            }
		}

		public Icon LargeIcon
		{
			get 
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "_3S.ElreVia.TrendRecordingObjects.Resources.TrendRecordingLarge.ico"); 
            }
		}

		public string ObjectBaseName
		{
			get { return "TrendRecording"; }
		}

		public Type ObjectType
		{
			get { return typeof(TrendRecordingObject); }
		}
		#endregion
		#region ITreeViewObject Member

		/// <summary>
		/// The parent must be a trend recording manager, and the disabled check runs only after
		/// that type test has passed.
		/// </summary>
		public bool AcceptsParentObject(IObject parentObject)
		{
            bool bAccepts = parentObject is ITrendRecordingManagerObject;

            if (bAccepts)
            {
                bAccepts = !Utilities.IsTrendRecordingDisabled(parentObject);
            }

            return bAccepts;
        }

		/// <summary>
		/// The wizard page is created together with the factory and reused for every Create call.
		/// </summary>
		private TrendRecordingWizardPage _wizard = new TrendRecordingWizardPage();
		
		#endregion
	}


	/// <summary>
	/// This user control shows a name label and a text box. The text box is exposed to the factory
	/// as ObjectNameControl.
	/// </summary>
	public class TrendRecordingWizardPage : UserControl, IValidateableControl
	{
		private System.Windows.Forms.Label _nameLabel;
		private System.Windows.Forms.TextBox _nameTextBox;

		private System.ComponentModel.Container components = null;
		private System.Resources.ResourceManager _resourceMgr = new System.Resources.ResourceManager(typeof(Strings));

		public TrendRecordingWizardPage()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}
		
		internal Control ObjectNameControl
		{
			get
			{
				return _nameTextBox;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrendRecordingWizardPage));
			this._nameLabel = new System.Windows.Forms.Label();
			this._nameTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _nameLabel
			// 
			resources.ApplyResources(this._nameLabel, "_nameLabel");
			this._nameLabel.Name = "_nameLabel";
			// 
			// _nameTextBox
			// 
			resources.ApplyResources(this._nameTextBox, "_nameTextBox");
			this._nameTextBox.Name = "_nameTextBox";
			// 
			// TrendRecordingWizardPage
			// 
			this.Controls.Add(this._nameTextBox);
			this.Controls.Add(this._nameLabel);
			resources.ApplyResources(this, "$this");
			this.Name = "TrendRecordingWizardPage";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region IValidateableControl Members

		/// <summary>
		/// Validation always succeeds, so any text in the name box, including empty text, is
		/// accepted.
		/// </summary>
		public bool Validate(ref string stMessage, ref Control failedControl)
		{
			return true;
		}
		
		#endregion
	}
}
