/*
 * Describes alarm configuration objects and creates them. One wizard page is built together with
 * the factory and returned on every WizardPage read, so ObjectNameControl always refers to that
 * same page. Both Create overloads ignore the wizard's state and any batch arguments and return a
 * new AlarmConfigurationObject. AlarmConfigurationCommon.AcceptsParentObject decides where the
 * object may be inserted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[TypeGuid("{9648A4D4-B4EA-4911-BF8B-CB330FFEE21B}")]
	public sealed class AlarmConfigurationObjectFactory : IObjectFactory
	{
		#region "Private Variables"

		private AlarmConfigurationWizardPage _wizard = new AlarmConfigurationWizardPage();

		#endregion

		public AlarmConfigurationObjectFactory() {	}

		#region "IObjectFactory Members"

		/// <summary>
		/// Namespace of the alarm configuration object. It's not supported for the alarm configuration object.
		/// </summary>
		public Guid Namespace
		{
			get { return Guid.Empty; }
		}

		public string Name
		{
			get { return Strings.AlarmConfigurationObjectName; }
		}

		public string Description
		{
			get { return Strings.AlarmConfigurationObjectDescription; }
		}

		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmConfigurationSmall.ico"); }
		}

		public Icon LargeIcon
		{
			get 
            { 
                // Large and small icons are the same resource, loaded again on each read.
                return this.SmallIcon;
            }
		}


		public Control WizardPage
		{
			get { return _wizard; }
		}

        public Control ObjectNameControl
        {
            get { return _wizard.ObjectNameControl; }
        }

		public string ObjectBaseName
		{
			get { return "Alarm Configuration"; }
		}

		public IObject Create()
		{
			return new AlarmConfigurationObject();
		}

		/// <summary>
		/// No step runs after the object has been added to the project.
		/// </summary>
		public void ObjectCreated(int nProjectHandle, Guid guidObject)
		{
			//nothing to do
		}

		public IObject Create(string[] stBatchArguments)
		{
			return this.Create();
		}

		public Type ObjectType
		{
			get { return typeof(AlarmConfigurationObject); }
		}

		public Type[] EmbeddedObjectTypes
		{
			// Reports null, not an empty array, for embedded object types.
			get { return null; }
		}

		public bool AcceptsParentObject(IObject parentObject)
		{
			return AlarmConfigurationCommon.AcceptsParentObject(parentObject);
		}
		#endregion
	}
}
