/*
 * Base class for typed views of a data element, where assigning Parameter runs Wrap so that
 * subclasses can cache parsed values.
 */
using System.Windows.Forms;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Util
{
	public abstract class ParamAdapter
	{
		private IDataElement _parameter;
		/// <summary>
		/// Wrap runs only on assignment, so cached values do not follow later edits to the element,
		/// while Value reads the element each time.
		/// </summary>
		public IDataElement Parameter
		{
			get
			{
				return _parameter;
			}
			set
			{
				_parameter = value;
				Wrap(_parameter);
			}
		}
		public ParamAdapter()
		{
		}
		public ParamAdapter(IDataElement param)
		{
			Parameter = param;
		}
		public string Value
		{
			get
			{
				if (Exists)
				{
					return Parameter.Value;
				}
				return null;
			}
		}
		public bool Exists
		{
			get
			{
				return Parameter != null;
			}
		}
		protected abstract void Wrap(IDataElement param);
	}
}
