/*
 * Publishes collected J1939 errors to the language model manager as a generated program POU, so
 * that they appear as precompile messages. UpdatePrecompileMessages stores the error list and the
 * project context, removes any earlier model under the fixed POU guid and registers this provider
 * again. GetLanguageModel, the interface method, builds XML whose body is the concatenated
 * LanguageModel text of the errors.
 */
using System;
using System.IO;
using System.Xml;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using _3S.ElreVia.Utilities;

using Strings = PELTELOR.ElreVia.DeviceEditorJ1939.Strings;
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    /// <summary>
    /// provides precomiler messages seen in the messages windows
    /// </summary>
    public class J1939LanguageModelProvider : ILanguageModelProvider
    {
        #region Methods

        public void UpdatePrecompileMessages(LList<IJ1939Error> lErrors)
        {
            // Without a primary project, the handle and application keep their earlier values: -1
            // and an empty Guid before the first call that finds one.
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
                _iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            
            if(APEnvironment.Engine.Projects.PrimaryProject != null)
                _applicationGuid = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
            _lErrors = lErrors;

            APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(_iProjectHandle, _J1939ErrorGuid);

            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0) && _lErrors.Count > 0)
            {
                APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
            }
        }

        /// <summary>
        /// Expects UpdatePrecompileMessages to have set _lErrors first.
        /// </summary>
        public string GetLanguageModel()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter xw = new XmlTextWriter(sw);

            // Start the root element with the attribute.
            xw.WriteStartElement("language-model");
            xw.WriteAttributeString("application-id", XmlConvert.ToString(_applicationGuid));

            // pou
            xw.WriteStartElement("pou");
            xw.WriteAttributeString("id", XmlConvert.ToString(_J1939ErrorGuid));
            string name = "J1939_Errors";
            xw.WriteAttributeString("name", name);

            // Doubled braces are string.Format escapes, so each {{ becomes a single brace in the
            // output and {0} receives the POU name.
            const string SUFFIX_FUNCTION_BODY_FORMAT = @"
            {{attribute 'signature_flag' := '1073742080'}}
            {{attribute 'pou_flag' := '32'}}
            {{attribute 'force_precompile_checks'}}
            {{implicit}}
            PROGRAM {0}
            VAR
            END_VAR
            ";

            const string BODY_FORMAT = @"
{0}
";
            string interfaceString = string.Format(SUFFIX_FUNCTION_BODY_FORMAT, name);

            string condComp = string.Empty;
            // The body is the errors' LanguageModel strings joined in list order, with no
            // separator added between them.
            foreach (var error in _lErrors)
            {
                condComp += error.LanguageModel;
            }
            string body = string.Format(BODY_FORMAT, condComp);

            xw.WriteElementString("interface", interfaceString);
            xw.WriteElementString("body", body);

            // Finish the pou.
            xw.WriteEndElement();

            // Finish the document.
            xw.WriteEndElement();

            xw.Close();

            return sw.ToString();
        }
        #endregion

        #region Fields


        int _iProjectHandle = -1;
        Guid _J1939ErrorGuid = new Guid("{384C2166-5581-4F30-92B7-BA128AC44E68}");
        private Guid _applicationGuid;
        private LList<IJ1939Error> _lErrors;

        #endregion
    }
}
