/*
 * Generates the code of a commissioning application as language-model XML and hands it to the
 * host's language model manager. The code is a function block that takes an axis by reference and
 * calls the power, reset, home, inch and parameter blocks on it, a qualified-only global list with
 * one block instance per drive, and a program that calls every instance with its axis.
 * PutLanguageModel resolves the drive names from their object stubs, Model writes the XML and
 * Provider carries the finished string. The three POU ids are kept per application in a static
 * dictionary, so repeated puts reuse them and RemoveLanguageModel removes exactly those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    /// <summary>
    /// The code of the hidden online-config application with which the commissioning page moves
    /// the drives: for each drive an instance of the commissioning block (power, reset, home, jog,
    /// read and write a drive parameter) in the global list SM_Commissioning, named after the drive
    /// (its axis), and a program that calls them with their axis.
    /// </summary>
    internal static class Commissioning
    {
        /// <summary>
        /// GVL qualifies every instance path and names the global list, FB is both the block's name
        /// and every instance's type, and PRG names the calling program; all three are written
        /// literally into the generated code.
        /// </summary>
        internal const string GVL = "SM_Commissioning";
        internal const string FB = "SM_CommissioningDrive";
        internal const string PRG = "SM_Commissioning_PRG";

        /// <summary>The ids of the three POUs put for each application.</summary>
        static readonly Dictionary<Guid, Guid[]> s_pouIds = new Dictionary<Guid, Guid[]>();

        /// <summary>
        /// The expression of the commissioning instance of the drive, e.g. "SM_Commissioning.Drive1".
        /// </summary>
        public static string InstancePath(string stDriveName)
        {
            // Produces the same text that Model writes before each call in the program body, so
            // the called expression always matches a declared instance.
            return GVL + "." + stDriveName;
        }

        public static void PutLanguageModel(Guid gdApp, Guid gdHost, IEnumerable<Guid> gdDriveDevices, int nProjectHandle)
        {
            Guid[] ids;
            // Ids are made once per application and never dropped from the dictionary, so later
            // puts and removals all use the same three.
            if (!s_pouIds.TryGetValue(gdApp, out ids))
                s_pouIds[gdApp] = ids = new[] { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            // Drive names keep the order of gdDriveDevices; each name becomes a variable in the
            // global list and the axis argument in the program.
            List<string> drives = gdDriveDevices.Select(g => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g).Name).ToList();
            APEnvironment.LanguageModelMgr.PutLanguageModel(new Provider(Model(gdApp, gdHost, ids, drives)), false);
        }

        public static void RemoveLanguageModel(int nProjectHandle, Guid gdApp)
        {
            Guid[] ids;
            // An application that was never put has no ids, so there is nothing to remove.
            if (!s_pouIds.TryGetValue(gdApp, out ids))
                return;
            foreach (Guid id in ids)
                APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(nProjectHandle, id);
        }

        static string Model(Guid gdApp, Guid gdHost, Guid[] ids, IList<string> drives)
        {
            StringBuilder sb = new StringBuilder();
            // The writer must be disposed before the builder is read, and the using block ensures
            // this before the return; no XML declaration is written, so the string starts at the
            // root element.
            using (XmlWriter w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                w.WriteStartElement("language-model");
                w.WriteAttributeString("object-id", XmlConvert.ToString(gdHost));
                w.WriteAttributeString("application-id", XmlConvert.ToString(gdApp));

                w.WriteStartElement("pou");
                w.WriteAttributeString("id", XmlConvert.ToString(ids[0]));
                w.WriteAttributeString("name", FB);
                w.WriteElementString("interface",
                    "FUNCTION_BLOCK " + FB + "\nVAR_IN_OUT\n\tAxis : AXIS_REF_SM3;\nEND_VAR\nVAR\n" +
                    "\tmcp : MC_Power;\n\tmcr : MC_Reset;\n\tmch : MC_Home;\n\tsmci : SMC_Inch;\n" +
                    "\tmcrp : MC_ReadParameter;\n\tmcwp : MC_WriteParameter;\n\tbError : BOOL;\nEND_VAR\n");
                w.WriteElementString("body",
                    "mcp(Axis := Axis, Enable := TRUE, bDriveStart := TRUE);\nmcr(Axis := Axis);\nmch(Axis := Axis);\n" +
                    "smci(Axis := Axis);\nmcrp(Axis := Axis, Enable := TRUE);\nmcwp(Axis := Axis);\nbError := Axis.bError;\n");
                w.WriteEndElement();

                w.WriteStartElement("global-interface");
                w.WriteAttributeString("id", XmlConvert.ToString(ids[1]));
                w.WriteAttributeString("name", GVL);
                w.WriteElementString("interface", "{attribute 'qualified_only'}\nVAR_GLOBAL\n" +
                    string.Concat(drives.Select(d => "\t" + d + " : " + FB + ";\n")) + "END_VAR\n");
                w.WriteEndElement();

                w.WriteStartElement("pou");
                w.WriteAttributeString("id", XmlConvert.ToString(ids[2]));
                w.WriteAttributeString("name", PRG);
                w.WriteElementString("interface", "PROGRAM " + PRG + "\n");
                w.WriteElementString("body", string.Concat(drives.Select(d => InstancePath(d) + "(Axis := " + d + ");\n")));
                w.WriteEndElement();

                w.WriteEndElement();
            }
            return sb.ToString();
        }

        sealed class Provider : ILanguageModelProvider
        {
            readonly string m_stModel;

            public Provider(string stModel)
            {
                m_stModel = stModel;
            }

            public string GetLanguageModel()
            {
                return m_stModel;
            }
        }
    }
}
