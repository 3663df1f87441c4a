#define DEBUG

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
  using _3S.ElreVia.VisualObject;
  using _3S.ElreVia.VisualElem;
  using System.Collections.Generic;
  using _3S.ElreVia.Core.LanguageModel;
  using _3S.ElreVia.Core.Objects;
  using System;
  using System.Collections;
  using System.Diagnostics;
  using System.Text;
  using _3S.ElreVia.Core.Messages;
  using VisualElem;
  using System.Reflection;

  internal partial class CodeGenerationVisu
  {
    /// <summary>
    /// Generiert die Ueberpruefungscode fuer Visuelemente fuer die Selektion eines richtigen Bilds und die Benutzerverwaltungspruefungen abhaengig von den Gruppen und Rechte des aktuellen Benutzers.
    /// </summary>
    private void GenerateUserManagementAccess(out bool bGenerateCode, out bool bForHotkeys, bool bCreateForHotkeys, List<GroupIdAndName> HotkeyGroupIdAndName, bool bMoreThanOneGroupPerUserPossible)
    {
      // Becomes true only when at least one element carries an input or visible access right. It
      // is the main switch for generating or removing the access methods below.
      bGenerateCode = false;

      // Sonderbehandlung fuer den Visualisierungsmanager selbst: die Benutzerverwaltung wird hier nicht ausgewertet (FB-Name vom VisuManager), da der keine GVL's erzeugt hat und somit auch nicht an eine existierende "WhichUsergroup" vom Benutzer kommt.
      bool isVisuManager = false;
      IMetaObjectStub VisuManagerMetaObstub = APEnvironment.ObjectMgr.GetMetaObjectStub(_context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
      if (VisuManagerMetaObstub.ParentObjectGuid == Guid.Empty)
      {
        // Visualisierungsmanager hat Benutzerverwaltung-Code nicht, obwohl er FB-Name "VisuElemente" hat (wegen Konsistenz der fb-Namen)
        // => bUserMgmgtGeneratedCode wird hier in PRG geaendert (intern)
        isVisuManager = true;
      }

      // usergroupList collects input-right pairs of group id and element offset, usergroupList2
      // the visible-right pairs. Both lists are passed to the case generators for input and for
      // visibility.
      List<UserGroupandElement> usergroupList = new List<UserGroupandElement>();
      List<UserGroupandElement> usergroupList2 = new List<UserGroupandElement>();
      List<int> Input_Select_List = new List<int>(); // fuer die Gruppen aufsteigend sortiert
      List<int> Output_Select_List = new List<int>();  // fuer die Gruppen aufsteigend sortiert
      // GroupId_GroupName_List and UsergroupId_List are kept in step. An id is added to both at
      // once, so the order of GroupId_GroupName_List fixes the array indices in GetLocalUsergroup.
      List<GroupIdAndName> GroupId_GroupName_List = new List<GroupIdAndName>();
      List<int> UsergroupId_List = new List<int>();
      List<GroupIdAndOffset> GroupOffset_List3 = new List<GroupIdAndOffset>();
      Hashtable hashVisuElemToElements = new Hashtable();
      Hashtable hashVisuElemToGroupOffsetList = new Hashtable();
      int element_idx_local = 0;
      // Maps every flattened element, static ones included, to its position in
      // _context.AllElementsFlat. The first element gets 0, the next 1, and so on.
      foreach (FlatVisualElementEntry entry in _context.AllElementsFlat)
      {
        hashVisuElemToGroupOffsetList.Add(entry.Element, element_idx_local);
        element_idx_local++;
      }
      // Static elements are filtered out first. Only the remaining elements are handed to
      // FillGroupIDAndOffsetList together with the position map.
      IVisualElemList elements_without_static_elements_list = StaticElementOptimizer.GetElementListWithoutStaticElements(_context.VisualObject.VisualElemList, _context.VisualObject.MetaObject.ProjectHandle, _context.VisualObject.MetaObject.ObjectGuid);
      // After this call, hashVisuElemToElements is read below as element to int offset, and
      // GroupOffset_List3 decides whether the offset case statements are generated.
      FillGroupIDAndOffsetList(GroupOffset_List3, hashVisuElemToGroupOffsetList, hashVisuElemToElements, elements_without_static_elements_list);
      bool output_allowed = false;
      bool input_allowed = false;

      // Stays -1 unless a group named None is found. This value becomes the start value returned
      // by the generated GetLocalUsergroup.
      int usergroup_id_for_None = -1;
      bool isGroupNameReference = false;
      // Counter for ids handed out to legacy entries with GroupId -1 whose name matches no known
      // group. It starts at 0 and increases per new name.
      int internal_group_id = 0;

      // Set to true only in hotkey mode with a non-empty hotkey group list.
      bForHotkeys = false; // hier auf false weil basierend auf hotkeys-group-list eine neue group id list erzeugt werden muss (fuer die getlocalusergroup methode)
      if (bCreateForHotkeys) // der Aufruf erfolgt fuer die uebergebene GroupList und nicht fuer die aus diesem Bild erzeugte GroupList
      {
        GroupId_GroupName_List = HotkeyGroupIdAndName;
        foreach (GroupIdAndName buffer in HotkeyGroupIdAndName)
        {
          UsergroupId_List.Add(buffer.GroupId);
        }
        if (HotkeyGroupIdAndName.Count > 0)
        {
          bForHotkeys = true; // Auswertung von Rechten nur fuer Hotkeys
        }
      }

      // Gruppen-Name und Offset-Liste erstellen
      foreach (FlatVisualElementEntry entry in _context.AllElementsFlat)
      {
        // Only elements of type IVisualElem14 carry access rights.
        if (entry.Element is IVisualElem14)
        {
          IVisualElem14 CurrentUserMgmtElement = entry.Element as IVisualElem14;
          ArrayList PossibleUserGroups = new ArrayList();
          object visuelem_offset_buffer = hashVisuElemToElements[CurrentUserMgmtElement];
          // Elements with no entry in hashVisuElemToElements, for example static elements that
          // were filtered out, contribute no groups.
          if (visuelem_offset_buffer != null)
          {
            int visuelem_offset = (int)visuelem_offset_buffer;
            PossibleUserGroups = CurrentUserMgmtElement.UserMgmtAccesRights;
            if (PossibleUserGroups != null)
            {
              foreach (IVisuAccessRightInfo buffer in PossibleUserGroups)
              {
                isGroupNameReference = false;
                if (buffer.GroupId == -1) // die alten 0 id-Eintraege umsetzen
                {
                  if (GroupId_GroupName_List.Count > 0)
                  {
                    foreach (GroupIdAndName buffer2 in GroupId_GroupName_List) // Pruefung, ob die Gruppe von der 0-ID schon eine alte ID hat (aus der Allgemeinen Gruppenliste)
                    {
                      if (buffer2.GroupName == buffer.GroupName)
                      {
                        buffer.GroupId = buffer2.GroupId;
                        isGroupNameReference = true;
                        break;
                      }
                    }
                  }
                  if (!isGroupNameReference)
                  {
                    buffer.GroupId = internal_group_id;
                    internal_group_id++;
                  }
                  
                }
                {
                  // The block runs for every rights entry, whether or not its id was just
                  // resolved. It pairs the entry's group id with the element offset.
                  UserGroupandElement buffergroupandelement = new UserGroupandElement(buffer.GroupId, visuelem_offset);  // Element in eine der Listen aufnehmen
                  {
                    GroupIdAndName groupandname = new GroupIdAndName(buffer.GroupId, buffer.GroupName); // Element mit Namen in die Gruppenallgemeine Gruppenliste aufnehmen
                    // The None check ignores case, so NONE or none also sets the start value. If
                    // several ids carry that name, the last one seen wins.
                    if (buffer.GroupName.Equals("None", StringComparison.OrdinalIgnoreCase)) // Groupid fester Wert fuer None
                    {
                      usergroup_id_for_None = buffer.GroupId;
                    }

                    // Deduplicates by id, not by name. The first name seen for an id is the one
                    // stored in the name array.
                    if (!UsergroupId_List.Contains(buffer.GroupId)) // Gruppennamen nur 1x aufnehmen
                    {
                      GroupId_GroupName_List.Add(groupandname);
                      UsergroupId_List.Add(buffer.GroupId);
                    }

                    // An input right goes into usergroupList and Input_Select_List. A visible
                    // right goes into usergroupList2 and into both select lists, so its group also
                    // appears in the input case. Entries with any other access-right value only
                    // register the group name.
                    if (buffer.AccessRight == VisuAccessRightType.AccessInput) // Input Listen
                    {
                      usergroupList.Add(buffergroupandelement);

                      if (!Input_Select_List.Contains(buffer.GroupId))
                      {
                        Input_Select_List.Add(buffer.GroupId);
                      }

                      bGenerateCode = true;
                    }

                    else if (buffer.AccessRight == VisuAccessRightType.AccessVisible) // Visible Listen
                    {
                      usergroupList2.Add(buffergroupandelement);

                      if (!Input_Select_List.Contains(buffer.GroupId))
                      {
                        Input_Select_List.Add(buffer.GroupId);
                      }

                      if (!Output_Select_List.Contains(buffer.GroupId))
                      {
                        Output_Select_List.Add(buffer.GroupId);
                      }

                      bGenerateCode = true;
                    }
                  }
                }
              }
            }
          }
        }
      }


      // Hotkey mode keeps generating even without element rights, because GetLocalUsergroup is
      // still needed for the hotkey groups.
      if (bGenerateCode || bCreateForHotkeys)  // soll rechte beruecksichtigt werden, nur dann weitere allg. benutzerverwaltungscode generierung
      {
        if (bGenerateCode)
        {
          // input_allowed and output_allowed gate the case generation per method. An empty select
          // list means that method only gets its TRUE default.
          if (Input_Select_List.Count > 0)
          {
            input_allowed = true;
          }
          if (Output_Select_List.Count > 0)
          {
            output_allowed = true;
          }

          // sortieren aufsteigend nach Gruppennamen
          usergroupList2.Sort(new GroupComparer());
          // Both pair lists are sorted with GroupComparer before they are handed to the case
          // generators.
          usergroupList.Sort(new GroupComparer());

          // sortieren aufsteigen nach Gruppennummern
          Output_Select_List.Sort();
          // Select lists are sorted numerically. Example: ids collected as 5, 0, 2 become 0, 2, 5
          // in the generated case.
          Input_Select_List.Sort();

          // Erzeugung der Replacement-Codes - sind in den VisuElementen nicht mehr sichtbar (Problem: Insertion Dependnecy Check)
          Method InputAccessMethod = _visuFb.GetMethod("HasInputAccess");
          // Both access methods must already exist in the function block; here they are only
          // looked up, not created.
          Debug.Assert(InputAccessMethod != null, "InputAccessMethod != null");
          Method VisibilityAccessMethod = _visuFb.GetMethod("HasVisibilityAccess");
          Debug.Assert(VisibilityAccessMethod != null, "VisibilityAccessMethod != null");
          // Holds the local user group as a DWORD. On GE_V35_6 compilers it is declared with the
          // PublicAlternative vartype.
          VarInfo TempVar = VarInfo.Create("_dwLocalUserGroup", "DWORD");
          if (CompilerVersions.GE_V35_6)
          {
            TempVar.vartype = Operator.PublicAlternative;
          }
          _visuFb.DeclareVariable(TempVar);
          IExpression GlobalGroupVar = LMHelp.CreateVarExpr(TempVar.name);
          // The first input argument of each access method is the element offset selector, the
          // second the group id parameter passed into the generated cases.
          IExpression GlobalIDsParam = GetNthInputArgument(InputAccessMethod, 0);
          IExpression GroupIDParam = GetNthInputArgument(InputAccessMethod, 1);
          IExpression GlobalIDsParam2 = GetNthInputArgument(VisibilityAccessMethod, 0);
          IExpression GroupIDParam2 = GetNthInputArgument(VisibilityAccessMethod, 1);


          // AssureImplementation yields the body sequence. Every statement added later is appended
          // in call order, so the order of the AddStatement calls is the execution order of the
          // generated code.
          ISequenceStatement rep_bodyInput = InputAccessMethod.AssureImplementation(LMBuilder);
          ISequenceStatement rep_bodyOutput = VisibilityAccessMethod.AssureImplementation(LMBuilder);
          ISequenceStatement rep_body_intern_at_start_inputAccess = null;
          ISequenceStatement rep_body_intern_at_start_visibilityAccess = null;
          
          // With several groups per user, the group case moves into the Intern methods and the
          // public methods call them through GenerateMoreThanOneGroupPerUserCode. This mode needs
          // the count variable and byte array declared here.
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            // Einmalig pro Aufruf die erlaubten Benutzergruppen der eingeloggten User ermitteln
            
            // neue Variablen fuer die Benutzeraliasgruppennamen des Grundbenutzers
            TempVar = VarInfo.Create("_iCurrentAdditionalUserGroupCount", "INT", "0");
            TempVar.vartype = Operator.PublicAlternative; // INT-statt ANY NUM verwenden (liefert in 35.04 sonst keinen Wert zurueck)
            _visuFb.DeclareVariable(TempVar);
            // The array is sized by the number of known groups. Example: three groups give ARRAY
            // [0..2] OF BYTE.
            TempVar = VarInfo.Create("_arrCurrentAdditionalLocalUserGroupIds", string.Format("ARRAY [0..{0}] OF BYTE", GroupId_GroupName_List.Count - 1));
            TempVar.vartype = Operator.PublicAlternative;
            _visuFb.DeclareVariable(TempVar);

            GlobalGroupVar = LMHelp.CreateVarExpr("dwUserGroupID");
            Method InputAccessInternMethod = _visuFb.GetMethod("HasInputAccessIntern");
            Debug.Assert(InputAccessInternMethod != null, "InputAccessInternMethod != null");
            Method VisibilityAccessInternMethod = _visuFb.GetMethod("HasVisibilityAccessIntern");
            Debug.Assert(VisibilityAccessInternMethod != null, "VisibilityAccessInternMethod != null");
            rep_body_intern_at_start_inputAccess = InputAccessInternMethod.AssureImplementation(LMBuilder);
            rep_body_intern_at_start_visibilityAccess = VisibilityAccessInternMethod.AssureImplementation(LMBuilder);
          }
         
          // The offset case switches on the element offset argument, built from GroupOffset_List3.
          // It is added first, before the default assignment and the guarded group case.
          if (GroupOffset_List3.Count > 0)
          {
            if (input_allowed)
            {
              IExpression GroupInputAccess_VarExpr = GetNthInputArgument(InputAccessMethod, 0);
              List<ICase> GroupInputAccess_DefineList = new List<ICase>();
              GenerateCaseListForGroupOffset(GroupInputAccess_DefineList, GroupOffset_List3, GroupInputAccess_VarExpr, GroupIDParam);

              ICaseStatement InputAccess_Case = LMBuilder.CreateCaseStatement(null, GroupInputAccess_VarExpr, GroupInputAccess_DefineList, null);
              rep_bodyInput.AddStatement(InputAccess_Case);
            }


            if (output_allowed)
            {
              IExpression GroupVisibilityAccess_VarExpr = GetNthInputArgument(VisibilityAccessMethod, 0);
              List<ICase> GroupVisibilityAccess_DefineList = new List<ICase>();
              GenerateCaseListForGroupOffset(GroupVisibilityAccess_DefineList, GroupOffset_List3, GroupVisibilityAccess_VarExpr, GroupIDParam2);

              ICaseStatement VisibilityAccess_Case = LMBuilder.CreateCaseStatement(null, GroupVisibilityAccess_VarExpr, GroupVisibilityAccess_DefineList, null);
              rep_bodyOutput.AddStatement(VisibilityAccess_Case);
            }

          }

          // In IEC code a method's return value is written through its own name, so the default
          // TRUE is assigned to HasInputAccess or to HasInputAccessIntern.
          IExpression hasInputAccessExpr = LMHelp.CreateVarExpr("HasInputAccess");
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            hasInputAccessExpr = LMHelp.CreateVarExpr("HasInputAccessIntern");
          }

          const bool BOOL_TRUE = true;
          IStatement rep_bodyInputAccessClear = LMBuilder.CreateAssignmentStatement(null, hasInputAccessExpr, LMBuilder.CreateLiteralExpression(null, BOOL_TRUE));
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            // The loop variable is declared in the outer method because the code from
            // GenerateMoreThanOneGroupPerUserCode, which calls the Intern method, lives in the
            // outer body.
            _visuFb.GetMethod("HasInputAccess").DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));
            // The default TRUE is appended before the guarded group case. The case, which runs
            // later, can overwrite it for the listed groups.
            rep_body_intern_at_start_inputAccess.AddStatement(rep_bodyInputAccessClear);
            GenerateMoreThanOneGroupPerUserCode(rep_bodyInput, "HasInputAccess", "HasInputAccessIntern");
          }
          else
          {
            rep_bodyInput.AddStatement(rep_bodyInputAccessClear);
          }

          // Checks whether __VisuUserMgmt_Exist is defined in the visual manager GVL. The group
          // cases are compiled only when user management code exists, and access otherwise stays
          // at the TRUE default.
          IDefinedExpression _VisuUserMgmt_MangementExist = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr("__VisuUserMgmt_Exist"))));

          if (input_allowed)
          {
            List<ICase> InputAccess_DefineList_case3 = new List<ICase>();
            // Builds one case branch per id in Input_Select_List, using both pair lists. This is
            // why visible-right elements also show up in the input check.
            GenerateCaseListForHasInputAccess(Input_Select_List, InputAccess_DefineList_case3, GroupIDParam, hasInputAccessExpr, usergroupList2, usergroupList);
            ICaseStatement InputAccess_Case = LMBuilder.CreateCaseStatement(null, GlobalGroupVar, InputAccess_DefineList_case3, null);

            ISequenceStatement2 Input_sequence_case3 = LMHelp.CreateSequenceStatement(InputAccess_Case);
            if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
            {
              // Depending on the mode, the guarded case goes into the Intern body or directly into
              // HasInputAccess. Either way it follows the TRUE default.
              rep_body_intern_at_start_inputAccess.AddStatement(LMBuilder.CreatePragmaIfStatement(null, _VisuUserMgmt_MangementExist, Input_sequence_case3, null)); // pruefung, ob der Benutzerverwaltungscode existiert
            }
            else
            {
              rep_bodyInput.AddStatement(LMBuilder.CreatePragmaIfStatement(null, _VisuUserMgmt_MangementExist, Input_sequence_case3, null)); // pruefung, ob der Benutzerverwaltungscode existiert
            }
          }

          IExpression hasVisibilityAccessExpr = LMHelp.CreateVarExpr("HasVisibilityAccess");
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            hasVisibilityAccessExpr = LMHelp.CreateVarExpr("HasVisibilityAccessIntern");
          }

          // Mirrors the input path: default TRUE for the visibility method or its Intern variant.
          IStatement rep_bodyOutputAccessClear = LMBuilder.CreateAssignmentStatement(null, hasVisibilityAccessExpr, LMBuilder.CreateLiteralExpression(null, BOOL_TRUE));
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            _visuFb.GetMethod("HasVisibilityAccess").DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));
            rep_body_intern_at_start_visibilityAccess.AddStatement(rep_bodyOutputAccessClear);

            GenerateMoreThanOneGroupPerUserCode(rep_bodyOutput, "HasVisibilityAccess", "HasVisibilityAccessIntern");
          }
          else
          {
            rep_bodyOutput.AddStatement(rep_bodyOutputAccessClear);
          }

          if (output_allowed)
          {
            List<ICase> VisibilityAccess_DefineList_case3 = new List<ICase>();
            // One case branch per id in Output_Select_List. Only visible rights feed this list, so
            // input-only groups get no visibility branch.
            GenerateCaseListForHasVisibilityAccess(Output_Select_List, VisibilityAccess_DefineList_case3, GroupIDParam2, hasVisibilityAccessExpr, usergroupList2, usergroupList);
            ICaseStatement VisibilityAccess_Case = LMBuilder.CreateCaseStatement(null, GlobalGroupVar, VisibilityAccess_DefineList_case3, null);

            ISequenceStatement2 Visibility_sequence_case3 = LMHelp.CreateSequenceStatement(VisibilityAccess_Case);
            if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
            {
              // The defined-check node is already placed in the input method, so a duplicate is
              // passed here.
              rep_body_intern_at_start_visibilityAccess.AddStatement(LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(_VisuUserMgmt_MangementExist), Visibility_sequence_case3, null)); // pruefung, ob der Benutzerverwaltungscode existiert
            }
            else
            {
              rep_bodyOutput.AddStatement(LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(_VisuUserMgmt_MangementExist), Visibility_sequence_case3, null)); // pruefung, ob der Benutzerverwaltungscode existiert
            }
          }

          
        }
        else
        { // Methoden könnten noch generiert sein falls etwas verschoben wird
          // This path runs only in hotkey mode without element rights. The access methods are
          // removed because they may still be present from an earlier generation. The Intern
          // variants are removed only on GE_V35_6, the same version test used when they are
          // generated.
          _visuFb.RemoveMethod("HasInputAccess");
          _visuFb.RemoveMethod("HasVisibilityAccess");
          if (CompilerVersions.GE_V35_6)
          {
            _visuFb.RemoveMethod("HasInputAccessIntern");
            _visuFb.RemoveMethod("HasVisibilityAccessIntern");
          }
        }

        // Methode zur Ermittelung der erlaubte Gruppe des eingeloggten Benutzers (neue seit 14.07.2008 oder laenger, funktioniert auch ohne Gruppen in Visuelementen, USB-Hotkeys sind da immer Basis fuer das Gruppenstrukturerzeugung
        if (GroupId_GroupName_List.Count > 0)
        {

          // 1. Variablendeklaration
          if (!bGenerateCode)
          {
            _visuFb.DeclareVariable(VarInfo.Create("_dwLocalUserGroup", "DWORD"));
          }

          // Methode fuer die ermittelung der aktuellen Gruppe
          Method getusergroup = _visuFb.GetMethod("GetLocalUsergroup");
          Debug.Assert(getusergroup != null, "GetLocalUserGroup != null");
          ISequenceStatement rep_body_getusergroup = getusergroup.AssureImplementation(LMBuilder);
          // The first input argument of GetLocalUsergroup is the group id that is looked up by
          // name.
          IExpression GroupSearchVar = GetNthInputArgument(getusergroup, 0);
          // 1. Variablendeklaration - fuer den lokalen und den globalen Gruppennamen (nicht mehr verwendet ab 3.5.19.0)
          getusergroup.DeclareVariable(VarInfo.Create(LOOP_VAR, "INT"));
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
            getusergroup.DeclareVariable(VarInfo.Create(LOOP_VAR2, "INT"));

          // 2. Variablendeklaration - fuer die Namen (welche aus der Gruppenliste aufgebaut sind)
          string arrayGroupNameType = string.Format("ARRAY [0..{0}] OF WSTRING", GroupId_GroupName_List.Count - 1);
          string arrayGroupIdType;
          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            arrayGroupIdType = string.Format("ARRAY [0..{0}] OF BYTE", GroupId_GroupName_List.Count - 1);
          }
          else
          {
            arrayGroupIdType = string.Format("ARRAY [0..{0}] OF DWORD", GroupId_GroupName_List.Count - 1);
          }
          string arrayGroupNameInit = "[";
          string arrayGroupIdInit = "[";
          // Builds the initializer literals, with commas after every entry except the last.
          // Example: groups (0,Admin) and (2,None) give ["Admin","None"] and [0,2]. Count is at
          // least 1 inside this block, so the last-element access is valid.
          for (int groupIndex = 0; groupIndex < GroupId_GroupName_List.Count - 1; groupIndex++)
          {
            arrayGroupNameInit += string.Format("\"{0}\",", GroupId_GroupName_List[groupIndex].GroupName);
            arrayGroupIdInit += string.Format("{0},", GroupId_GroupName_List[groupIndex].GroupId);
          }
          GroupIdAndName lastGroup = GroupId_GroupName_List[GroupId_GroupName_List.Count - 1];
          arrayGroupNameInit += string.Format("\"{0}\"", lastGroup.GroupName);
          arrayGroupNameInit += "]";
          arrayGroupIdInit += string.Format("{0}", lastGroup.GroupId);
          arrayGroupIdInit += "]";
          VarInfo arrayGroupNameVar = VarInfo.Create("ArrayGroupName", arrayGroupNameType, arrayGroupNameInit);
          getusergroup.DeclareVariable(arrayGroupNameVar);
          VarInfo arrayGroupIdVar = VarInfo.Create("ArrayGroupId", arrayGroupIdType, arrayGroupIdInit);
          getusergroup.DeclareVariable(arrayGroupIdVar);
          IExpression LocalGroupVar = LMHelp.CreateVarExpr("GetLocalUsergroup");

          // Setzen der Initiale Value auf None
          IStatement assignment_statement_startvalue = LMBuilder.CreateAssignmentStatement(null, LocalGroupVar, LMBuilder.CreateLiteralExpression(null, (long)usergroup_id_for_None));
          rep_body_getusergroup.AddStatement(assignment_statement_startvalue);

          // 3. Generierung des weiteren Codes, ob der hier aufgefuehrten None-Name durch den Schreibcode definiert wurde, nur dann gueltig
          ISequenceStatement2 none_gen_code_sequence = LMHelp.CreateSequenceStatement();
          if (isVisuManager)
          {
            for (int rowcounter = 0; rowcounter < (GroupId_GroupName_List.Count); rowcounter++)
            {
              // The message gets the group name and _visuFb.Name with its last five characters
              // removed.
              _3S.ElreVia.Core.LanguageModel.IStatement msgStatement = LMHelp.CreateMessageStatement(string.Format(Strings.VisuUserMgmt_Error_Groupname, GroupId_GroupName_List[rowcounter].GroupName, _visuFb.Name.Remove(_visuFb.Name.Length - 5)), Severity.Error, true);
              {
                string errorTextWithConvertedCharacters;
                StringBuilder sb = new System.Text.StringBuilder();
                string textToConvert = GroupId_GroupName_List[rowcounter].GroupName;
                // Builds the variable name suffix. ASCII letters, digits and underscore are kept,
                // and every other character becomes its decimal UTF-16 code. Example: Op-1 becomes
                // Op451, then op451 after lowercasing.
                for (int i = 0; i < textToConvert.Length; i++)
                {
                  char nextChar = textToConvert[i];
                  if (((nextChar >= '0') && (nextChar <= '9')) || 
                      ((nextChar >= 'A') && (nextChar <= 'Z')) || 
                      ((nextChar >= 'a') && (nextChar <= 'z')) || (nextChar == '_'))
                  {
                    sb.Append(nextChar);
                  }
                  else
                  {
                    sb.Append(Convert.ToUInt16(nextChar));
                  }
                }
                errorTextWithConvertedCharacters = sb.ToString();
                IExpression userGroupRefVarExpr = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr(string.Format("__VisuUserMgmt_{0}", errorTextWithConvertedCharacters.ToLowerInvariant())));
                IExpression functionCallExpr = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, userGroupRefVarExpr)), null);
                IStatement pragmaIfStatement = LMBuilder.CreatePragmaIfStatement(null, functionCallExpr, LMHelp.CreateSequenceStatement(msgStatement), null);
                none_gen_code_sequence.AddStatement(pragmaIfStatement);
              }
            }
          }

          // 5. Vorerzeugung des None Name Codes global (nur ein Mal in die Variable schreiben) global wird fuer variable Gruppennamenerzeugung und feste Codeerzeugung benoetigt
          getusergroup.DeclareVariable(VarInfo.Create("stGlobalGroupName", "WSTRING"));

          IExpression stGlobalGroupName = LMHelp.CreateVarExpr("stGlobalGroupName");
          // stGlobalGroupName := Visu__VisualManager__GVL__3.g_VisuUserMgmt_inst.GetGroupNameFromID(dwUserGroupID);
          IExpression functionCallExpressionAssignment;
          // Compilers from GE_V35_5_20 on address the user management instance through GVL__3,
          // older ones through GVL__2.
          if (CompilerVersions.GE_V35_5_20)
          {
            functionCallExpressionAssignment = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__3" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", GroupSearchVar);
          }
          else
          {
            functionCallExpressionAssignment = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__2" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", GroupSearchVar);
          }
          // The caller's group id is translated once into a name. The local id is then found by
          // comparing names, not ids.
          IStatement assignment_statement_groupname = LMBuilder.CreateAssignmentStatement(null, stGlobalGroupName, functionCallExpressionAssignment);
          none_gen_code_sequence.AddStatement(assignment_statement_groupname);

          // 6. Aufbau der Code-Schleife - Gruppen ausser None

          IExpression leftside_Equal = LMHelp.CreateVariableArrayAccess("ArrayGroupName", LOOP_VAR);
          IExpression rightside_Equal = LMBuilder.CreateOperatorExpression(null, Operator.Equal, leftside_Equal, stGlobalGroupName);

          IStatement assignment_group_number = LMBuilder.CreateAssignmentStatement(null, LocalGroupVar, LMHelp.CreateVariableArrayAccess("ArrayGroupId", LOOP_VAR));
          IStatement exit_code = LMBuilder.CreateExitStatement(null);
          List<IStatement> List_assignment_statements = new List<IStatement>();
          List_assignment_statements.Add(assignment_group_number);
          List_assignment_statements.Add(exit_code);

          IStatement assignment_and_exit_if = LMBuilder.CreateIfStatement(null, rightside_Equal, LMBuilder.CreateSequenceStatement(null, List_assignment_statements));
          // The loop bounds 0 and Count-1 match the declared array bounds.
          none_gen_code_sequence.AddStatement(CreateRangeElementLoop(assignment_and_exit_if, 0, GroupId_GroupName_List.Count - 1));

          if (CompilerVersions.GE_V35_6 && bMoreThanOneGroupPerUserPossible) // Benutzerverwaltung "Benutzer auf Benutzeraliasgruppennamen verteilen" aktiv
          {
            // 7. Aufbau der Code-Schleife - zusätzliche Gruppen

            IExpression addtionalGroupCountVar = LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount");
            // The count is reset on every call before the guarded update. If the bounds check
            // fails, the method reports zero additional groups.
            IStatement initStatement = LMBuilder.CreateAssignmentStatement(null, addtionalGroupCountVar, LMBuilder.CreateLiteralExpression(null, 0L));
            none_gen_code_sequence.AddStatement(initStatement);
            // Reads the count of additional groups from the client data. DUP makes a separate copy
            // for each place the expression is used.
            IExpression backupVar = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(_variables.ClientDataVar), "GlobalData"), LMHelp.CreateVarExpr("CurrentAdditionalUserGroupCount"));
            IExpression loopEndExpr = LMBuilder.CreateOperatorExpression(null, Operator.Subtraction, DUP(backupVar), LMHelp.Value_1_Literal);
            // The additional groups are processed only when the count is greater than 0 and less
            // than the number of known groups. Example: with four groups, a count of 2 runs
            // indices 0 and 1, while a count of 4 skips the block.
            IExpression lowerBoundCheck = LMBuilder.CreateOperatorExpression(null, Operator.GreaterThan, DUP(backupVar), LMHelp.Value_0_Literal);
            IExpression upperBoundCheck = LMBuilder.CreateOperatorExpression(null, Operator.LessThan, DUP(backupVar), LMBuilder.CreateLiteralExpression(null, (long)GroupId_GroupName_List.Count));
            IExpression check = LMBuilder.CreateOperatorExpression(null, Operator.LogicAnd, lowerBoundCheck, upperBoundCheck);

            List<IStatement> additionalLoopState = new List<IStatement>();

            IExpression addtionalGroupsVar = LMHelp.CreateVariableArrayAccess("_arrCurrentAdditionalLocalUserGroupIds", LOOP_VAR);
            IStatement initAdditionalGroupsAssignemntStatement = LMBuilder.CreateAssignmentStatement(null, addtionalGroupsVar, LMBuilder.CreateLiteralExpression(null, 0L));
            // All entries of the additional byte array are cleared first, so unmatched additional
            // groups stay 0.
            IForStatement initAdditionalGroupsForStatement = CreateRangeElementLoop(initAdditionalGroupsAssignemntStatement, 0, GroupId_GroupName_List.Count - 1);

            additionalLoopState.Add(initAdditionalGroupsForStatement);

            IExpression addidtionalGroupNameArrayAccess = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateDerefCompo(LMHelp.CreateVarExpr(_variables.ClientDataVar), "GlobalData"), LMHelp.CreateVarExpr("CurrentAdditionalUserGroupIds"));
            // Indexes the client's additional-group id array with the second loop variable.
            IExpression indexAccessAdditoinalGroup = LMBuilder.CreateIndexAccessExpression(null, addidtionalGroupNameArrayAccess, LMBuilder.CreateVariableExpression(null, LOOP_VAR2));
            IExpression functionCallExpressionAssignment2;
            if (CompilerVersions.GE_V35_5_20)
            {
              functionCallExpressionAssignment2 = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__3" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", indexAccessAdditoinalGroup);
            }
            else
            {
              functionCallExpressionAssignment2 = LMHelp.CreateFunctionCallExpression("Visu__VisualManager__GVL__2" + ".g_VisuUserMgmt_inst.GetGroupNameFromID", indexAccessAdditoinalGroup);
            }


            List<IStatement> loopBody1 = new List<IStatement>();
            loopBody1.Add(LMBuilder.CreateAssignmentStatement(null, stGlobalGroupName, functionCallExpressionAssignment2));

            IExpression rightSideEqualCheck = LMBuilder.CreateOperatorExpression(null, Operator.Equal, leftside_Equal, stGlobalGroupName);

            // On a name match, the local id from ArrayGroupId[LOOP_VAR] is stored at the
            // additional group's position, and the inner search exits.
            IStatement leftSideEqualCheckAssignment = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVariableArrayAccess("_arrCurrentAdditionalLocalUserGroupIds", LOOP_VAR2),
              LMHelp.CreateVariableArrayAccess("ArrayGroupId", LOOP_VAR));
            IStatement exitStatement = LMBuilder.CreateExitStatement(null);


            List<IStatement> additionalStatementList = new List<IStatement>();
            additionalStatementList.Add(leftSideEqualCheckAssignment);
            additionalStatementList.Add(exitStatement);

            IStatement groupAssignmentCheck = LMBuilder.CreateIfStatement(null, rightSideEqualCheck, LMBuilder.CreateSequenceStatement(null, additionalStatementList));

            IForStatement varGroupAssigmnentSearch = CreateRangeElementLoop(groupAssignmentCheck, 0, GroupId_GroupName_List.Count - 1);

            loopBody1.Add(varGroupAssigmnentSearch);
            IAssignmentExpression assignmentExpression2 = LMBuilder.CreateAssignmentExpression(null, LMHelp.CreateVarExpr(LOOP_VAR2), LMBuilder.CreateLiteralExpression(null, 0L));
            // The outer loop runs from 0 to the client count minus one, step 1. It nests the
            // name-search loop over all known groups.
            IForStatement loopStatement = LMBuilder.CreateForStatement(null, assignmentExpression2, DUP(loopEndExpr), LMBuilder.CreateLiteralExpression(null, 1L), LMBuilder.CreateSequenceStatement(null, loopBody1));

            additionalLoopState.Add(loopStatement);
            // The client count is copied only after the array is filled. The Intern methods
            // therefore see a count whose entries are already translated.
            additionalLoopState.Add(LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr("_iCurrentAdditionalUserGroupCount"), DUP(backupVar)));

           
            IStatement ifStatementMain = LMBuilder.CreateIfStatement(null, check, LMBuilder.CreateSequenceStatement(null, additionalLoopState));

            none_gen_code_sequence.AddStatement(ifStatementMain);

          }

          // 8. Prüfung ob Benutzerverwaltungs-Code aktiv ist und einfügen Sequence in Pragma-IF
          IDefinedExpression enabledCheck = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu__VisualManager__GVL__3"), LMHelp.CreateVarExpr("__VisuUserMgmt_Exist"))));

          IStatement pragmaIfStatement2 = LMBuilder.CreatePragmaIfStatement(null, LMHelp.Duplicate(enabledCheck), none_gen_code_sequence, null);

          rep_body_getusergroup.AddStatement(pragmaIfStatement2);
        }
        else
        {
          // Without any known group there is nothing to look up, so GetLocalUsergroup is removed.
          _visuFb.RemoveMethod("GetLocalUsergroup");
        }
      }
      else
      {
        // This path runs when there are neither element rights nor hotkey mode. All
        // user-management methods are passed for removal. The flag for the Intern methods follows
        // the GE_V35_6 test used when they are generated.
        RemoveUserMgmtLanguageModel(new Tuple<string, bool>[] { 
                                                                      new Tuple<string, bool>("GetLocalUsergroup", true),
                                                                      new Tuple<string, bool>("HasInputAccess", true),
                                                                      new Tuple<string, bool>("HasVisibilityAccess", true),
                                                                      new Tuple<string, bool>("HasInputAccessIntern", CompilerVersions.GE_V35_6),
                                                                      new Tuple<string, bool>("HasVisibilityAccessIntern", CompilerVersions.GE_V35_6)
                                                                      }
        );
      }
    }
  }
}
