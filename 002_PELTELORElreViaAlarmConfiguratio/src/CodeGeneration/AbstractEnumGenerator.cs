using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ObjectManagerUtilities;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Several attributes depend on the compiler version, so the same object can yield different
	/// code under different compilers.
	/// </summary>
	internal abstract class AbstractEnumGenerator
	{
		private IObject _obj;

		internal AbstractEnumGenerator(IObject obj)
		{
			_obj = obj;
		}

		/// <summary>
		/// Returns the fully qualified application name, i.e. "[Device-Name]_[Application-Name]"
		/// </summary>
		protected string FullyQualifiedApplicationName
		{
			get
			{
				// The device and application are looked up again on every read; for device "PLC"
				// and application "App" the result is "PLC_App".
				IMetaObjectStub deviceObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_obj.MetaObject.ProjectHandle, _obj.MetaObject.ObjectGuid, typeof(IDeviceObject));
				IMetaObjectStub applicationObject = APEnvironment.ObjectMgrUtilities.FindOwningObject(_obj.MetaObject.ProjectHandle, _obj.MetaObject.ObjectGuid, typeof(IApplicationObject));

				return string.Format("{0}_{1}", deviceObject.Name, applicationObject.Name);
			}
		}

		protected string GetEnumIdentifyingAttribute(string stImplementingClassGuid)
		{
			string stEnumIdentifyingAttribute = string.Empty;
			// Below compiler V35_3 the attribute is left empty, so callers can always concatenate
			// the result.
			if (CompilerVersions.GE_V35_3)
				stEnumIdentifyingAttribute = string.Format("{{attribute '{0}' := '{1}'}}", "generated_intellisense_item", stImplementingClassGuid);
			return stEnumIdentifyingAttribute;
		}

		protected string AttributeGeneratedIfNecessary
		{
			get
			{
				string stAttributeGeneratedIfNecessary = Utils.AttributeGeneratedIfNecessary;
                // From compiler V35_13 on, the Utils attribute is dropped and an empty string is
                // returned instead.
                if (CompilerVersions.GE_V35_13)
                    stAttributeGeneratedIfNecessary = string.Empty;
				return stAttributeGeneratedIfNecessary;
			}
		}
	}
}
