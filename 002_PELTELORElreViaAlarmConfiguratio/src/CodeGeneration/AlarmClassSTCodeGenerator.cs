/*
 * Turns one alarm class object into the XML language model of a Structured Text function block
 * named __Alm_<class name>_AlarmClass that extends AlarmManager.AlarmClass. The block is followed
 * by its FB_Init, optional FB_Reinit, SetAlarmNotifiables and SetDisplayOptions methods, and then
 * by the code of each notification action generator. GenerateLanguageModel drives the sequence:
 * GetAlarmClassFbDeclaration must run first because it creates the notification action generators
 * through its out parameter, and those generators later fill SetAlarmNotifiables and append their
 * own code. Several outputs depend on CompilerVersions checks, and the display option loops in the
 * declaration and in SetDisplayOptions must use the same index range so that the pointer array and
 * its assignments agree.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Drawing;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;

using PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.NotificationActions;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
  //---------------------------------------------------------------------------
  // AlarmClassSTCodeGenerator
  //---------------------------------------------------------------------------
  internal sealed class AlarmClassSTCodeGenerator : AbstractDataSourceLanguageModelProvider
  {
    #region constants
    /// <summary>
    /// These names appear both in the name attributes of the method elements and in the emitted ST,
    /// where FB_Reinit's body calls FB_Init by name, so renaming one changes both.
    /// </summary>
    private const string METHOD_SET_ALARM_NOTIFIABLES = "SetAlarmNotifiables";
    private const string METHOD_SET_DISPLAY_OPTIONS = "SetDisplayOptions";
    private const string METHOD_FB_INIT = "FB_Init";
    private const string METHOD_FB_REINIT = "FB_Reinit";
    #endregion

    #region fields
    private AlarmClassObject _alarmClassObject;
    #endregion

    #region constructors
    internal AlarmClassSTCodeGenerator(AlarmClassObject alarmClassObject) : base(alarmClassObject) 
    {
      _alarmClassObject = alarmClassObject;
    }
    #endregion

    #region properties
    /// <summary>
    /// For an alarm class object named Warning this gives __Alm_Warning_AlarmClass; the same string
    /// is the pou name attribute and the FUNCTION_BLOCK name in the declaration.
    /// </summary>
    internal string AlarmClassFbName
    {
      get { return "__Alm_" + _alarmClassObject.MetaObject.Name + "_AlarmClass"; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Adds the DataSourceIgnore attribute line only for compiler 3.5.1 and later; callers append
    /// it directly before the variable it should mark, so on older compilers that variable line
    /// follows with no attribute.
    /// </summary>
    private void AppendDataSourceIgnoreAttribute(StringBuilder sb)
    {
      if (CompilerVersions.GE_V35_1)
      {
        sb.AppendLine("{attribute 'DataSourceIgnore'}");
      }
    }

    private string CheckVersionAndAddWarningIfNecessary(IDisplayOptions displayOptions)
    {
      if (displayOptions == null)
        return String.Empty;

      string stWarning = String.Empty;
      if (!CompilerVersions.GE_V35_13 && CheckForDefaultValues(displayOptions))
      {
        stWarning = ("{warning '" + Strings.outdatedCompilerversion + "' show_compile}\n");
      }
      return stWarning;
    }

    /// <summary>
    /// Compares against fixed defaults: null background colour, no bitmap, a font colour whose ARGB
    /// equals black, no font name, size 0, no style flags, not transparent and a null transparent
    /// colour. Only when all eight hold is false returned; a change to any one of them returns
    /// true.
    /// </summary>
    private bool CheckForDefaultValues(IDisplayOptions displayOptions)
    { //prüft ob der Anwender die Werte der display options verändert hat
      if (displayOptions.BackgroundColor == null
          && String.IsNullOrEmpty(displayOptions.BitmapID))
      {
        if (displayOptions.FontColor.ToArgb() == Color.Black.ToArgb()
          && String.IsNullOrEmpty(displayOptions.FontName)
          && displayOptions.FontSize == 0
          && displayOptions.Style == FontStyleFlags.None
          && displayOptions.Transparent == false
          && displayOptions.TransparentColor == null)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Builds the whole function block declaration text and hands out the notification action
    /// generators it created. The out array stays null when the class has no actions or the factory
    /// returns null for every one, and later steps test for that null.
    /// </summary>
    private string GetAlarmClassFbDeclaration(LocalUniqueIdGenerator notificationActionIdGenerator, out IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
    {
      alarmNotifableSTCodeGenerators = null;
      string stAlarmNotifiables = String.Empty;
      StringBuilder stDeclaration = null;

      //generate declaration of alarm notifiables
      IAlarmNotificationAction[] notificationActions = _alarmClassObject.NotificationActions;
      if (notificationActions != null)
      {
        List<IAlarmNotifableSTCodeGenerator> notifableSTCodeGenerators = new List<IAlarmNotifableSTCodeGenerator>();
        for (int i = 0; i < notificationActions.Length; i++)
        {
          // An id is drawn for every action before the factory is asked, so an action without a
          // generator still uses up one id.
          long id = notificationActionIdGenerator.GetNext(true);
          string stUniqueID = id.ToString();
          // The row index passed here is the position in the full action array, while the instance
          // names below are built from the position in the filtered generator list.
          IAlarmNotifableSTCodeGenerator codeGenerator = AlarmNotifableSTCodeGeneratorFactory.Instance.GetAlarmNotifableSTCodeGenerator(notificationActions[i], i, _alarmClassObject.MessageGuidPragma, stUniqueID, _alarmClassObject.MetaObject.Name);
          if (codeGenerator != null)
          {
            notifableSTCodeGenerators.Add(codeGenerator);
          }
        }


        // Nothing about notifiables is declared when no generator was created, so
        // stAlarmNotifiables stays empty.
        if (0 < notifableSTCodeGenerators.Count)
        {
          alarmNotifableSTCodeGenerators = notifableSTCodeGenerators.ToArray();

          stDeclaration = new StringBuilder();
          for (int i = 0; i < alarmNotifableSTCodeGenerators.Length; i++)
          {
            stDeclaration.AppendFormat("\t{0} : {1};\r\n", alarmNotifableSTCodeGenerators[i].GetInstanceName(i), alarmNotifableSTCodeGenerators[i].FbName);
          }

          AppendDataSourceIgnoreAttribute(stDeclaration);

          // With three generators this declares gen_Notifiables : ARRAY[0..2] OF
          // AlarmManager.IAlarmNotifiable, one slot for each instance declared above.
          stDeclaration.AppendFormat("\tgen_Notifiables : ARRAY[0..{0}] OF AlarmManager.IAlarmNotifiable;\r\n", alarmNotifableSTCodeGenerators.Length - 1);
          stAlarmNotifiables = stDeclaration.ToString();
        }
      }

      //generate declaration of display options
      stDeclaration = new StringBuilder();
      int startDisplayOptionsIndex = 0;

      if (CompilerVersions.GE_V35_13)
        startDisplayOptionsIndex = 0;
      else
      {
        startDisplayOptionsIndex = 2;
        string checkForDefaultDplOptions = String.Empty;
        checkForDefaultDplOptions = CheckVersionAndAddWarningIfNecessary(_alarmClassObject.GetDisplayOptions(AlarmState.Fixed));
        if (!String.IsNullOrEmpty(checkForDefaultDplOptions))
        {
          stDeclaration.Append(checkForDefaultDplOptions);
        }
      }
      // Index 1 is always skipped. Each state that has display options gets its own DisplayOptions
      // variable, named gen_DisplayOptions followed by the enum value's text; states without
      // options get no variable.
      for (int iDO = startDisplayOptionsIndex; iDO <= 4; iDO++)
      {
        if (iDO == 1)
          continue;

        AlarmState alarmState = (AlarmState)iDO;
        IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(alarmState);
        if (displayOptions != null)
        {
          AppendDataSourceIgnoreAttribute(stDeclaration);
          stDeclaration.AppendFormat("\tgen_DisplayOptions{0} : AlarmManager.DisplayOptions;\r\n", alarmState);
        }
      }

      // Recomputed for the pointer array bounds: ARRAY[0..4] from 3.5.13, otherwise ARRAY[2..4].
      // The array is declared even when no state has options, and
      // GetMethodSetDisplayOptionsImplementation writes gen_DisplayOptions[iDO] starting from the
      // same index.
      startDisplayOptionsIndex = 0;
      if (CompilerVersions.GE_V35_13)
        startDisplayOptionsIndex = 0;
      else
        startDisplayOptionsIndex = 2;

      AppendDataSourceIgnoreAttribute(stDeclaration);
      stDeclaration.AppendFormat("\tgen_DisplayOptions : ARRAY[{0}..{1}] OF POINTER TO AlarmManager.DisplayOptions;\r\n",
                          startDisplayOptionsIndex,
                          4);
      string stDisplayOptions = stDeclaration.ToString();

      return String.Format(
        "{{implicit on}}\r\n" +
        "{0}\r\n" +
        "{1}" +
        "FUNCTION_BLOCK {2} EXTENDS AlarmManager.AlarmClass\r\n" +
        "VAR\r\n" +
        "{3}\r\n" +
        "{4}\r\n" +
        "END_VAR\r\n" +
        "{{implicit off}}\r\n",
        CompatibilityAttributeDataserverLanguageModelProvider,
        _alarmClassObject.MessageGuidPragma,
        AlarmClassFbName,
        stAlarmNotifiables,
        stDisplayOptions);
    }

    private string AlarmClassFbImplementation
    {
      get
      {
        return String.Format("{0};\n", _alarmClassObject.MessageGuidPragma); //empty Body needed for UML instance
      }
    }

    private string MethodSetAlarmNotifiablesDeclaration
    {
      get
      {
        return String.Format("{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_ALARM_NOTIFIABLES);
      }
    }

    /// <summary>
    /// Returns an empty string when there are no generators, which gives SetAlarmNotifiables an
    /// empty body. Otherwise, with two generators, it assigns gen_Notifiables[0] and [1] from the
    /// instances, then sets m_paitfAlarmNotifiables to the array address and emits
    /// m_iCountNotifiables := 2.
    /// </summary>
    private string GetMethodSetAlarmNotifiablesImplementation(IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators)
    {
      string stSetAlarmNotifiables = String.Empty;

      if (alarmNotifableSTCodeGenerators != null)
      {
        int iActionsCount = alarmNotifableSTCodeGenerators.Length;

        StringBuilder stNotifiables = new StringBuilder();
        for (int i = 0; i < iActionsCount; i++)
        {
          // Uses the same GetInstanceName(i) as the declaration loop, so each slot refers to an
          // instance that is declared in the function block.
          stNotifiables.AppendFormat("gen_Notifiables[{0}] := {1};\r\n", i, alarmNotifableSTCodeGenerators[i].GetInstanceName(i));
        }
        string stNotifiablesAssignments = stNotifiables.ToString();

        stSetAlarmNotifiables = String.Format(
          "{0}\r\n" +
          "m_paitfAlarmNotifiables := ADR(gen_Notifiables);\r\n" +
          "m_iCountNotifiables := {1};\r\n", 
          stNotifiablesAssignments, iActionsCount);
      }

      return stSetAlarmNotifiables;
    }

    private string MethodSetDisplayOptionsDeclaration
    {
      get
      {
        return String.Format("{0}METHOD {1}\n", _alarmClassObject.MessageGuidPragma, METHOD_SET_DISPLAY_OPTIONS);

      }
    }

    /// <summary>
    /// For each state index in the same range as the declaration that has options, emits the
    /// address of that state's DisplayOptions variable into gen_DisplayOptions, then its font,
    /// background and bitmap fields. The final assignment of m_papDisplayOptions is emitted even
    /// when no state has options.
    /// </summary>
    private string GetMethodSetDisplayOptionsImplementation()
    {
      StringBuilder stSetDisplayOptions = new StringBuilder();
      int startDisplayOptionsIndex = 0;
      
      if (CompilerVersions.GE_V35_13)
        startDisplayOptionsIndex = 0;
      else
        startDisplayOptionsIndex = 2;
          

      for (int iDO = startDisplayOptionsIndex; iDO <= 4; iDO++)
      {
        if (iDO == 1)
          continue;

        AlarmState alarmState = (AlarmState)iDO;
        IDisplayOptions displayOptions = _alarmClassObject.GetDisplayOptions(alarmState);
        if (displayOptions != null)
        {
          string stDisplayColor = string.Format("gen_DisplayOptions{0}", alarmState);
          stSetDisplayOptions.AppendFormat("\tgen_DisplayOptions[{0}] := ADR({1});\r\n", iDO, stDisplayColor);
          // Font name, height, style flags and colour are written only when a font name is set; a
          // size or colour without a name is not emitted.
          if (!String.IsNullOrEmpty(displayOptions.FontName))
          {
            if (CompilerVersions.GE_V35_10)
            {
              // From 3.5.10 a font colour whose ARGB value is 0 is replaced by black. The ARGB int
              // is cast to uint, so opaque black becomes 4278190080, which is 0xFF000000.
              uint fontColor = (displayOptions.FontColor.ToArgb() != 0 ? (uint)displayOptions.FontColor.ToArgb() : (uint)Color.Black.ToArgb());
              stSetDisplayOptions.AppendFormat("\t{0}.Font.sName := '{1}';\r\n" +
                                              "\t{0}.Font.iHeight := {2};\r\n" +
                                              "\t{0}.Font.dwFlags := {3};\r\n" +
                                              "\t{0}.Font.dwColor := {4};\r\n",
                                           stDisplayColor,
                                           displayOptions.FontName,
                                           (int)displayOptions.FontSize,
                                           (int)displayOptions.Style,
                                           fontColor);
            }
            else
            {
              stSetDisplayOptions.AppendFormat("\t{0}.Font.sName := '{1}';\r\n" +
                                              "\t{0}.Font.iHeight := {2};\r\n" +
                                              "\t{0}.Font.dwFlags := {3};\r\n" +
                                              "\t{0}.Font.dwColor := {4};\r\n",
                                           stDisplayColor,
                                           displayOptions.FontName,
                                           (int)displayOptions.FontSize,
                                           (int)displayOptions.Style,
                                           (uint)displayOptions.FontColor.ToArgb());
            }
          }
          if (displayOptions.BackgroundColor != null)
          {
            stSetDisplayOptions.AppendFormat("\t{0}.dwBackgroundColor := {1};\r\n", stDisplayColor, (uint)displayOptions.BackgroundColor.Color.ToArgb());
          }
          if (!String.IsNullOrEmpty(displayOptions.BitmapID))
          {
            // xTransparent receives the C# bool text, True or False. Transparency data is only
            // emitted when a bitmap ID is set.
            stSetDisplayOptions.AppendFormat("\t{0}.sBitmapID := '{1}';\r\n" +
                                            "\t{0}.xTransparent := {2};\r\n",
                                         stDisplayColor, displayOptions.BitmapID, displayOptions.Transparent);
            if (displayOptions.Transparent)
            {
              if (displayOptions.TransparentColor == null)
              {
                int idxCol = APEnvironment.DisplayOptionsTableColumns.GetColumnIndex(DisplayOptionsProperty.Transparent);
                if (idxCol < 0)
                  idxCol = 0;

                EditorPosition errposTransparent = ((IEditorPositionCalculator)Utils.EditorPositionCalculator).CalculateEditorPosition(EmbeddedSubelement.DisplayOptions, iDO, (byte)idxCol);
                stSetDisplayOptions.Append(_alarmClassObject.MessageGuidPragma);
                stSetDisplayOptions.AppendLine(Utils.GetErrorPositionPragma(errposTransparent));
                stSetDisplayOptions.AppendLine(Utils.GetPrecompileErrorPragma(Strings.NoTransparentColor_Error));
              }
              else
                stSetDisplayOptions.AppendFormat("\t{0}.dwTransparentColor := {1};\r\n", stDisplayColor, (uint)displayOptions.TransparentColor.Color.ToArgb());
            }
          }
        }
      }
      stSetDisplayOptions.AppendLine("\tm_papDisplayOptions := ADR(gen_DisplayOptions);");
      return stSetDisplayOptions.ToString();
    }

    private string MethodFbInitDeclaration
    {
      get
      {
        // FB_Init returns BOOL and takes bInitRetains and bInCopyCode; FB_Reinit's body calls it
        // with both inputs FALSE.
        return String.Format("{0}METHOD {1} : BOOL\r\n"+
          "VAR_INPUT\r\n" +
          "\tbInitRetains : BOOL;\r\n" +
          "\tbInCopyCode : BOOL;\r\n" +
          "END_VAR", 
          _alarmClassObject.MessageGuidPragma, METHOD_FB_INIT);
      }
    }
    private string MethodFbInitImplementation
    {
      get
      {
        // The body calls, in this order, SetPriority, SetArchiving, SetAcknowledgeMethod and
        // SetAcknowledgeSeparately, SetName, SetAlarmNotifiables, SetDisplayOptions and
        // SetInternalID. Values are inserted as their .NET text, so a bool becomes True or False
        // and the acknowledge method's enum member name is appended to
        // AlarmManager.AcknowledgeMethod.
        string stSetArchiving = string.Empty;
        stSetArchiving = string.Format("\t\tSetArchiving({0});", _alarmClassObject.Archiving);
        string stSetAcknowledge = string.Empty;
        stSetAcknowledge = String.Format("\tSetAcknowledgeMethod(AlarmManager.AcknowledgeMethod.{0});\r\n" +
                  "SetAcknowledgeSeparately({1});\r\n",
                  _alarmClassObject.AcknowledgeMethod, _alarmClassObject.AcknowledgeSeparately);
        string stSetNotifiables = string.Empty;
        stSetNotifiables = "\t\tSetAlarmNotifiables();";
        return string.Format(
            "\t\tSetPriority({0});\t\r\n" +
            "{1}\r\n" +
            "{2}\r\n" +
            "\tSetName('{3}');\r\n" +
            "{4}\r\n" +
            "\tSetDisplayOptions();\r\n" +
            "\tSetInternalID({5});", 
                              _alarmClassObject.Priority,
                              stSetArchiving, stSetAcknowledge, _alarmClassObject.MetaObject.Name,
                              stSetNotifiables,
                              _alarmClassObject.InternalID);
      }
    }
    private string MethodFbReinitDeclaration
    {
      get
      {
        return String.Format("{0}METHOD {1} : BOOL", _alarmClassObject.MessageGuidPragma, METHOD_FB_REINIT);
      }
    }
    /// <summary>
    /// Calls FB_Init(FALSE, FALSE), so a reinit repeats the same setup calls.
    /// </summary>
    private string MethodFbReinitImplementation
    {
      get
      {
        return string.Format("{0}(FALSE, FALSE);", METHOD_FB_INIT);
      }
    }
    #endregion

    #region AbstractLanguageModelProvider overrides
    /// <summary>
    /// Writes the pou element and then each method element as siblings into one XmlTextWriter, and
    /// returns the accumulated text. codeTables is passed on to Utils.AddMethodImplementation and
    /// to each notifiable generator.
    /// </summary>
    protected override string GenerateLanguageModel(
                         List<List<string>> codeTables)
    {
      // Created for each call and used only by GetAlarmClassFbDeclaration to give each
      // notification action an id.
      LocalUniqueIdGenerator notificationActionIdGenerator = new LocalUniqueIdGenerator();

      StringWriter stringWriter = null;
      XmlTextWriter xmlTextWriter = null;

      try
      {
        IAlarmNotifableSTCodeGenerator[] alarmNotifableSTCodeGenerators = null;

        stringWriter = new StringWriter();
        xmlTextWriter = new XmlTextWriter(stringWriter);
        xmlTextWriter.WriteStartElement("pou");
        xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", AlarmClassFbName);
        xmlTextWriter.WriteStartElement("interface");
        // WriteString escapes its text for XML, while the declarations below are written unchanged
        // through WriteRaw.
        xmlTextWriter.WriteString(CompatibilityDataserverHiddenItemAttribute);
        xmlTextWriter.WriteString(CompatibilityAttributeDataserverIgnoreParent);
        xmlTextWriter.WriteString(Utils.AttributeNoPrecompileChecks);
        // Must come before the method elements, because this call fills
        // alarmNotifableSTCodeGenerators, which SetAlarmNotifiables and the final loop read.
        xmlTextWriter.WriteRaw(GetAlarmClassFbDeclaration(notificationActionIdGenerator, out alarmNotifableSTCodeGenerators));
        xmlTextWriter.WriteEndElement(); //interface
        xmlTextWriter.WriteStartElement("body");
        xmlTextWriter.WriteRaw(AlarmClassFbImplementation);
        xmlTextWriter.WriteEndElement(); //body

        xmlTextWriter.WriteEndElement(); //pou

        //Method FB_Init
        xmlTextWriter.WriteStartElement("method");
        // Each method carries its own GUID as id and the function block's GUID as pou-id.
        xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_InitGuid.ToString());
        xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", METHOD_FB_INIT);
        xmlTextWriter.WriteStartElement("interface");
        xmlTextWriter.WriteRaw(MethodFbInitDeclaration);
        xmlTextWriter.WriteEndElement(); //interface
        Utils.AddMethodImplementation(MethodFbInitImplementation, xmlTextWriter, codeTables);
        xmlTextWriter.WriteEndElement(); //method

        //Method FB_Reinit
        if (CompilerVersions.GE_V35_6)
        {
          xmlTextWriter.WriteStartElement("method");
          xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodFB_ReinitGuid.ToString());
          xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
          xmlTextWriter.WriteAttributeString("name", METHOD_FB_REINIT);
          xmlTextWriter.WriteStartElement("interface");
          xmlTextWriter.WriteRaw(MethodFbReinitDeclaration);
          xmlTextWriter.WriteEndElement(); //interface
          Utils.AddMethodImplementation(MethodFbReinitImplementation, xmlTextWriter, codeTables);
          xmlTextWriter.WriteEndElement(); //method
        }

        //Method SetAlarmNotifiables
        xmlTextWriter.WriteStartElement("method");
        xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetAlarmNotifiablesGuid.ToString());
        xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", METHOD_SET_ALARM_NOTIFIABLES);
        xmlTextWriter.WriteStartElement("interface");
        xmlTextWriter.WriteRaw(MethodSetAlarmNotifiablesDeclaration);
        xmlTextWriter.WriteEndElement(); //interface
        Utils.AddMethodImplementation(GetMethodSetAlarmNotifiablesImplementation(alarmNotifableSTCodeGenerators), xmlTextWriter, codeTables);
        xmlTextWriter.WriteEndElement(); //method

        //Method SetDisplayOptions
        xmlTextWriter.WriteStartElement("method");
        xmlTextWriter.WriteAttributeString("id", _alarmClassObject.LanguageModelData.MethodSetDisplayOptionsGuid.ToString());
        xmlTextWriter.WriteAttributeString("pou-id", _alarmClassObject.LanguageModelData.FbInstanceGuid.ToString());
        xmlTextWriter.WriteAttributeString("name", METHOD_SET_DISPLAY_OPTIONS);
        xmlTextWriter.WriteStartElement("interface");
        xmlTextWriter.WriteRaw(MethodSetDisplayOptionsDeclaration);
        xmlTextWriter.WriteEndElement(); //interface
        Utils.AddMethodImplementation(GetMethodSetDisplayOptionsImplementation(), xmlTextWriter, codeTables);
        xmlTextWriter.WriteEndElement(); //method
        // Each notifiable generator's own code is appended raw after the alarm class methods, in
        // declaration order.
        if (alarmNotifableSTCodeGenerators != null)
        {
          for (int i = 0; i < alarmNotifableSTCodeGenerators.Length; i++)
          {
            xmlTextWriter.WriteRaw(alarmNotifableSTCodeGenerators[i].GenerateCode(codeTables));
          }
        }
      }
      finally
      {
        // The writers are closed even when an exception occurs; the StringWriter's text is still
        // read after closing.
        if (xmlTextWriter != null)
          xmlTextWriter.Close();
        if (stringWriter != null)
          stringWriter.Close();
      }

      return stringWriter.ToString();
    }
    #endregion
  }
}
