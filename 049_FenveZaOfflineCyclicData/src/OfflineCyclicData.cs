using System;
using System.Linq;
using System.Collections.Generic;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming.Slots;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.OfflineCyclicData.Files;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Messages;
using FenveZa.OfflineCyclicData.Monitoring;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.OfflineCyclicData.StartupParameters;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.Validation;
using System.Xml;

namespace FenveZa.OfflineCyclicData
{
	/// <summary>
	/// The four services backed by fields are created once by GUID on first access and kept for the
	/// life of the process. The others are looked up again on every access.
	/// </summary>
	public class CyclicSysInstances
	{
		/// <summary>
		/// These strings are parsed with new Guid() and passed to CreateInstance, so each must be a
		/// valid GUID and match the registered component's GUID.
		/// </summary>
		public const string MappingHelperGuid = "{2C7DD015-4042-4B33-8133-4FC5C457B084}";
		public const string MonitorManagerGuid = "{F9D08CFD-AC0A-4A25-B047-499FC6CFCE4A}";
		public const string CyclicMessageServiceGuid = "{AB92F95F-23C5-4DE3-A014-BADB7DD5B4DC}";
		public const string LinkManagerGuid = "{38E22A7B-31FD-41EA-9C0D-11AD7695D781}";
		public const string SectionGuid = "{1724BED7-B347-4A13-9402-4C0C3CB2BEA3}";

		private static ILinkManager _linkManager;
		private static IMappingHelper _mappingHelper;
		private static IMonitorManager _monitorManager;
		private static ICyclicMessageService _messageService;

		public static ILinkValidationManager ValidationManager
		{
			get { return CoreHelper.GetSystemInstance<ILinkValidationManager>(); }
		}

		public static ILinkIdPool LinkIdPool
		{
			get { return CoreHelper.GetSystemInstance<ILinkIdPool>(); }
		}

		public static IMulticastAddressPool MulticastAddressPool
		{
			get { return CoreHelper.GetSystemInstance<IMulticastAddressPool>(); }
		}

		public static ILinkManager LinkManager
		{
			// Later calls return the cached instance, including a null one, which is then
			// requested again next time.
			get { return _linkManager ?? (_linkManager = ComponentManager.Singleton.CreateInstance<ILinkManager>(new Guid(LinkManagerGuid))); }
		}

		public static ISmlFileManager SmlFileManager
		{
			get { return CoreHelper.GetSystemInstance<ISmlFileManager>(); }
		}

		public static IMappingHelper MappingHelper
		{
			get { return _mappingHelper ?? (_mappingHelper = ComponentManager.Singleton.CreateInstance<IMappingHelper>(new Guid(MappingHelperGuid))); }
		}

		public static IMonitorManager MonitorManager
		{
			get { return _monitorManager ?? (_monitorManager = ComponentManager.Singleton.CreateInstance<IMonitorManager>(new Guid(MonitorManagerGuid))); }
		}

		public static ICyclicMessageService MessageService
		{
			get { return _messageService ?? (_messageService = ComponentManager.Singleton.CreateInstance<ICyclicMessageService>(new Guid(CyclicMessageServiceGuid))); }
		}
	}

	public static class FrameworkObjectHelper
	{
		/// <summary>
		/// Gets the first parent of type TParentType.
		/// </summary>
		/// <typeparam name="TParentType">The type of the parent type.</typeparam>
		/// <param name="obj">The object.</param>
		/// <returns>TParentType.</returns>
		public static TParentType GetParentToRead<TParentType>(this IObject obj)
		{
			// Returns the type's default, which is null for interfaces, when the object is null or
			// not yet attached to a meta object, so callers must handle a missing parent.
			if (obj == null ||
				obj.MetaObject == null)
				return default(TParentType);

			return obj.FindObjectAbove<TParentType>();
		}
		
		/// <summary>
		/// Gets the device capabilities for the supplied <see cref="ICyclicLink"/>.
		/// </summary>
		/// <param name="link">The <see cref="ICyclicLink"/>.</param>
		/// <returns>The <see cref="ILinkCapabilities"/> supported by the link.</returns>
		public static ILinkCapabilities GetCapabilities(this ICyclicLink link)
		{
			// Returns null when the link is not under an ILinkDevice. Otherwise the link type
			// picks between the synchronous and non-synchronous capability sets of the same
			// device.
			var linkDevice = link.GetParentToRead<ILinkDevice>();
			return linkDevice != null
				? ((link.LinkType == LinkType.Synchronous) ? linkDevice.DeviceCapabilities.SyncCapabilities : linkDevice.DeviceCapabilities.NonSyncCapabilities)
				: null;
		}

		/// <summary>
		/// Gets the recommended timeout for this link in msec.
		/// Timeout: time in [ms] after max loss of frames, when a change of intermediate state or error counters forces to change the LiFE state of one or more devices
		/// </summary>
		/// <param name="link">The <see cref="ICyclicLink"/>.</param>
		/// <returns>The timeout in msec.</returns>
		public static uint GetRecommendedTimeout(this ICyclicLink link)
		{
			var capabilities = link.GetCapabilities();
			// Returns 0 when the link has no ILinkDevice above it, so 0 means "no recommendation"
			// rather than a real timeout.
			return capabilities == null ? 0 : CalculateMinimumTimeout(capabilities, link.SamplePeriod, link.LinkType);
		}

        /// <summary>
		/// Calculates the minimum timeout in msec for the supplied <see cref="ILinkCapabilities"/>.
        /// Timeout: time in [ms] after max loss of frames, when a change of intermediate state or error counters forces to change the LiFE state of one or more devices
        /// </summary>
        /// <param name="capabilities">The <see cref="ILinkCapabilities"/>.</param>
		/// <param name="samplePeriod">The sample period in usec.</param>
		/// <param name="linkType">The link type.</param>
		/// <returns>The timeout in msec.</returns>
        public static uint CalculateMinimumTimeout(this ILinkCapabilities capabilities, long samplePeriod, LinkType linkType)
        {
            // Only synchronous links get the capability's minimum timeout addition;
            // non-synchronous links use the multiplied sample period alone. For example, a sample
            // period of 1000 with a multiplier of 3 and an addition of 2 gives 3002 for a
            // synchronous link and 3000 otherwise.
            var addition = (linkType == LinkType.Synchronous) ? capabilities.MinimumTimeoutAddition : 0;
            // The result is cast to uint with no range check, so callers get whatever the cast
            // produces for values outside that range.
            return (uint)(samplePeriod * capabilities.DefaultTimeoutMultiplier + addition);
        }
    }
}

namespace FenveZa.OfflineCyclicData.Validation
{
	public class ValidationFailedException : Exception
	{
		public ValidationFailedException()
		{
		}
	}

	public class ValidationRuleFailedException : Exception
	{
		public string FailureText
		{
			// The failure text is the exception message passed to the base constructor.
			get { return Message; }
		}


		public Severity Severity
		{
			get;
			private set;
		}


		public ValidationRuleFailedException(string failureText, Severity severity)
			: base(failureText)
		{
			Severity = severity;
		}
	}

}

namespace FenveZa.OfflineCyclicData.Utils
{
	public class CommsAddressHelper
	{
		/// <summary>
		/// Returns -1 for a null stub. Otherwise the object is read from the stub's project and
		/// resolved like a meta object.
		/// </summary>
		public static int GetSlot(IMetaObjectStub stub)
		{
			return stub == null
				? -1
				: GetSlot(ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid));
		}

		public static int GetSlot(IMetaObject meta)
		{
			// -1 is the "no slot" result for a null meta object and for objects that are not
			// devices.
			if (meta == null)
				return -1;

			var device = meta.Object as IDeviceObject;
			if (device != null)
			{
				return device.SlotNumber();
			}
			return -1;
		}
	}
}
namespace FenveZa.OfflineCyclicData.Utils
{
	public static class CyclicLinkHelper
	{
		/// <summary>
		/// Gets the section this link is contained in.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <returns>The section.</returns>
		public static ISection GetSection(this ICyclicLink link)
		{
			// The link must already have a meta object, because the section is read from the same
			// project. The result is null when the SectionId object is not an ISection.
			var projectHandle = link.MetaObject.ProjectHandle;
			var sectionGuid = link.SectionId;
			return ObjectMgr.GetObjectToRead(projectHandle, sectionGuid).Object as ISection;
		}

		/// <summary>
		/// Gets the <see cref="ICyclicLink" />s in the specified device.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>IEnumerable&lt;ICyclicLink&gt;.</returns>
		public static IEnumerable<ICyclicLink> GetLinks(this ILinkDevice device)
		{
			// Always returns a new list, which is empty when the device has no meta object.
			// Children that are not cyclic links are skipped.
			var childLinks = new List<ICyclicLink>();
			if(device.MetaObject != null)
			{
				foreach (var childguid in device.MetaObject.SubObjectGuids)
				{
					var childMeta = ObjectMgr.GetObjectToRead(device.MetaObject.ProjectHandle, childguid);
					if (childMeta.Object is ICyclicLink)
						childLinks.Add(childMeta.Object as ICyclicLink);
				}
			}
			return childLinks;
		}

		/// <summary>
		/// Creates a unique tuple out of the id and direction of this link to 
		/// be used uniquely identifying devices in a collection.
		/// </summary>
		/// <param name="link">The link.</param>
		/// <returns>A tuple of this links LinkId and LinkDirection. </returns>
		public static Tuple<int, LinkDirection> CreateUniqueTuple(this ICyclicLink link)
		{
			// Tuple equality and hashing compare the values, so two links with the same LinkId but
			// different directions give distinct keys.
			return Tuple.Create(link.LinkId, link.LinkDirection);
		}
	}
}


namespace FenveZa.OfflineCyclicData.StartupParameters
{
	public static class StartupListExtensions
	{
		private static List<IStartupParameterProvider> _providers;

		static ICTDeviceInterpreter Interpreter
		{
			get
			{
				return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>();
			}
		}

		public static IEnumerable<IStartupParameterProvider> Providers
		{
			get
			{
				// The provider list is built from the plug-in cache on first access and never
				// rebuilt, so providers registered later are not seen. Null instances are left
				// out.
				if (_providers == null)
				{
					_providers = new List<IStartupParameterProvider>();
					foreach (var guid in ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IStartupParameterProvider).FullName, null))
					{
						var instance = ComponentManager.Singleton.CreateInstance<IStartupParameterProvider>(guid);
						if (instance != null)
							_providers.Add(instance);
					}
				}

				return _providers;
			}
		}

		public static IStartupParameterProvider GetSectionProvider(this string sectionId)
		{
			// Returns the first provider for the section, or null if none matches.
			return Providers.FirstOrDefault(p => p.ParameterSection == sectionId);
		}

		/// <summary>
		/// Gets the Sections of startup parameters defined for this device in the Device Repository.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <returns>List&lt;String&gt;.</returns>
		public static IEnumerable<string> GetStartupParameterSections(this ILinkDevice device)
		{
			// An empty list is returned when there is no device above, no custom data, or no
			// StartupParameterSections node.
			List<string> sectionList = new List<string>();

			var devDesc = device.GetParentToRead<IDeviceObject>();
			if (devDesc != null)
			{
				XmlDocument doc;
				var customData = Interpreter.GetCustomDeviceDataElement(devDesc, out doc);
				// Only the first StartupParameterSections node found under the custom data is
				// used.
				var sections = customData?.SelectSingleNode("descendant::StartupParameterSections");

				if (sections != null)
				{
					foreach (var section in sections)
					{
						// Every child of the sections node is cast to XmlElement, so a non-element
						// child throws here. Elements without an Id attribute are skipped.
						var idAttr = ((XmlElement)section).Attributes.GetNamedItem("Id");
						if (idAttr != null)
							sectionList.Add(idAttr.Value);
					}
				}
			}

			return sectionList;
		}

		public static IDictionary<IStartupParameter, string> GetStartupParameters(this ILinkDevice device, string connectorInterface)
		{
			var devDesc = device.GetParentToRead<IDeviceObject>();
			// Returns null when there is no device above, whereas the IDeviceObject overload
			// returns an empty dictionary when no connector matches.
			return devDesc == null ? null : devDesc.GetStartupParameters(connectorInterface);
		}

		[NotNull]
		public static IDictionary<IStartupParameter, string> GetStartupParameters(this IConnector connector)
		{
			// The parameters from all providers are merged in provider order. Dictionary.Add
			// throws if two providers return the same parameter key.
			var startupParameters = new Dictionary<IStartupParameter, string>();

			foreach (var provider in Providers)
			{
				var newParams = provider.GetParameters(connector);
				if(newParams != null)
				{
					foreach (var nParam in newParams)
						startupParameters.Add(nParam.Key, nParam.Value);
				}
			}

			return startupParameters;
		}

		[NotNull]
		public static IDictionary<IStartupParameter, string> GetStartupParameters(this IConnector connector, string sectionId)
		{
			var startupParameters = new Dictionary<IStartupParameter, string>();

			// All providers for the section contribute, not only the first one found by
			// GetSectionProvider. Duplicate keys throw as in the overload above.
			foreach (var provider in Providers.Where(p => p.ParameterSection == sectionId))
			{
				var newParams = provider.GetParameters(connector);
				if (newParams != null)
				{
					foreach (var nParam in newParams)
						startupParameters.Add(nParam.Key, nParam.Value);
				}
			}

			return startupParameters;
		}

		[NotNull]
		public static IDictionary<IStartupParameter, string> GetStartupParameters(this IDeviceObject device, string connectorInterface)
		{
			// Only IConnector12 connectors are checked. The first one whose main or additional
			// interfaces include the name wins.
			foreach (var con in device.Connectors.OfType<IConnector12>())
			{
				if (con.Interface == connectorInterface || con.AdditionalInterfaces.Contains(connectorInterface))
					return GetStartupParameters(con);
			}
			return new Dictionary<IStartupParameter, string>();
		}

		public static string GetParameterAddressString(this IStartupParameter parameter)
		{
			var canParam = parameter as ICanStartupParameter;
			// The index has at least four hex digits and the subindex at least two, so index
			// 0x6040 with subindex 0 gives "0x6040.0x00". Non-CAN parameters give "Unknown".
			return canParam != null ? $"0x{canParam.Index:X4}.0x{canParam.SubIndex:X2}" : "Unknown";
		}

		public static ParameterIDAndValueAndDPs GetParameterIdAndValue(this IStartupParameter p)
		{
			var canParam = p as ICanStartupParameter;
			if(canParam != null)
			{
				var paramId = ParameterID.CANDictionaryObject(canParam.Index, canParam.SubIndex);
				var paramValue = ConvertValue(canParam.Value);
				return new ParameterIDAndValueAndDPs(paramId, paramValue, 0);
			}

			// Only CAN startup parameters can be converted, so any other kind gives null.
			return null;
		}

		public static string GetParameterIdString(this ParameterID paramId)
		{
			switch (paramId.AddressingScheme)
			{
				// For example, Menu 3 and Parameter 7 give "M3.P7", and with Slot 1 the IEC form
				// is "S1.M3.P7".
				case T_PARAMETER_ADDRESSING_SCHEME.Cia402:
					return $"M{paramId.Menu}.P{paramId.Parameter}";
				case T_PARAMETER_ADDRESSING_SCHEME.IEC:
					return $"S{paramId.Slot}.M{paramId.Menu}.P{paramId.Parameter}";
				case T_PARAMETER_ADDRESSING_SCHEME.CanOpen:
					return $"0x{paramId.Index:X4}.0x{paramId.SubIndex:X2}";
				default:
					return paramId.ToString();
			}
		}

		public static string GetParameterAddressString(this ParameterAddress address)
		{
			// Uses the same formats as GetParameterIdString, so the two kinds of address read the
			// same way.
			switch (address.AddressingScheme)
			{
				case T_PARAMETER_ADDRESSING_SCHEME.Cia402:
					return $"M{address.Menu}.P{address.Parameter}";
				case T_PARAMETER_ADDRESSING_SCHEME.IEC:
					return $"S{address.Slot}.M{address.Menu}.P{address.Parameter}";
				case T_PARAMETER_ADDRESSING_SCHEME.CanOpen:
					return $"0x{address.Index:X4}.0x{address.SubIndex:X2}";
				default:
					return address.ToString();
			}
		}
		
		public static ParameterValue ConvertValue(this IStartupParameterValue value)
		{
			// Values narrower than int are widened to int. A value implementing more than one of
			// these interfaces takes the first match in this order.
			var ub = value as IStartupParameterValue<byte>;
			if (ub != null)
			{
				return new ParameterValue((int)ub.Actual);
			}

			var sb = value as IStartupParameterValue<sbyte>;
			if (sb != null)
			{
				return new ParameterValue((int)sb.Actual);
			}

			var s = value as IStartupParameterValue<short>;
			if (s != null)
			{
				return new ParameterValue((int)s.Actual);
			}

			var us = value as IStartupParameterValue<ushort>;
			if (us != null)
			{
				return new ParameterValue((int)us.Actual);
			}

			var i = value as IStartupParameterValue<int>;
			if (i != null)
			{
				return new ParameterValue(i.Actual);
			}

			var ui = value as IStartupParameterValue<uint>;
			if (ui != null)
			{
				return new ParameterValue(ui.Actual);
			}

			var str = value as IStartupParameterValue<string>;
			if (str != null)
			{
				// Strings longer than 16 characters keep only their first 16, so a 20-character
				// value loses its last 4.
				return new ParameterValue(str.Actual.Length > 16 ? str.Actual.Substring(0, 16) : str.Actual);
			}

			var bytes = value as IStartupParameterValue<IEnumerable<byte>>;
			if (bytes != null)
			{
				// The byte sequence is copied into a new array when converted.
				return new ParameterValue(bytes.Actual.ToArray());
			}

			// Null means the value's element type is not supported.
			return null;
		}
	}
}

namespace FenveZa.OfflineCyclicData.Properties
{
	/// <summary>
	/// Indicates that the marked method builds a string by a format pattern and arguments.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public sealed class StringFormatMethodAttribute : Attribute
	{
		public StringFormatMethodAttribute(string formatParameterName)
		{
			// Names the parameter of the marked method that holds the format string.
			FormatParameterName = formatParameterName;
		}

		public string FormatParameterName
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Indicates that the parameter should be the name of a parameter of the calling method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	public sealed class InvokerParameterNameAttribute : Attribute
	{

	}

	/// <summary>
	/// Indicates whether the marked element should be localized.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
	public sealed class LocalizationRequiredAttribute : Attribute
	{
		/// <summary>
		/// With no argument the element is marked as requiring localization.
		/// </summary>
		public LocalizationRequiredAttribute()
			: this(true)
		{
		}

		public LocalizationRequiredAttribute(bool required)
		{
			Required = required;
		}

		public bool Required
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Indicates that types marked with the attribute must derive from the given base type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof(Attribute))]
	public sealed class BaseTypeRequiredAttribute : Attribute
	{
		/// <summary>
		/// Applying this attribute to itself limits its own use to attribute classes.
		/// </summary>
		public BaseTypeRequiredAttribute([NotNull] Type baseType)
		{
			BaseType = baseType;
		}

		[NotNull]
		public Type BaseType
		{
			get;
			private set;
		}
	}

	/// <summary>
	/// Indicates that the parameter is used only during the call of the method.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
	public sealed class InstantHandleAttribute : Attribute
	{

	}

	/// <summary>
	/// Indicates that the method has no side effects.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, Inherited = true)]
	public sealed class PureAttribute : Attribute
	{

	}

	/// <summary>
	/// <para>ASP.NET MVC attribute. When applied to a parameter of an attribute 
	/// a method or a constructor, tells the view engine that the 
	/// parameter should contain a path of a partial view.</para>
	/// </summary>
	[AttributeUsage(
		AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
	public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
	{

	}

	/// <summary> ASP.NET MVC attribute. </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
	public sealed class AspMvcSupressViewErrorAttribute : Attribute
	{

	}
	
		/// <summary>
	/// <para>ASP.NET MVC attribute. When applied to a parameter of an attribute 
	/// a method or a constructor, tells the view engine that the 
	/// parameter should contain a path of a display template.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcDisplayTemplateAttribute : Attribute
	{
	}

	/// <summary>
	/// <para>ASP.NET MVC attribute. When applied to a parameter of an attribute 
	/// a method or a constructor, tells the view engine that the 
	/// parameter should contain a path of an editor template.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcEditorTemplateAttribute : Attribute
	{
	}

	/// <summary>
	/// <para>ASP.NET MVC attribute. When applied to a parameter of an attribute 
	/// a method or a constructor, tells the view engine that the 
	/// parameter should contain a path of a template.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcTemplateAttribute : Attribute
	{
	}

	/// <summary>
	/// <para>ASP.NET MVC attribute. When applied to a parameter of an attribute 
	/// a method or a constructor, tells the view engine that the 
	/// parameter should contain a path of a view.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
	public sealed class AspMvcViewAttribute : PathReferenceAttribute
	{
	}

	/// <summary> ASP.NET MVC attribute. </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
	public sealed class AspMvcActionSelectorAttribute : Attribute
	{

	}

	/// <summary> ASP.NET MVC attribute. </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
	public sealed class RazorSectionAttribute : Attribute
	{

	}
	/// <summary>
	/// <para>ASP.NET MVC attribute. Indicates that a parameter is an MVC master.</para>
	/// <para>Use this attribute for custom wrappers similar to 
	/// <c>System.Web.Mvc.Controller.View(String, String)</c>.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcMasterAttribute : Attribute
	{

	}

	/// <summary>
	/// <para>ASP.NET MVC attribute. Indicates that a parameter is an MVC model type.</para>
	/// <para>Use this attribute for custom wrappers similar to 
	/// <c>System.Web.Mvc.Controller.View(String, Object)</c>.</para>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class AspMvcModelTypeAttribute : Attribute
	{

	}

	/// <summary> ASP.NET MVC attribute. Area master location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaMasterLocationFormatAttribute : Attribute
	{
		public AspMvcAreaMasterLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary> ASP.NET MVC attribute. Area partial view location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaPartialViewLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary> ASP.NET MVC attribute. Area view location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcAreaViewLocationFormatAttribute : Attribute
	{
		public AspMvcAreaViewLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary> ASP.NET MVC attribute. Master location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcMasterLocationFormatAttribute : Attribute
	{
		public AspMvcMasterLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary> ASP.NET MVC attribute. Partial view location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcPartialViewLocationFormatAttribute : Attribute
	{
		public AspMvcPartialViewLocationFormatAttribute(string format)
		{
		}
	}

	/// <summary> ASP.NET MVC attribute. View location format. </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AspMvcViewLocationFormatAttribute : Attribute
	{
		public AspMvcViewLocationFormatAttribute(string format)
		{
		}
	}
}
