using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// Base for generators whose language model is wrapped in a language-model element carrying the
	/// owning application id and this object's id.
	/// </summary>
	internal abstract class AbstractDataSourceLanguageModelProvider : OriginalDataSourceTypeGenerator
	{
		/// <summary>
		/// Object for which this code pou will be generated
		/// </summary>
		private IObject _obj;

		/// <summary>
		/// Object identifier of the application object, which owns above object
		/// </summary>
		private Guid _gdApplicationObject;

		/// <summary>
		/// constructor with object for which this code pou will be generated
		/// </summary>
		/// <param name="obj">object for which this code pou will be generated</param>
		protected AbstractDataSourceLanguageModelProvider(IObject obj)
		{
			_obj = obj;
			int iProjectHandle = obj.MetaObject.ProjectHandle;
			Type typeApplicationObject = typeof(IApplicationObject);
			// Assumes the object sits below an application object; the constructor dereferences
			// the result without a null check.
			IMetaObjectStub applicationObj = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, obj.MetaObject.ObjectGuid, typeApplicationObject);
			_gdApplicationObject = applicationObj.ObjectGuid;
		}

		/// <summary>
		/// Gets the compatibility attribute to inform the ElreVia compiler, that the language model of this structure comes from an extern provider
		/// </summary>
		protected string CompatibilityAttributeDataserverLanguageModelProvider
		{
			get
			{
				string stCompatibilityAttribute = string.Empty;
				// The attribute is emitted only for compiler versions from 3.5.1 up to but not
				// including 3.5.17; otherwise an empty string is returned.
				if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
				{
					string stObjGuid = _obj.MetaObject.ObjectGuid.ToString();
					// Braces are stripped so the guid fits inside the quoted attribute value;
					// ToString on a Guid already yields the plain "D" format.
					stObjGuid = stObjGuid.Replace("{", string.Empty).Replace("}", string.Empty);
					// Doubled braces in the format string produce literal braces, giving
					// {attribute 'DataSourceLanguageModelProvider' := '<guid>'}.
					stCompatibilityAttribute = string.Format("{{attribute '{0}' := '{1}'}}", "DataSourceLanguageModelProvider", stObjGuid);
				}
				return stCompatibilityAttribute;
			}
		}

		/// <summary>
		/// Gets the compatibility attribute to inform the ElreVia compiler, that all data of this structure shall be ignored
		/// </summary>
		protected string CompatibilityAttributeDataserverIgnoreParent
		{
			get
			{
				string stCompatibilityAttribute = string.Empty;
				// Same version window as the other compatibility attributes, so all of them appear
				// or vanish together.
				if (CompilerVersions.GE_V35_1 && !CompilerVersions.GE_V35_17)
				{
					stCompatibilityAttribute = string.Format("{{attribute '{0}'}}", "DataSourceIgnoreParent");
				}
				return stCompatibilityAttribute;
			}
		}

		/// <summary>
		/// Gets the complete language model
		/// </summary>
		/// <param name="codeTables">List of code tables to be filled with StructuredText code</param>
		/// <returns>language model as xml</returns>
		internal string GetLanguageModel(List<List<string>> codeTables)
		{
			StringWriter stringWriter = null;
			XmlTextWriter xmlWriter = null;
			try
			{
				stringWriter = new StringWriter();
				xmlWriter = new XmlTextWriter(stringWriter);

				xmlWriter.WriteStartElement("language-model");
				xmlWriter.WriteAttributeString("application-id", _gdApplicationObject.ToString());
				xmlWriter.WriteAttributeString("object-id", _obj.MetaObject.ObjectGuid.ToString());

				// Written raw, so the derived class must return well-formed XML; nothing is
				// escaped here.
				xmlWriter.WriteRaw(GenerateLanguageModel(codeTables));

				xmlWriter.WriteEndElement(); // language-model
			}
			finally
			{
				if (null != xmlWriter)
				{
					// Closing the XML writer flushes the end element into the string writer before
					// the text is read.
					xmlWriter.Close();
				}

				if (null != stringWriter)
				{
					stringWriter.Close();
				}
			}

			// StringWriter.ToString still returns the buffered text after Close.
			return stringWriter.ToString();
		}

		/// <summary>
		/// Method must return the complete language model for the structure, i.e. the typename, the implementation and all methods.
		/// The returned string holds the xml of the complete language model for the derived objects
		/// </summary>
		/// <param name="codeTables">List of code tables to be filled with StructuredText code</param>
		/// <returns>language model as xml</returns>
		protected abstract string GenerateLanguageModel(List<List<string>> codeTables);		
	}
}
