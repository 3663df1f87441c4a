using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Xml;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
	internal sealed class DatabaseFileAlarmStorageSTCodeGenerator
	{
		/// <summary>
		/// constructor with object for which this code pou will be generated
		/// </summary>
		/// <param name="databaseFileAlarmStorageObject">object for which this code pou will be generated</param>
		internal DatabaseFileAlarmStorageSTCodeGenerator(DatabaseFileAlarmStorageObject databaseFileAlarmStorageObject)
		{
			_databaseFileAlarmStorageObject = databaseFileAlarmStorageObject;
			int iProjectHandle = _databaseFileAlarmStorageObject.MetaObject.ProjectHandle;
			// The storage object must sit below an application object, because the owner's
			// ObjectGuid is read without a null check.
			IMetaObjectStub applicationObj = APEnvironment.ObjectMgrUtilities.FindOwningObject(iProjectHandle, _databaseFileAlarmStorageObject.MetaObject.ObjectGuid, typeof(IApplicationObject));
			_gdApplicationObject = applicationObj.ObjectGuid;
		}

		/// <summary>
		/// Returns the name of the DatabaseFileAlarmStorage function block 
		/// </summary>
		/// <param name="stAlarmStorageName">alarm storage name</param>
		/// <returns>the FB name</returns>
		internal static string GetDatabaseFileAlarmStorageFbName(string stAlarmStorageName)
		{
			// For a storage named "Main" this gives "__Alm_Main_AlarmStorage"; the static form
			// lets other code compute the same name without an instance.
			return string.Format("{0}{1}_AlarmStorage", "__Alm_", stAlarmStorageName);
		}

		#region FB
		private string DatabaseFileAlarmStorageFbName
		{
			get
			{
				return GetDatabaseFileAlarmStorageFbName(_databaseFileAlarmStorageObject.MetaObject.Name);
			}
		}

		private string DatabaseFileAlarmStorageFbDeclaration
		{
			get
			{
				string FbDecl = string.Format("{{implicit on}}\r\n"
					+ "{0}FUNCTION_BLOCK {1} EXTENDS {2}DatabaseFileAlarmStorage\r\n"
					+ "VAR\r\n"
					+ "\tg_bDummy : BOOL := {2}GloballyForAlarmStorage.g_bDummy;\r\n"
					+ "END_VAR\r\n"
					+ "{{implicit off}}",
					_databaseFileAlarmStorageObject.MessageGuidPragma, DatabaseFileAlarmStorageFbName, "AlarmManager.");
				return FbDecl;
			}
		}

		private string DatabaseFileAlarmStorageFbImplementation
		{
			get
			{
				return string.Format("{0};\n", _databaseFileAlarmStorageObject.MessageGuidPragma);
			}
		}
		#endregion

		#region GetSubDirectory
		private const string METHOD_GET_SUBDIRECTORY = "GetSubDirectory";

		private string MethodGetSubdirectoryDeclaration
		{
			get
			{
				return string.Format("{0}METHOD {1} : STRING\n", _databaseFileAlarmStorageObject.MessageGuidPragma, METHOD_GET_SUBDIRECTORY);
			}
		}

		private string MethodGetSubdirectoryImplementation
		{
			get
			{
				string implementation = string.Empty;
				// With no subdirectory configured, the method body is empty and no value is
				// assigned to the result.
				if (!string.IsNullOrEmpty(_databaseFileAlarmStorageObject.SubDirectory))
				{
					implementation = string.Format("{0} := '{1}';", METHOD_GET_SUBDIRECTORY, _databaseFileAlarmStorageObject.SubDirectory);
				}
				return implementation;
			}
		}

		#endregion

		#region GetFileLimit
		private const string METHOD_GET_FILELIMIT = "GetFileLimit";

		private string MethodGetFileLimitDeclaration
		{
			get
			{
				return string.Format("{0}METHOD {1} : {2}FileLimit\n", _databaseFileAlarmStorageObject.MessageGuidPragma, METHOD_GET_FILELIMIT, "AlarmManager.");
			}
		}

		private string MethodGetFileLimitImplementation
		{
			get
			{
				// A size-based limit is reported as RecordCount, because GetMaxRecordCount turns
				// the size into a record count; any other type is emitted by its enum name.
				FileLimit flimit = _databaseFileAlarmStorageObject.FileLimit.Type;
				if (FileLimit.FileSize == flimit)
					flimit = FileLimit.RecordCount;
				return string.Format("{0} := {1};", METHOD_GET_FILELIMIT, flimit.ToString());
			}
		}

		#endregion

		#region GetMaxRecordCount
		private const string METHOD_GET_MAX_RECORD_COUNT = "GetMaxRecordCount";
		private const UInt64 SQLITE_PAGE_SIZE = 32768U;
		private const UInt64 SQLITE_MIN_FILE_SIZE = 196608U;
		private const UInt64 SQLITE_COUNT_RECORDS_PER_PAGE = 364;

		private string MethodGetMaxRecordCountDeclaration
		{
			get
			{
				return string.Format("{0}METHOD {1} : UDINT\n", _databaseFileAlarmStorageObject.MessageGuidPragma, METHOD_GET_MAX_RECORD_COUNT);
			}
		}

		void GenerateAlarmStorageSizeOverloadChecks(StringBuilder sb)
		{
			Debug.Assert(null != sb, "sb != null");
			ITargetSettings targetSettings = AlarmCommon.GetTargetSettings(_databaseFileAlarmStorageObject);

			switch (_databaseFileAlarmStorageObject.FileLimit.Type)
			{
				case FileLimit.RecordCount:
					// A target value of zero or less means the target sets no maximum, so the
					// check is skipped.
					int storageMaxCount = LocalTargetSettings.StorageMaxNumOfAlarmsHelp(targetSettings);
					if (storageMaxCount > 0)
					{
						if ((_databaseFileAlarmStorageObject.FileLimit as ICountRecordsLimit).CountRecords > (UInt64)storageMaxCount)
						{
							sb.AppendLine(Utils.GetErrorPositionPragma(Utils.ErrorIdAlarmStorageMaxRowCountExceeded));
							sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.MaxRowCountExceeded_Error, storageMaxCount)));
						}
					}
					break;

				case _3S.ElreVia.RuntimeStorage.FileLimit.FileSize:
					int storageMaxStorageSize = LocalTargetSettings.StorageMaxStorageSizeHelp(targetSettings);
					if (storageMaxStorageSize > 0)
					{
						IStorageSizeLimit filelimit = _databaseFileAlarmStorageObject.FileLimit as IStorageSizeLimit;
						// The byte limit is Size multiplied by the numeric value of Unit, compared
						// against the target's maximum storage size.
						if (filelimit.Size * (UInt64)filelimit.Unit > (UInt64)storageMaxStorageSize)
						{
							sb.AppendLine(Utils.GetErrorPositionPragma(Utils.ErrorIdAlarmStorageMaxStorageSizeExceeded));
							sb.AppendLine(Utils.GetCompileErrorPragma(string.Format(Strings.MaxStorageSizeExceeded_Error, storageMaxStorageSize)));
						}
					}
					break;

				// Any other limit type is rejected only when the target enforces a maximum count
				// or a maximum size.
				default:
					int storageMaxCount2 = LocalTargetSettings.StorageMaxNumOfAlarmsHelp(targetSettings);
					int storageMaxStorageSize2 = LocalTargetSettings.StorageMaxStorageSizeHelp(targetSettings);
					if ((storageMaxCount2 > 0) || (storageMaxStorageSize2 > 0))
					{
						sb.AppendLine(Utils.GetCompileErrorPragma(Strings.NoLimitNotSupported));
					}
					break;
			}
		}

		private string MethodGetMaxRecordCountImplementation
		{
			get
			{
				StringBuilder sbImp = new StringBuilder();
				sbImp.Append(_databaseFileAlarmStorageObject.MessageGuidPragma);

				UInt64 maxCount = 0;

				GenerateAlarmStorageSizeOverloadChecks(sbImp);

				switch (_databaseFileAlarmStorageObject.FileLimit.Type)
				{
					case FileLimit.RecordCount:
						maxCount = (_databaseFileAlarmStorageObject.FileLimit as ICountRecordsLimit).CountRecords;
						if (1 > maxCount)
						{
							sbImp.AppendLine(Utils.GetErrorPositionPragma(Utils.ErrorIdAlarmStorageMaxRowCountExceeded));
							sbImp.AppendLine(Utils.GetCompileErrorPragma(Strings.MaxRowCountTooSmall_Error));
						}
						break;
					
					case FileLimit.FileSize:
						IStorageSizeLimit filelimit = _databaseFileAlarmStorageObject.FileLimit as IStorageSizeLimit;
						UInt64 targetLimit = filelimit.Size * (UInt64)filelimit.Unit;

						bool limitTooSmall = true;
						if (SQLITE_MIN_FILE_SIZE < targetLimit)
						{
							limitTooSmall = false;
							// Only whole pages after the minimum file size count. For a
							// 1,048,576-byte limit: (1048576 − 196608) / 32768 = 26 pages, and 26
							// × 364 = 9464 records.
							UInt64 pageCount = (targetLimit - SQLITE_MIN_FILE_SIZE) / SQLITE_PAGE_SIZE * SQLITE_PAGE_SIZE / SQLITE_PAGE_SIZE; // integer division,to avoid fractions
							if (0 < pageCount)
							{
								maxCount = pageCount * SQLITE_COUNT_RECORDS_PER_PAGE;
							}
							else
							{
								// A limit above the minimum but below one extra page (196609 to
								// 229375 bytes) leaves pageCount at 0 and is still rejected.
								limitTooSmall = true;
							}
						}
						if (limitTooSmall)
						{
							sbImp.AppendLine(Utils.GetErrorPositionPragma(Utils.ErrorIdAlarmStorageMaxStorageSizeExceeded));
							// (196608 + 32768) / 1024 = 224, the smallest size in KB that passes:
							// the minimum file size plus one page.
							UInt64 minFileSizeKB = (SQLITE_MIN_FILE_SIZE + SQLITE_PAGE_SIZE) / 1024;
							string msg = string.Format(Strings.MinFileSizeTooSmall_Error, minFileSizeKB);
							sbImp.AppendLine(Utils.GetCompileErrorPragma(msg));
							return sbImp.ToString();
						}
						break;
				}

				sbImp.AppendLine(string.Format("{0} := {1};", METHOD_GET_MAX_RECORD_COUNT, maxCount));
				return sbImp.ToString();
			}
		}
		#endregion

		/// <summary>
		/// Gets the complete language model
		/// </summary>
		/// <param name="codeTables">List of code tables to be filled with StructuredText code</param>
		/// <returns>language model as xml</returns>
		internal string GetLanguageModel(List<List<string>> codeTables)
		{
			// The writers are closed in finally, and the text is read afterwards from the
			// StringWriter, which still returns what was written after it is closed.
			StringWriter stringWriter = null;
			XmlTextWriter xmlWriter = null;
			try
			{
				stringWriter = new StringWriter();
				xmlWriter = new XmlTextWriter(stringWriter);

				xmlWriter.WriteStartElement("language-model");
				xmlWriter.WriteAttributeString("application-id", _gdApplicationObject.ToString());
				xmlWriter.WriteAttributeString("object-id", _databaseFileAlarmStorageObject.MetaObject.ObjectGuid.ToString());

				// WriteRaw inserts the pou and method fragments unescaped, so they must already be
				// well-formed XML.
				xmlWriter.WriteRaw(GenerateLanguageModel(codeTables));

				xmlWriter.WriteEndElement(); // language-model
			}
			finally
			{
				if (null != xmlWriter)
				{
					xmlWriter.Close();
				}

				if (null != stringWriter)
				{
					stringWriter.Close();
				}
			}
			return stringWriter.ToString();
		}

		internal string GenerateLanguageModel(List<List<string>> codeTables)
		{
			LocalUniqueIdGenerator pouIDGen = new LocalUniqueIdGenerator();

			StringWriter stringWriter = null;
			XmlTextWriter xmlWriter = null;
			try
			{
				stringWriter = new StringWriter();
				xmlWriter = new XmlTextWriter(stringWriter);

				// The pou element is written as a sibling of the method elements that follow, not
				// as their parent; the methods are linked to it through their pou-id attribute.
				xmlWriter.WriteStartElement("pou");
				xmlWriter.WriteAttributeString("inhibit-online-change", XmlConvert.ToString(true));
				xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlWriter.WriteAttributeString("name", DatabaseFileAlarmStorageFbName);
				xmlWriter.WriteStartElement("interface");
				xmlWriter.WriteRaw(DatabaseFileAlarmStorageFbDeclaration);
				xmlWriter.WriteEndElement(); // interface
				xmlWriter.WriteStartElement("body");
				xmlWriter.WriteRaw(DatabaseFileAlarmStorageFbImplementation);
				xmlWriter.WriteEndElement(); // body
				xmlWriter.WriteEndElement(); // pou

				xmlWriter.WriteStartElement("method");
				xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetSubDirectoryGuid.ToString());
				xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
				xmlWriter.WriteAttributeString("name", METHOD_GET_SUBDIRECTORY);
				xmlWriter.WriteStartElement("interface");

				xmlWriter.WriteRaw(MethodGetSubdirectoryDeclaration);
				xmlWriter.WriteEndElement(); // interface

				// Utils.AddMethodImplementation writes the body and also receives codeTables, so
				// the generated ST can be collected into the caller's tables.
				Utils.AddMethodImplementation(MethodGetSubdirectoryImplementation, xmlWriter, codeTables);

				xmlWriter.WriteEndElement(); // method
				// Without a FileLimit object, only GetSubDirectory is generated. The other two
				// bodies read FileLimit.Type directly, so they are written only inside this
				// branch.
				if (null != _databaseFileAlarmStorageObject.FileLimit)
				{
					xmlWriter.WriteStartElement("method");
					xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetFileLimitGuid.ToString());
					xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlWriter.WriteAttributeString("name", METHOD_GET_FILELIMIT);
					xmlWriter.WriteStartElement("interface");

					xmlWriter.WriteRaw(MethodGetFileLimitDeclaration);
					xmlWriter.WriteEndElement(); // interface

					Utils.AddMethodImplementation(MethodGetFileLimitImplementation, xmlWriter, codeTables);

					xmlWriter.WriteEndElement(); // method

					xmlWriter.WriteStartElement("method");
					xmlWriter.WriteAttributeString("id", _databaseFileAlarmStorageObject.LanguageModelData.MethodGetMaxRecordCountGuid.ToString());
					xmlWriter.WriteAttributeString("pou-id", _databaseFileAlarmStorageObject.LanguageModelData.FbInstanceGuid.ToString());
					xmlWriter.WriteAttributeString("name", METHOD_GET_MAX_RECORD_COUNT);
					xmlWriter.WriteStartElement("interface");

					xmlWriter.WriteRaw(MethodGetMaxRecordCountDeclaration);
					xmlWriter.WriteEndElement(); // interface

					Utils.AddMethodImplementation(MethodGetMaxRecordCountImplementation, xmlWriter, codeTables);

					xmlWriter.WriteEndElement(); // method
				}
			}
			finally
			{
				if (null != xmlWriter)
				{
					xmlWriter.Close();
				}

				if (null != stringWriter)
				{
					stringWriter.Close();
				}
			}
			return stringWriter.ToString();
		}

		/// <summary>
		/// This is set once in the constructor; every property reads the storage's current settings
		/// on each access, so the generated code reflects the object's state at generation time.
		/// </summary>
		private DatabaseFileAlarmStorageObject _databaseFileAlarmStorageObject;

		/// <summary>
		/// Object identifier of the application object, which owns _databaseFileAlarmStorageObject
		/// </summary>
		private Guid _gdApplicationObject;
	}
}
