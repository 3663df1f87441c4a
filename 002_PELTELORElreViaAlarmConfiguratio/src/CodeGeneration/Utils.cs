using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;

using _3S.ElreVia.Core.LanguageModel; 

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    internal static partial class Utils
    {
        /// <summary>
        /// Created on the first read of EditorPositionCalculator and reused afterwards.
        /// </summary>
        private static IEditorPositionCalculator2 s_editorPositionCalculator;
        internal static IEditorPositionCalculator2 EditorPositionCalculator
        {
            get
            {
                if (null == s_editorPositionCalculator)
                {
                    s_editorPositionCalculator = new EditorPositionCalculator();
                }
                return s_editorPositionCalculator;
            }
        }
        internal static string GetPrecompileErrorPragma(
            string stErrMsg)
        {
            return (string.Format("{{error '{0}'}}\n", stErrMsg));
        }
        internal static string GetCompileErrorPragma(
            string stErrMsg)
        {
            return (string.Format("{{error '{0}' show_compile}}\n", stErrMsg));
        }
        internal static string GetCompileWarningPragma(
            string stErrMsg)
        {
            return (string.Format("{{warning '{0}' show_compile}}\n", stErrMsg));
        }

        internal static string GetErrorPositionPragma(
            EditorPosition editorPosition)
        {
            // Writes the position's numeric long value after a tab, for example a tab followed by
            // {p 5}.
            return (string.Format("\t{{p {0}}}", (long)editorPosition));
        }
        internal static string GetErrorPositionPragma(
            string stMessageGuidPragma,
            long lEditorPosition)
        {
            if (CompilerVersions.GE_V35_5)
            {
                return (GetErrorPositionPragma((EditorPosition)lEditorPosition));
            }
            return (stMessageGuidPragma 
                + GetErrorPositionPragma((EditorPosition)lEditorPosition));
        }
        internal static string GetErrorPositionPragma(
            IAlarm alarm,
            AlarmProperty column)
        {
            int iColumnIndex = APEnvironment.AlarmTableColumns.GetColumnIndex(column);
            // A column that is not found (negative index) falls back to column 0; the byte cast
            // keeps only the low eight bits of larger indices.
            if (0 > iColumnIndex)
                iColumnIndex = 0;
            return GetErrorPositionPragma(EditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement.Alarm, alarm.ID.GetHashCode(), (byte)iColumnIndex));
        }
        internal static void AddMethodImplementation(
            string stImplementation,
            XmlTextWriter xmlwriter,
            List<List<string>> codeTables)
        {
            xmlwriter.WriteStartElement("body");
            if (null == codeTables)
            {
                xmlwriter.WriteRaw(stImplementation);
            }
            else
            {
                // The reference is the index the new table receives: with three tables already
                // present the attribute is 3 and the body lands at codeTables[3].
                xmlwriter.WriteAttributeString("string-table-reference", 
                    codeTables.Count.ToString());
                List<string> lstmpCodes = new List<string>();
                lstmpCodes.Add(stImplementation);
                codeTables.Add(lstmpCodes);
            }
            xmlwriter.WriteEndElement(); // body
        }
        internal static int GetCountLatchVariables(
            IEnumerable<IAlarm> alarms)
        {
            if (CompilerVersions.GE_V35_15)
            {
                return (GetCountLatchVariables_GE_V35_15(alarms));
            }
            return (GetCountLatchVariables_LT_V35_15(alarms));
        }
        internal static int GetCountLatchVariables_LT_V35_15(
            IEnumerable<IAlarm> alarms)
        {
            // Two is the default when no alarm provides a count.
            int iCount = 2;
            if (0 < alarms?.Count())
            {
                // Only the first alarm is consulted, and its value is used even if below 2, so
                // counts 1 then 4 give 1.
                if (alarms?.FirstOrDefault() is IAlarm3 alarm)
                {
                    iCount = alarm.CountLatchVariables;
                }
            }
            return (iCount);
        }
        internal static int GetCountLatchVariables_GE_V35_15(
            IEnumerable<IAlarm> alarms)
        {
            // Takes the maximum over all IAlarm3 alarms with a floor of 2, so counts 1 then 4 give
            // 4. The sequence is enumerated directly, so alarms must not be null.
            int iCount = 2;
            foreach (IAlarm alarm in alarms)
            {
                if (alarm is IAlarm3 alarmv2)
                {
                    iCount = Math.Max(iCount, alarmv2.CountLatchVariables);
                }
            }
            return (iCount);
        }

        internal static string AttributeNoPrecompileChecks
        {
            get
            {
                string stAttributeNoPrecompileChecks = string.Empty;
                if (CompilerVersions.GE_V35_8)
                {
                    // Left empty when GE_V35_8 is not set.
                    stAttributeNoPrecompileChecks = string.Format("{{attribute '{0}'}}", CompileAttributes.ATTRIBUTE_NO_PRECOMPILE_CHECKS);
                }
                return (stAttributeNoPrecompileChecks);
            }
        }
        internal static string AttributeGeneratedIfNecessary
        {
            get
            {
                string stAttribute = string.Empty;
                if (CompilerVersions.GE_V35_8_30)
                {
                    // {attribute 'AttributenameA' := 'v1'} 
                    // {attribute 'AttributenameB' := 'v2'} /* kein ; ! */
                    // for v1: Signatur flag 0x00000100
                    // for v2: POU-Type FB flag 0x00000020
                    stAttribute = string.Format(
                        "{{attribute '{0}' := '{1}'}} {{attribute '{2}' := '{3}'}}",
                        CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, 0x00000100,
                        CompileAttributes.ATTRIBUTE_POU_FLAG, 0x00000020);
                }
                return (stAttribute);
            }
        }
        internal static void AddExpression(
            List<string> lstExpressions,
            string stExpression,
            EKindOfLiteral eWhichKindOfLiteralPossible)
        {
            // Null or empty expressions are never added.
            if (!string.IsNullOrEmpty(stExpression))
            {
                if (CompilerVersions.GE_V35_10_10)
                {
                    /* filter literals, they may cause warnings - #3605 */
                    /* #4546 to be exact: attribute 'no_param_warnings' */
                    /* compiler 3.5.11, v35_10_10 includes only revised alarm cgt */
                    bool bIsALiteral = false;
                    // Boolean literals are detected with bool.TryParse, which ignores case, so
                    // TRUE is dropped. Numeric ones are detected with long.TryParse, so 42 and -5
                    // are dropped while 3.5 or 16#FF are kept. Other kinds are never filtered.
                    if (EKindOfLiteral.Boolean == eWhichKindOfLiteralPossible)
                    {
                        bool bBool = false;
                        bIsALiteral = bool.TryParse(stExpression, out bBool);
                    }
                    else if (EKindOfLiteral.Numeric == eWhichKindOfLiteralPossible)
                    {
                        long lLong = 0;
                        bIsALiteral = long.TryParse(stExpression, out lLong);
                    }
                    if (!bIsALiteral)
                    {
                        lstExpressions.Add(stExpression);
                    }
                }
                else
                {
                    // When GE_V35_10_10 is not set, every non-empty expression is kept, literals
                    // included.
                    lstExpressions.Add(stExpression);
                }
            }
        }
    }
}
