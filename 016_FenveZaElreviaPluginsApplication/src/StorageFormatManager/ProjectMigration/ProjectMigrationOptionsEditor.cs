using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Properties;
using System.Drawing;
using System.Windows.Forms;
using _3S.ElreVia.Core.Components;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.StorageFormatManager.ProjectMigration
{
	/// <summary>
	/// Options editor for displaying general Project Migration related options under the ElreVia Options
	/// </summary>
	[TypeGuid("{9F13B3B7-5BAF-4282-AFC2-E6B5C900A53A}")]
	public class ProjectMigrationOptionsEditor : IOptionEditor2
	{
		/// <summary>
		/// <see cref="IOptionEditor2.OptionRoot"/>
		/// </summary>
		public OptionRoot OptionRoot
		{
			get
			{
				// The options are stored under the project options root, the same root that
				// ProjectMigrationOptions reads.
				return OptionRoot.ProjectOptions;
			}
		}

		/// <summary>
		/// <see cref="IOptionEditor2.Name"/>
		/// </summary>
		public string Name
		{
			get
			{
				return Resources.ProjectMigrationName;
			}
		}

		/// <summary>
		/// <see cref="IOptionEditor2.Description"/>
		/// </summary>
		public string Description
		{
			get
			{
				return Resources.ProjectMigrationName;
			}
		}

		/// <summary>
		///<see cref="IOptionEditor2.SmallIcon"/> 
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return Resources.ProjectMigration;
			}
		}

		/// <summary>
		/// <see cref="IOptionEditor2.LargeIcon"/>
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return this.SmallIcon;
			}
		}

		/// <summary>
		/// <see cref="IOptionEditor2.IsVisible"/>
		/// </summary>
		/// <returns></returns>
		public bool IsVisible()
		{
			return true;
		}

		/// <summary>
		/// <see cref="IOptionEditor2.CreateControl"/>
		/// </summary>
		/// <returns></returns>
		public Control CreateControl()
		{
			return new ProjectMigrationControl();
		}

		/// <summary>
		/// <see cref="IOptionEditor2.Save"/>
		/// </summary>
		public bool Save(Control control, ref string stMessage, ref Control failedControl)
		{
			// The cast works because CreateControl always returns a ProjectMigrationControl.
			return ((ProjectMigrationControl)control).Save(ref stMessage, ref failedControl);
		}
	}
}
