using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PlcLogicObject;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming
{
    /// <summary>
    /// Helper to interface with elrevia
    /// </summary>
    [TypeGuid("{FB19FD34-2F8F-4BBD-A2B3-425955BD44E9}")]
    [SystemInterface("FenveZa.Elrevia.Plugins.ApplicationsProgramming.IElreviaHelper")]
    public class ElreviaHelper : IElreviaHelper
    {
        /// <summary>
        /// Gets the target settings.
        /// </summary>
        /// <param name="startObject">The start object.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">startObject</exception>
        /// <exception cref="System.InvalidOperationException">Device object not found when getting target settings</exception>
        public ITargetSettings GetTargetSettings(IObject startObject)
        {
            // The device search walks up from this object, so a null start object is rejected
            // before the search begins.
            if (startObject == null) { throw new ArgumentNullException(nameof(startObject)); }
            // Settings are keyed by the nearest device above the object, so objects under
            // different devices can get different target settings.
            var device = ProjectHelper.FindObjectAbove<IDeviceObject>(startObject);
            if (device == null)
            {
                throw new InvalidOperationException("Device object not found when getting target settings");
            }
            // Throws above instead of returning null, so callers never get settings without a
            // device.
            return SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(device.DeviceIdentification);
        }

        /// <summary>
        /// Returns the name of the current UI culture reported by the framework.
        /// </summary>
        /// <returns>The current culture name. For the neutral Chinese culture the English name is appended
        /// with a "-" character.</returns>
        public string GetCurrentCultureStringIn3SFormat()
        {
            var currentCulture = CultureInfo.CurrentUICulture;

            var sb = new StringBuilder(currentCulture.Name);
            // Only the neutral "zh" culture (any case) is extended, e.g. "zh" becomes
            // "zh-Chinese"; "zh-CN" and every other culture are returned unchanged.
            if (currentCulture.Name.ToUpperInvariant() == "ZH") //then attach EnglishName
            {
                sb.Append("-").Append(currentCulture.EnglishName);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Generates the change detection pou contents.
        /// </summary>
        /// <param name="changeDetectPouName">Name of the change detect pou.</param>
        /// <param name="changedObject">The changed object.</param>
        /// <param name="crc">The object crc.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">This object does not belong to a meta object.</exception>
        public string GenerateChangeDetectionPouContents(string changeDetectPouName, IObject changedObject, uint crc)
        {
            // The project handle and object GUID used below come from the meta object, so an
            // object without one cannot be placed at all.
            if (changedObject.MetaObject == null)
            {
                throw new InvalidOperationException("This object does not belong to a meta object.");
            }
            var applicationObject = ProjectHelper.FindObjectAbove<IApplicationObject>(changedObject);
            if (applicationObject == null)
            {
                // Objects outside any application produce no declaration; callers must handle a
                // null result.
                return null;
            }
            var applicationStub = SystemInstances.ObjectMgr.GetMetaObjectStub(changedObject.MetaObject.ProjectHandle, applicationObject.MetaObject.ObjectGuid);
            // Checks the stub's type in addition to the object search, so a mismatched stub also
            // yields null.
            if (!typeof(IApplicationObject).IsAssignableFrom(applicationStub.ObjectType))
            {
                return null;
            }

            // The application's direct parent must be a PLC logic object; an application nested
            // anywhere else yields null.
            var plclogicStub = SystemInstances.ObjectMgr.GetMetaObjectStub(changedObject.MetaObject.ProjectHandle, applicationStub.ParentObjectGuid);
            if (!typeof(IPlcLogicObject).IsAssignableFrom(plclogicStub.ObjectType))
            {
                return null;
            }

            StringWriter sw;
            XmlWriter writer = null;
            try
            {
                sw = new StringWriter();
                writer = new XmlTextWriter(sw);

                // Root element tying the declaration to the changed object, its PLC logic and its
                // application by GUID.
                writer.WriteStartElement("language-model");
                writer.WriteAttributeString("object-id", XmlConvert.ToString(changedObject.MetaObject.ObjectGuid));
                writer.WriteAttributeString("plclogic-id", XmlConvert.ToString(plclogicStub.ObjectGuid));
                writer.WriteAttributeString("application-id", XmlConvert.ToString(applicationStub.ObjectGuid));

                // The CRC is written in decimal, e.g. crc 3735928559 gives "__ItemCrc : DWORD :=
                // 3735928559;".
                var variableName = $@"__ItemCrc : DWORD := {crc};";

                writer.WriteStartElement("global-interface");
                // Reusing the existing POU's GUID keeps the same global interface from one
                // regeneration to the next; a new GUID appears only when no such POU is known.
                writer.WriteAttributeString("id", XmlConvert.ToString(GetChangeDetectPouGuid(applicationStub.ObjectGuid, changeDetectPouName)));
                writer.WriteAttributeString("name", changeDetectPouName);

                // Braces are doubled because this is a format string; the signature flag value is
                // formatted with the invariant culture, and the message GUID is the changed
                // object's GUID.
                writer.WriteElementString("interface", string.Format(CultureInfo.InvariantCulture, @"
                                {{attribute '{0}' := '{1}'}}
                                {{implicit on}}
                                {{messageguid '{2}'}}
                                {{attribute 'qualified_only'}}
                                VAR_GLOBAL {3}
                                END_VAR",
                    CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 1073741824L, changedObject.MetaObject.ObjectGuid, variableName));

                writer.WriteEndElement(); //global-interface

                writer.WriteEndElement(); //language-model
            }
            finally
            {
                // The writer is null only if creating it threw; closing it flushes the remaining
                // XML into sw before sw is read.
                if (writer != null)
                {
                    writer.Close();
                }
            }
            return sw.ToString();
        }


        /// <summary>
        /// Gets the change detect pou GUID.
        /// </summary>
        /// <param name="applicationObjectGuid">The application object GUID.</param>
        /// <param name="changeDetectPouName">Name of the change detect pou.</param>
        /// <returns></returns>
        private static Guid GetChangeDetectPouGuid(Guid applicationObjectGuid, string changeDetectPouName)
        {
            // With no precompile context or no matching signature, a fresh GUID is returned, so
            // each such call produces a different id.
            var pContext = SystemInstances.LanguageModelMgr.GetPrecompileContext(applicationObjectGuid);
            if (pContext != null)
            {
                var pChangeDetectPou = pContext.GetSignature(changeDetectPouName);

                if (pChangeDetectPou != null)
                {
                    return pChangeDetectPou.ObjectGuid;
                }
            }

            return Guid.NewGuid();
        }
    }
}
