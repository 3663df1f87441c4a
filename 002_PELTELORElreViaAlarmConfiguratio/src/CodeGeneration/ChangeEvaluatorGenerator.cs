using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	/// <summary>
	/// This class is responsible for generating the change evaluator code for alarms that observe value changes
	/// </summary>
	internal sealed class ChangeEvaluatorGenerator : OriginalDataSourceTypeGenerator
	{

		/// <summary>
		/// The generated implementation assigns to a literal "HasChanged", so this name must stay
		/// equal to it or the method result is never set.
		/// </summary>
		private const string METHOD_HAS_CHANGED = "HasChanged";
		/// <summary>
		/// Stays null below V35_11; it is read only under the same version check in
		/// MethodHasChangedImplementation.
		/// </summary>
		private string _stTypeCheckPragma;
		private AlarmGroupObject _alarmGroupObject;
		private AlarmEnumGenerator _alarmEnumGenerator;
		/// <summary>
		/// Cache for the HasChanged body, null until the property is first read.
		/// </summary>
		private string _stMethodHasChangedImplementation;

		private static readonly string[] SUPPORTED_TYPES = new string[] { "LREAL", "REAL", "LINT", "DINT", "INT", "SINT",
			"ULINT", "UDINT", "UINT", "USINT", "TIME", "LWORD", "DWORD", "WORD", "BYTE", "BOOL", "DATE_AND_TIME", 
			"DATE", "TIME_OF_DAY"};
		private static readonly string[] SUPPORTED_TYPES_LTYPES = new string[] { "LDATE_AND_TIME", "LDATE", "LTIME_OF_DAY", "LTIME"};

		/// <summary>
		/// Initializes a new instance of the <see cref="ChangeEvaluatorGenerator"/> class.
		/// </summary>
		/// <param name="alarmGroupObject">The alarm group object.</param>
		/// <param name="alarmEnumGenerator">The alarm enum generator.</param>
		internal ChangeEvaluatorGenerator(AlarmGroupObject alarmGroupObject, AlarmEnumGenerator alarmEnumGenerator)
		{
			this._alarmGroupObject = alarmGroupObject;
			this._alarmEnumGenerator = alarmEnumGenerator;

			if (CompilerVersions.GE_V35_11) 
			{
				StringBuilder sb = new StringBuilder();
				List<string> supportedtypes = new List<string>();
				supportedtypes.AddRange(SUPPORTED_TYPES);
				if (CompilerVersions.GE_V35_17)
				{
					supportedtypes.AddRange(SUPPORTED_TYPES_LTYPES);
				}

				string[] sarSupportedTypes = supportedtypes.ToArray();
				// Append does not format, so the doubled braces and {0} survive into the template
				// for the later string.Format. With Details GVL.x that gives {IF NOT((hastype
				// (variable: GVL.x, LREAL)) OR (hastype (variable: GVL.x, REAL)) OR ...)}.
				sb.Append("{{IF NOT(");
				for (int i = 0; i < sarSupportedTypes.Length; i++)
				{
					if (i > 0)
					{
						sb.Append(" OR ");
					}
					sb.Append("(hastype (variable: {0}, ").Append(sarSupportedTypes[i]).Append("))");
				}
				sb.Append(")}}");

				_stTypeCheckPragma = sb.ToString();
			}
		}

		internal bool ContainsCode
		{
			// The CASE frame is emitted whenever Alarms is non-null, so this is true even if no
			// alarm observes Change; it is false only when Alarms is null.
			get { return !string.IsNullOrEmpty(MethodHasChangedImplementation); }
		}

		internal string ChangeEvaluatorFbName
		{
			// For a group named Group1 this gives __Alm_Group1_ChangeEvaluator.
			get { return string.Format("{0}{1}_ChangeEvaluator", "__Alm_", _alarmGroupObject.MetaObject.Name); }
		}

		private string ChangeEvaluatorFbDeclaration
		{
			get
			{
                string stDeclareInitialized = string.Empty;
                string stDeclarePrev = string.Empty;
                string stDeclareCurrent = string.Empty;
				StringBuilder sbDeclareInitialized = new StringBuilder();
				StringBuilder sbDeclarePrev = new StringBuilder();
				StringBuilder sbDeclarCur = new StringBuilder();

				IAlarm[] alarms = this._alarmGroupObject.Alarms;
				// Numbers only Change alarms, from 1 upward. For alarms [Change, other, Change]
				// the variables are bInitialized1 and bInitialized2, and the body and HasChanged
				// loops must produce the same numbering.
				int i = 0;
				if (alarms != null)
				{
					for (int j = 0; j < alarms.Length; j++)
					{
						IObservationType type = alarms[j].ObservationType;
						if (type != null && ObservationType.Change == type.Type)
						{
							i++;
							sbDeclareInitialized.AppendFormat("\tbInitialized{0} : BOOL;\n", i);
							sbDeclarePrev.AppendFormat("\tprevVal{0} : __LAZY;\n", i);
							sbDeclarCur.AppendFormat("\tcurVal{0} : __LAZY;\n", i);
						}
					}
				}

				stDeclareInitialized = sbDeclareInitialized.ToString();
				stDeclarePrev = sbDeclarePrev.ToString();
				stDeclareCurrent = sbDeclarCur.ToString();

				StringBuilder sbDeclaration = new StringBuilder();
				// In the format string {{implicit on}} becomes {implicit on}, and {3} makes the
				// block implement AlarmManager.IChangeEvaluator.
				sbDeclaration.AppendFormat("{{implicit on}}\r\n" +
					         "{0}\r\n" +
					         "{1}FUNCTION_BLOCK {2} IMPLEMENTS {3}IChangeEvaluator\r\n" +
					         "{{implicit off}}\r\n" +
					         "VAR_STAT\r\n" +
					         "\t{4}\r\n" +
					         "\t{5}\r\n", 
					         this.CompatibilityOriginalDataserverTypeAttribute, 
					         this._alarmGroupObject.MessageGuidPragma,
					         this.ChangeEvaluatorFbName,
                             "AlarmManager.", 
					         stDeclareInitialized,
					         stDeclarePrev);
				// curVal variables are declared only from V35_13, matching the version in which
				// HasChanged starts to use them.
				if (CompilerVersions.GE_V35_13)
				{
					sbDeclaration.AppendFormat("\t{0}\r\n", stDeclareCurrent);
				}
				sbDeclaration.AppendLine("END_VAR");
				return sbDeclaration.ToString();
			}
		}

		private string ChangeEvaluatorFbImplementation
		{
			get
			{
				string stImplementation = string.Empty;
				StringBuilder sbImplementation = new StringBuilder();
				IAlarm[] alarms = this._alarmGroupObject.Alarms;
				int i = 0;
				if (alarms != null)
				{
					for (int j = 0; j < alarms.Length; j++)
					{
						IObservationType type = alarms[j].ObservationType;
						if (type != null && ObservationType.Change == type.Type)
						{
							// Incremented before the try, so an alarm with incomplete
							// configuration still uses up its index and later alarms keep their
							// numbers.
							i++;
							string stErrorMarker = GetErrorPositionPragma(alarms[j]);
							try
							{
								sbImplementation.AppendFormat("{0}\r\n" +
								            "prevVal{2} := {1}{3};\r\n",
								            this._alarmGroupObject.MessageGuidPragma,
								            stErrorMarker,
								            i,
								            type.Details);
									
							}
							catch (IncompleteConfigurationException)
							{
								sbImplementation.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
							}
						}
					}
				}
				stImplementation = sbImplementation.ToString();
				return string.Format("{0}{1}\n", this._alarmGroupObject.MessageGuidPragma, stImplementation);
			}
		}

		private string MethodHasChangedDeclaration
		{
			get
			{
				StringBuilder sbDeclaration = new StringBuilder();

				// Uses the same version condition as the curVal declarations.
				if (CompilerVersions.GE_V35_13)
				{
					sbDeclaration.AppendLine("{attribute 'use_instance_lazy'}");
				}
				sbDeclaration.AppendFormat("{0}METHOD {1} : BOOL\r\n" +
					   "VAR_INPUT\r\n" +
					   "\tuiID\t: {2}{3};\r\n" + 
					   "END_VAR\r\n", this._alarmGroupObject.MessageGuidPragma,
                       METHOD_HAS_CHANGED, "AlarmManager.", "ALARM_ID");

				return sbDeclaration.ToString();
			}
		}

		private string MethodHasChangedImplementation
		{
			get
			{
				// Built once per generator instance, so ContainsCode and both reads in
				// GenerateCode see the same text; later changes to the group's alarms are not
				// picked up.
				if (this._stMethodHasChangedImplementation == null)
				{
					StringBuilder sbMethodHasChangedImplemenation = new StringBuilder();
					IAlarm[] alarms = this._alarmGroupObject.Alarms;
					if (alarms != null)
					{
						string stEnum = this._alarmEnumGenerator.EnumName;
						// One branch per Change alarm, labelled with its enum member. An ID
						// without a branch leaves HasChanged unassigned.
						sbMethodHasChangedImplemenation.AppendLine("CASE uiID OF");
						int i = 0;
						for (int j = 0; j < alarms.Length; j++)
						{
							IObservationType type = alarms[j].ObservationType;
							if (type != null && ObservationType.Change == type.Type)
							{
								sbMethodHasChangedImplemenation.AppendLine(Utils.GetErrorPositionPragma(alarms[j], AlarmProperty.Enabled));
                                sbMethodHasChangedImplemenation.AppendLine(string.Format(
									"{0}.{1} : ", stEnum, 
                                    this._alarmEnumGenerator.GetEnumMemberName(alarms[j].ID)));
								string stErrorMarker = GetErrorPositionPragma(alarms[j]);

								try
								{
									// Incremented before anything in the try can throw, which
									// keeps the numbering aligned with the declaration and body
									// loops.
									i++;

									// TypeCheck
									string stCheckPragma = string.Empty;
									if (CompilerVersions.GE_V35_11 && _alarmGroupObject.IsAlarmStorageConfigured()) 
									{
										StringBuilder paSB = new StringBuilder();
										paSB.AppendLine(string.Format(_stTypeCheckPragma, type.Details));
										paSB.AppendLine(Utils.GetCompileWarningPragma(string.Format(Strings.InvalidChangeVarType_Error, type.Details)));
										paSB.AppendLine("{END_IF}");
										stCheckPragma = paSB.ToString();
									}

									string stCheckExpr;
									// From V35_13 the value is read once into curVal; earlier
									// versions repeat the full expression in both the comparison
									// and the assignment.
									if (CompilerVersions.GE_V35_13)
									{

										sbMethodHasChangedImplemenation.AppendFormat("curVal{0} := {1}{2};", i, stErrorMarker, type.Details);
										stCheckExpr = string.Format("curVal{0}", i);
									}
									else
									{
										stCheckExpr = string.Format("{0}{1}", stErrorMarker, type.Details);
									}
                                    // For index 1 this emits IF bInitialized1 THEN HasChanged :=
                                    // prevVal1 <> curVal1; ELSE bInitialized1 := TRUE; END_IF,
                                    // then prevVal1 := curVal1. The first call therefore only
                                    // records the value, and later calls compare against it.
                                    sbMethodHasChangedImplemenation.AppendFormat("IF bInitialized{0} THEN\r\n" +
		                                                                "\t\t{1}\r\n" +
		                                                                "\t\tHasChanged := prevVal{0} <> {2};\r\n" +
		                                                                "\tELSE\r\n" +
		                                                                "\t\tbInitialized{0} := TRUE;\r\n" +
		                                                                "\tEND_IF\r\n" +
			                                                            "\t{1}\r\n" +
		                                                                "\tprevVal{0} := {2};\r\n" +
                                                                        "    {3}\r\n", 
		                                                                i,
		                                                                this._alarmGroupObject.MessageGuidPragma,
		                                                                stCheckExpr,
                                                                        stCheckPragma);
								}
								catch (IncompleteConfigurationException incompleteConfigurationException)
								{
									sbMethodHasChangedImplemenation.Append(this._alarmGroupObject.MessageGuidPragma);

									if (incompleteConfigurationException.EditorPosition != EditorPosition.None)
									{
										long longPosition = (long)incompleteConfigurationException.EditorPosition;
										sbMethodHasChangedImplemenation.Append(Utils.GetErrorPositionPragma((EditorPosition)longPosition));
									}
									sbMethodHasChangedImplemenation.Append(Utils.GetPrecompileErrorPragma(Strings.IncompleteAlarmConfiguration_Error));
								}
							}
						}
						sbMethodHasChangedImplemenation.AppendLine("END_CASE;");
					}
					this._stMethodHasChangedImplementation = sbMethodHasChangedImplemenation.ToString();
				}
				
				return this._stMethodHasChangedImplementation;
			}
		}

		private string GetErrorPositionPragma(IAlarm alarm)
		{
			// Points errors at the alarm's Details cell. The position is computed from the hash of
			// the alarm ID and the Details column index, and EditorPosition.Line5 is OR-ed in.
			IEditorPositionCalculator calculator = new EditorPositionCalculator();
			int col = APEnvironment.AlarmTableColumns.GetColumnIndex(AlarmProperty.Details);
			EditorPosition pos = calculator.CalculateEditorPosition(EmbeddedSubelement.AlarmTableColumn, alarm.ID.GetHashCode(), (byte) col);
			return Utils.GetErrorPositionPragma(EditorPosition.Line5 | pos);
		}

		internal string GenerateCode(List<List<string>> codeTables)
		{
			// Returns nothing when Alarms is null, because the cached method text is then empty.
			if (string.IsNullOrEmpty(this.MethodHasChangedImplementation))
			{
				return string.Empty;
			}

			StringWriter sw = null;
			XmlTextWriter xw = null;
			try
			{
				sw = new StringWriter();
				xw = new XmlTextWriter(sw);
				xw.WriteStartElement("pou");
				{
					// The method's pou-id below repeats this id, which links the method to this
					// block.
					xw.WriteAttributeString("id", this._alarmGroupObject.LanguageModelData.ChangeEvaluatorGuid.ToString());
					xw.WriteAttributeString("name", this.ChangeEvaluatorFbName);
					xw.WriteStartElement("interface");
					{
						// WriteString escapes its text as XML, while the WriteRaw calls insert the
						// declaration and body verbatim.
						xw.WriteString(this.CompatibilityDataserverHiddenItemAttribute);
					    xw.WriteString(Utils.AttributeNoPrecompileChecks);
						xw.WriteRaw(this.ChangeEvaluatorFbDeclaration);
					}
					xw.WriteEndElement();
					xw.WriteStartElement("body");
					{
						xw.WriteRaw(this.ChangeEvaluatorFbImplementation);
					}
					xw.WriteEndElement();
				}
				xw.WriteEndElement();

				xw.WriteStartElement("method");
				{
					xw.WriteAttributeString("id", this._alarmGroupObject.LanguageModelData.MethodHasChangedGuid.ToString());
					xw.WriteAttributeString("pou-id", this._alarmGroupObject.LanguageModelData.ChangeEvaluatorGuid.ToString());
					xw.WriteAttributeString("name", ChangeEvaluatorGenerator.METHOD_HAS_CHANGED);
					xw.WriteStartElement("interface");
					{
						xw.WriteRaw(this.MethodHasChangedDeclaration);
					}
					xw.WriteEndElement();
					// Writing the method body is left to Utils.AddMethodImplementation, which also
					// receives codeTables.
					Utils.AddMethodImplementation(this.MethodHasChangedImplementation, xw, codeTables);
				}
				xw.WriteEndElement();
			}
			finally
			{
				// Closing the XmlTextWriter first flushes its pending output into the
				// StringWriter.
				if (xw != null)
				{
					xw.Close();
				}

				if (sw != null)
				{
					sw.Close();
				}
			}
			// StringWriter.ToString still returns the accumulated text after Close.
			return sw.ToString();
		}

	}
}
