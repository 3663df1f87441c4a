#region using
using System;
using System.IO;
using System.Text;
using System.Xml;
using _3S.ElreVia.LanguageModel;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject.Properties;
using _3S.ElreVia.Compression.Checksums;
using System.Linq;
#endregion

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	internal class VisuUserMgmtHelper
	{
		/// <summary>
		/// Groups are written to indexes 0, 1, 2… in enumeration order, so their number should
		/// agree with iCountGroups, which sets both array bounds and the count passed to Initialize
		/// and VisuCreateUserMgmtObjects.
		/// </summary>
		public static string GenerateLanguageModelSnippet(
			VisualManagerObject parent,
			GenericFbDescription fbDesc, 
			string stPouName,
			int iCountGroups,
			IVisuGroupList Groups,
			bool bLocalUserMgmt,
			string stRemotePath,
			bool bIsVisualizationUsedInInternalMode,
			VisualManagerViewSettings viewSettings,
			bool bAddCodeForLoginRestriction,
			int iMaxAttempts,
			int iLockout,
			string NameDummyVar)
		{
			fbDesc.FbName = stPouName;
			// RTS-based user management object
			bool m_bRtsBased = false;
			IVisuUserManagement4 visuUserManagement4 = null;
			// RTS mode requires the parent manager to implement IVisualManagerObject5 and its user
			// management to implement IVisuUserManagement4 with RtsBased set. Whenever m_bRtsBased
			// is true, visuUserManagement4 is therefore non-null, which the two check helpers rely
			// on.
			IVisualManagerObject5 visuMgr = viewSettings.ParentVisualManagerObject as IVisualManagerObject5;
			if (visuMgr != null && visuMgr.VisuUserMgmt is IVisuUserManagement4)
			{
				visuUserManagement4 = (visuMgr.VisuUserMgmt as IVisuUserManagement4);
				m_bRtsBased = visuUserManagement4.RtsBased;
			}

			FbHelper fb = new FbHelper(stPouName, true);
			fb.Declaration.AddVariable(Operator.None, string.Format("ARRAY[0..{0}] OF VisuUserManagement.VUM_UserGroup", iCountGroups-1), "UserGroups");
			fb.Declaration.AddVariable(Operator.None, string.Format("ARRAY[0..{0}] OF DWORD", iCountGroups - 1), "UserGroupsTextIds");
			if (m_bRtsBased)
			{
				// appName exists only in RTS mode, where its address is passed to
				// VisuCreateUserMgmtObjects.
				fb.Declaration.AddVariable(Operator.None, string.Format("WSTRING := \"{0}\"", parent.ApplicationName), "appName");
			}

			if (NameDummyVar != string.Empty)
				fb.Declaration.AddVariable(Operator.Assignment, "BOOL", NameDummyVar);

			// Only the variables declared up to this point get the no-copy attribute; the
			// CRC-named variable declared further down does not.
			foreach (VarInfo vi in fb.Declaration.GetLocalVars())
			{
				vi.AddAttribute(CompileAttributes.ATTRIBUTE_NO_COPY);
			}

			MethodHelper FB_Init = new MethodHelper("FB_Init", "BOOL");
			FB_Init.Declaration.AddVariable(Operator.Input, "BOOL", "bInitRetains");
			FB_Init.Declaration.AddVariable(Operator.Input, "BOOL", "bInCopyCode");

			StatementList stmts = new StatementList();

			string stValues = string.Empty;
			StringBuilder strBuilder = new StringBuilder();
			int j=0;
			foreach (IVisuGroup visuGroup in Groups)
			{
				// Each group's fields are concatenated without separators in a fixed order, with
				// the mapped name added only in RTS mode. The checksum of this text later forms
				// the dummy variable's name.
				if(CompilerVersions.GE_V35_12)
				{
					strBuilder.Append(visuGroup.Id);
					strBuilder.Append(visuGroup.Name);
					strBuilder.Append(visuGroup.AutoLogOff);
					strBuilder.Append(visuGroup.LogOffTimeValue);
					strBuilder.Append(visuGroup.LogOffTimeUnit);
					strBuilder.Append(visuGroup.RightToChangeUser);
					if(m_bRtsBased)
					{
						if(visuGroup is IVisuGroup2)
						{
							strBuilder.Append((visuGroup as IVisuGroup2).MappedGroupName);
						}
					}
				}

				// Each time unit produces the same block and differs only in the T# suffix. For
				// example, group 0 with value 10 in minutes gives tAutoLogout := T#10M. Seconds
				// use S and hours use H.
				switch (visuGroup.LogOffTimeUnit)
				{
					case TimeUnit.Minutes:
                        // The name is wrapped in double quotes as a WSTRING literal. Placeholder
                        // {5} becomes a line that ORs USERGROUPFLAG_RIGHT_TO_CHANGE_USER into
                        // dwFlags only when RightToChangeUser is set, and an empty line otherwise.
                        stValues=string.Format(@"UserGroups[{0}].dwID := {1};
UserGroups[{0}].wstGroupName := {2};
UserGroups[{0}].xAutoLogout := {3};
UserGroups[{0}].tAutoLogout := T#{4}M;
UserGroups[{0}].dwFlags := 0;
{5}
UserGroupsTextIds[{0}] := {6};", j, visuGroup.Id, "\""+visuGroup.Name+"\"", visuGroup.AutoLogOff, visuGroup.LogOffTimeValue, visuGroup.RightToChangeUser ? string.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", j) : "", visuGroup.GroupNameIndex);
						break;
					case TimeUnit.Seconds:
						stValues = string.Format(@"UserGroups[{0}].dwID := {1};
UserGroups[{0}].wstGroupName := {2};
UserGroups[{0}].xAutoLogout := {3};
UserGroups[{0}].tAutoLogout := T#{4}S;
UserGroups[{0}].dwFlags := 0;
{5}
UserGroupsTextIds[{0}] := {6};", j, visuGroup.Id, "\"" + visuGroup.Name + "\"", visuGroup.AutoLogOff, visuGroup.LogOffTimeValue, visuGroup.RightToChangeUser ? string.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", j) : "", visuGroup.GroupNameIndex);
						break;
					// Days are written with the D suffix, so a value of 2 becomes T#2D, two
					// days.
					case TimeUnit.Days:
						stValues = string.Format(@"UserGroups[{0}].dwID := {1};
UserGroups[{0}].wstGroupName := {2};
UserGroups[{0}].xAutoLogout := {3};
UserGroups[{0}].tAutoLogout := T#{4}D;
UserGroups[{0}].dwFlags := 0;
{5}
UserGroupsTextIds[{0}] := {6};", j, visuGroup.Id, "\"" + visuGroup.Name + "\"", visuGroup.AutoLogOff, visuGroup.LogOffTimeValue, visuGroup.RightToChangeUser ? string.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", j) : "", visuGroup.GroupNameIndex);
						break;
					case TimeUnit.Hours:
						stValues = string.Format(@"UserGroups[{0}].dwID := {1};
UserGroups[{0}].wstGroupName := {2};
UserGroups[{0}].xAutoLogout := {3};
UserGroups[{0}].tAutoLogout := T#{4}H;
UserGroups[{0}].dwFlags := 0;
{5}
UserGroupsTextIds[{0}] := {6};", j, visuGroup.Id, "\"" + visuGroup.Name + "\"", visuGroup.AutoLogOff, visuGroup.LogOffTimeValue, visuGroup.RightToChangeUser ? string.Format("UserGroups[{0}].dwFlags := UserGroups[{0}].dwFlags OR VisuUserManagement.VUM_GVL_Constant.USERGROUPFLAG_RIGHT_TO_CHANGE_USER;", j) : "", visuGroup.GroupNameIndex);
						break;
					default:
						break;
				}
				stmts.AddStatement(stValues);
				j++;
			}

			if(CompilerVersions.GE_V35_12)
			{
				// The CRC32 is computed over the UTF-8 bytes of the concatenated group text,
				// producing a name such as s_dummyVar2_<value> that changes whenever any recorded
				// group field changes.
				Crc32 crc32 = new Crc32();
                var data = Encoding.UTF8.GetBytes(strBuilder.ToString());
				crc32.Update(data);
				string nameCrc32DummyVar = string.Format("s_dummyVar2_{0}", crc32.Value);
				fb.Declaration.AddVariable(Operator.Assignment, "BOOL", nameCrc32DummyVar);
			}

			// The cyclic-call interface is assigned only when the visualization is not used in
			// internal mode.
			if (!bIsVisualizationUsedInInternalMode)
			{
				stmts.AddStatement(@"VisuElems.g_itfUserMgmtCyclicCall := g_VisuUserMgmtCyclicCall;");
			}
			stmts.AddStatement(@"VisuUserManagement.VUM_GVL.g_VisuUserMgmt := g_VisuUserMgmt_Inst;");
			if (CompilerVersions.GE_V35_6)
			{
				stmts.AddStatement(@"{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmtIntern)}
");
				stmts.AddStatement(@"VisuUserManagement.VUM_GVL.g_VisuUserMgmtIntern := g_VisuUserMgmt_Inst;");
				stmts.AddStatement(@"{END_IF}");
			}
			if (CompilerVersions.GE_V35_7)
			{
				stmts.AddStatement(@"{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmt2)}
");
				stmts.AddStatement(@"VisuUserManagement.VUM_GVL.g_VisuUserMgmt2 := g_VisuUserMgmt_Inst;");
				stmts.AddStatement(@"{END_IF}");
			}
			if (CompilerVersions.GE_V35_7)
			{
				if(viewSettings != null)
				{
					// The dialog block is emitted when at least one dialog name is set and differs
					// from the library default. The password and configuration names additionally
					// need a non-empty show-function GUID, so the block can end up holding only
					// the IF and END_IF.
					if ((!string.IsNullOrEmpty(viewSettings.LoginDialog) && viewSettings.LoginDialog != "VisuUserManagement.VUM_Login") ||
						(!string.IsNullOrEmpty(viewSettings.ChangePasswordDialog) && viewSettings.ChangePasswordDialog != "VisuUserManagement.VUM_ChangePassword") ||
						(!string.IsNullOrEmpty(viewSettings.ChangeConfigDialog) && viewSettings.ChangeConfigDialog != "VisuUserManagement.VUM_UserManagement"))
					{
						stmts.AddStatement(@"{IF defined(variable:VisuUserManagement.VUM_GVL.g_VisuUserMgmtLoginDialogName)}
");
						if (!string.IsNullOrEmpty(viewSettings.LoginDialog) && viewSettings.LoginDialog != "VisuUserManagement.VUM_Login")
						{
							stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtLoginDialogName := '{0}';", viewSettings.LoginDialog));
						}
						if (!string.IsNullOrEmpty(viewSettings.ChangePasswordDialog) && viewSettings.ChangePasswordDialog != "VisuUserManagement.VUM_ChangePassword" &&
							viewSettings.GuidShowChangePasswordDialogFunction != Guid.Empty)
						{
							stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtChangePasswordDialogName := '{0}';", viewSettings.ChangePasswordDialog));
						}
						if (!string.IsNullOrEmpty(viewSettings.ChangeConfigDialog) && viewSettings.ChangeConfigDialog != "VisuUserManagement.VUM_UserManagement" &&
							viewSettings.GuidShowChangeConfigDialogFunction != Guid.Empty)
						{
							stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_VisuUserMgmtUserManagementDialogName := '{0}';", viewSettings.ChangeConfigDialog));
						}
						stmts.AddStatement(@"{END_IF}");
					}
				}
			}

			// The maximum attempts and lockout time are written unchanged, and only when the
			// library defines g_siLoginMaxAttempts.
			if (bAddCodeForLoginRestriction)
			{
				stmts.AddStatement(@"{IF defined(variable:VisuUserManagement.VUM_GVL.g_siLoginMaxAttempts)}
");
				stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_siLoginMaxAttempts := {0};", iMaxAttempts));
				stmts.AddStatement(string.Format("VisuUserManagement.VUM_GVL.g_iLoginLockoutTime := {0};", iLockout));
				stmts.AddStatement(@"{END_IF}");
			}

			// Local management passes the group arrays and the count. Remote management on older
			// compilers passes stRemotePath first as a quoted literal.
			if (bLocalUserMgmt)
			{
				stValues = string.Format("g_VisuUserMgmt_Inst.Initialize(ADR(UserGroups), ADR(UserGroupsTextIds), {0});", iCountGroups);
			}
			else if(CompilerVersions.GE_V35_12)
			{            
				stValues = string.Format("{{error '{0}' show_compile}}", Strings.Error_UsingRemoteUserMgmt);
			}
			else
			{
				stValues = string.Format("g_VisuUserMgmt_Inst.Initialize('{0}', ADR(UserGroups), ADR(UserGroupsTextIds), {1});", stRemotePath, iCountGroups);
			}
			stmts.AddStatement(stValues);

			if (m_bRtsBased)
			{               
				VisualSourcePosition position = new VisualSourcePosition();
				position.IsVisuManagerGeneralPosition = true;
				position.VisuManagerGeneralPosition = (uint)VisualSourcePosition.VisuManagerGeneralPositionType.InitMethodCall;
                var visuTargetSettings = new VisualizationTargetsettings(Utilities.GetParentDeviceIdentification(parent.MetaObject.ProjectHandle, parent.MetaObject.ObjectGuid));
				// If the device runtime is older than the parent's RTS_BASED_VERSION, a compile
				// error is emitted at the init-call position instead of the object creation.
				if (visuTargetSettings.RuntimeVersion < parent.RTS_BASED_VERSION)
				{
					string ifcheck = string.Format(@"
{0}
{{p {1}}}{{error '{2}' show_compile}}
",							 
					parent.MessageGuidPragma, position.Position, Strings.VisuUserMgmt_Error_Runtime);
					stmts.AddStatement(ifcheck);
				}
				else
				{
					// The check messages are placed inside the IF defined block, ahead of the
					// creation call, so they appear only when the library provides
					// VisuCreateUserMgmtObjects.
					stmts.AddStatement(@"{IF defined(pou:VisuUserManagement.VisuCreateUserMgmtObjects)}");
					CheckGroupsError(parent, visuUserManagement4, stmts, position);
					CheckUniqueMappingGroups(parent, visuUserManagement4, stmts, position);

                    stmts.AddStatement(string.Format("VisuUserManagement.VisuCreateUserMgmtObjects(ADR(UserGroups), {0}, ADR(appName));", iCountGroups));
					stmts.AddStatement(@"{END_IF}");
				}
			}

			FB_Init.Statements = stmts;

			fb.AddMethod(FB_Init);

			GenericFbGenerator.AdaptFbToDescription(fb, fbDesc);

			StringWriter writer = new StringWriter();
			XmlWriter xmlWriter = null;
			try
			{
				xmlWriter = new XmlTextWriter(writer);
				LanguageModelGenerator generator = new LanguageModelGenerator(xmlWriter);
				fb.Generate(generator);
			}
			finally
			{
				if (xmlWriter != null)
				{
					xmlWriter.Close();
				}
			}
			return writer.ToString();
		}

		/// <summary>
		/// Only groups implementing IVisuGroup2 are checked. A warning is added when the mapped
		/// name is empty and the group is not named "None", and an error when the name exceeds 59
		/// UTF-8 bytes; for example, 30 two-byte characters make 60 bytes and trigger the error.
		/// </summary>
		private static void CheckGroupsError(VisualManagerObject parent, IVisuUserManagement4 visuUserManagement4, StatementList stmts, VisualSourcePosition pos)
		{
			foreach (var group in visuUserManagement4.GetGroups())
			{
				IVisuGroup2 visuGroup = group as IVisuGroup2;
				if(visuGroup != null)
				{
					string ifcheck;
					if (string.IsNullOrEmpty(visuGroup.MappedGroupName) && visuGroup.Name != "None")
					{
						ifcheck = string.Format(@"
{0}
{{p {1}}}{{warning '{2}' show_compile}}
",
						parent.MessageGuidPragma, pos.Position, string.Format(Strings.VisuUserMgmt_Warning_MapEmpty, visuGroup.Name));
						stmts.AddStatement(ifcheck);
					}
					if (Encoding.UTF8.GetByteCount(visuGroup.Name) > 59)
					{
						ifcheck = string.Format(@"
{0}
{{p {1}}}{{error '{2}' show_compile}}
",							 
						parent.MessageGuidPragma, pos.Position, string.Format(Strings.VisuUserMgmt_Error_NameLen, visuGroup.Name));
						stmts.AddStatement(ifcheck);
					}
				}
			}
		}

		/// <summary>
		/// An empty result from Utilities.CheckUniqueMappingGroups means no duplicate mappings; any
		/// other text is reported in a single compile error.
		/// </summary>
		private static void CheckUniqueMappingGroups(VisualManagerObject parent, IVisuUserManagement4 visuUserManagement4, StatementList stmts, VisualSourcePosition pos)
		{
			string nonUnique = Utilities.CheckUniqueMappingGroups(visuUserManagement4.GetGroups());
			if(nonUnique != string.Empty)
			{
				string ifcheck = string.Format(@"
{0}
{{p {1}}}{{error '{2}' show_compile}}
",							 
				parent.MessageGuidPragma, pos.Position, string.Format(Strings.VisuUserMgmt_Error_MappingDuplicate, nonUnique));
				stmts.AddStatement(ifcheck);
			}
		}
	}
}
