/*
 * Creates alarm class objects, optionally from a template chosen on the wizard page. Reading
 * WizardPage builds a new page and stores it in _wizard. ObjectNameControl and Create both read
 * that stored page, so WizardPage must be read before either of them. Create returns a plain
 * AlarmClassObject when no template is selected, and otherwise lets the template build the alarm
 * class.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.AlarmConfigurationObjects.AlarmClass.Wizard;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
	[TypeGuid("{F479A5CE-C1B3-42c5-8B3A-2248ABFBED0E}")]
	class AlarmClassObjectFactory : AlarmConfigurationChildObjectFactory, IObjectFactory
	{
		private AlarmClassWizardPage _wizard;

		public override Control WizardPage
		{
			get 
			{ 
				// Each read replaces the stored page, so later calls use the page returned most
				// recently.
				_wizard = new AlarmClassWizardPage();
				return _wizard;
			}
		}

		public override Control ObjectNameControl
		{
			get { return _wizard.ObjectNameControl; }
		}
		
		public Guid Namespace
		{
			get { return Guids.ALARM_CLASS_NAMESPACE; }
		}

		public string Name
		{
			get { return Strings.AlarmClassObjectName; }
		}

		public string Description
		{
			get { return Strings.AlarmClassObjectDescription; }
		}

		public override Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.AlarmConfigurationObjects.Resources.AlarmClassSmall.ico"); } 
		}

		public string ObjectBaseName
		{
			get { return "AlarmClass"; }
		}

		public override IObject Create()
		{
			if (null == _wizard.AlarmClassTemplate)
			{
				return new AlarmClassObject();
			} 
			
			return _wizard.AlarmClassTemplate.CreateAlarmClass();
		}

		public Type ObjectType
		{
			get { return typeof(AlarmClassObject); }
		}
	}
}
