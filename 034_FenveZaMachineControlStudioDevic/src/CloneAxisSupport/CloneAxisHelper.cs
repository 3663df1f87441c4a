/*
 * Copies host parameter values from a source axis connector into a destination axis device object,
 * either all of them or only the IDs of sections chosen in CloneAxisDialog. GetSectionParameters
 * turns section selections into parameter IDs, using each source parameter's first filter flag and
 * falling back to fixed ID lists from GetSectionParametersLegacy. CopyParameters writes each
 * matching, non-excluded ID the destination set also holds, inside a modify-and-commit cycle on
 * the object manager. GetAxisTypeFromDeviceType maps device type codes onto the axis type scheme
 * shared with the dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using FenveZa.MachineControlStudio.AutoCode;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using System.Globalization;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.VarDeclObject;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.VarDeclObject;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen.CloneAxisSupport
{
  public static class CloneAxisHelper
  {
    /// <summary>
    /// IDs that are never copied, whatever the section selection.
    /// </summary>
    private static List<long> ExcludedParameters = new List<long>() { 450030001, 450030002, 450030003, 450000053 };

    /// <summary>
    /// This method handles parameter synchronisation to integrate clone host parameters feature.
    /// </summary>
    /// <param name="sourceConnector"></param>
    /// <param name="destAxis"></param>
    /// <param name="hostParamSections"></param>
    /// <param name="currentDp"></param>
    /// <param name="error"></param>
    /// <returns>Returns 0 on successful parameter synchronisation, 1 when synchronisation fails, and 2 when decimal places of source and destination axis are not matched.</returns>
    public static short CopyParameters(IConnector sourceConnector, IDeviceObject destAxis, IEnumerable<IHostParameterSection> hostParamSections, decimal? currentDp, out string error)
    {
      IParameterSet5 srcParamSet = sourceConnector.HostParameterSet as IParameterSet5;
      // A null section list means clone everything, so the decimal place check and the ID filter
      // are both skipped.
      bool isCloneAll = hostParamSections == null;
      List<long> copyParameters = null;
      if (!isCloneAll)
      {
        //extract the parameters from selected sections
        decimal dp = Decimal.Parse(srcParamSet.GetParameter(450000002).Value, NumberStyles.Number, CultureInfo.CurrentUICulture); 
        // The source value of parameter 450000002 is parsed with the current UI culture and must
        // equal currentDp; a null currentDp also fails this test and returns 2.
        if (dp != currentDp)
        {
          error = "Unable to clone subset of common parameters with different number of decimal places.";
          return 2;
        }
        copyParameters = GetSectionParameters(hostParamSections, srcParamSet);
      }
      IMetaObject metaObjectToModify = null;
      try
      {
        //change the parameters
        metaObjectToModify = SystemInstances.ObjectMgr.GetObjectToModify(destAxis.MetaObject);
        // If the object to modify is null, is not a device object, or has no child-role connector,
        // nothing is copied and 0 is still returned.
        if (metaObjectToModify != null && metaObjectToModify.Object is IDeviceObject axisDeviceObject)
        {
          if (axisDeviceObject.Connectors.Cast<IConnector>().FirstOrDefault(c => c.ConnectorRole == ConnectorRole.Child) is IConnector destHostConnector)
          {
            IParameterSet5 destParamSet = destHostConnector.HostParameterSet as IParameterSet5;
            for (int index = 0; index < srcParamSet.Count; index++)
            {
              // Identifiers that do not parse as a long under the current UI culture are skipped
              // without error.
              if (long.TryParse(srcParamSet[index].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture, out long parameterID))
              {
                //clone only non-excluded parameters
                if (!ExcludedParameters.Contains(parameterID))
                {
                  if ((isCloneAll || copyParameters.Contains(parameterID)))
                  {
                    // Only IDs present in both sets are written, each as the source value string.
                    if (destParamSet.Contains(parameterID))
                      HelperMethods.SetParameterStringValue(destParamSet, parameterID, srcParamSet[index].Value);
                  }
                }
              }
            }
          }
        }
        error = String.Empty;
        return 0;
      }
      catch (Exception)
      {
        // Any exception during the copy is reported as code 1 with the destination object name.
        error = "Unable to modify host parameter set for axis object " + destAxis.MetaObject.Name;
        return 1;
      }
      finally
      {
        // This runs after both success and failure, so values written before an exception are
        // still committed when the object is marked for modification.
        if (metaObjectToModify != null)
        {
          if (metaObjectToModify.IsToModify)
            SystemInstances.ObjectMgr.SetObject(metaObjectToModify, true, null);
        }
      }
    }

    /// <summary>
    /// Maps 45001 to 0, 45002 to 1, 45000 to 2 and 45003 to 3; any other device type gives -1,
    /// which PopulateParameterSections turns into an empty section list.
    /// </summary>
    public static int GetAxisTypeFromDeviceType(int deviceType)
    {
      int axisType = -1;
      switch (deviceType)
      {
        case 45001: // Continuous
          axisType = 0;
          break;
        case 45002: // Stepper
          axisType = 1;
          break;
        case 45000: // Virtual
          axisType = 2;
          break;
        case 45003: // Remote
          axisType = 3;
          break;
      }
      return axisType;
    }

    /// <summary>
    /// Part sections add their SubsetSelection keys whose value is true, Full sections only raise a
    /// per-category flag, and None sections add nothing.
    /// </summary>
    private static List<long> GetSectionParameters(IEnumerable<IHostParameterSection> sections, IParameterSet5 hostParamSet  )
    {
      List<long> parameterIDs = new List<long>();
      bool cloneGeneral = false, cloneFeedbackScaling = false, cloneProfilesStopping = false, ClonePositionControlLoop = false;
      foreach (IHostParameterSection section in sections)
      {
        if(section.Selection == HostParameterSelection.Part)
        {
          foreach (KeyValuePair<long, bool> p in section.SubsetSelection.Where(p => p.Value))
            parameterIDs.Add(p.Key);
        }
        else if (section.Selection == HostParameterSelection.Full)
        {
          switch (section.Category)
          {
            case ParameterCategory.General:
              cloneGeneral = true;
              break;
            case ParameterCategory.FeedbackScaling:
              cloneFeedbackScaling = true;
              break;
            case ParameterCategory.ProfilesStopping:
              cloneProfilesStopping = true;
              break;
            case ParameterCategory.PositionControlLoop:
              ClonePositionControlLoop = true;
              break;
          }
        }       
      }

      // Flags are resolved against the source set only when at least one section is Full, so a
      // Part-only selection returns just the subset IDs.
      if (cloneGeneral || cloneFeedbackScaling || cloneProfilesStopping || ClonePositionControlLoop)
      {
        //LEGACY FILTERFLAG HANDLING (PLCopen axis parameter metadata hardcoded in ParameterSet.xml) 
        //for backwards compatibility
        bool hardcodedParameters = false;
        // Marks where the Part IDs end, so a legacy fallback drops only the flag-derived IDs
        // appended after them.
        int partCount = parameterIDs.Count;
        for (int index = 0; index < hostParamSet.Count; index++)
        {
          // A single parameter without filter flags switches to the fixed ID lists; IDs already
          // collected from flags are discarded.
          if(hostParamSet[index].FilterFlags == null ||  hostParamSet[index].FilterFlags.Length == 0)
          {
            hardcodedParameters = true;
            break;
          }

          // Only the first filter flag is read, and a parameter whose flag names an unselected or
          // unknown section is ignored.
          switch (hostParamSet[index].FilterFlags[0])
          {
            case "GeneralSection":
              if (cloneGeneral)
                parameterIDs.Add(Int64.Parse(hostParamSet[index].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture));
              break;
            case "FeedbackScalingSection":
              if (cloneFeedbackScaling)
                parameterIDs.Add(Int64.Parse(hostParamSet[index].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture));
              break;
            case "ProfilesStoppingSection":
              if (cloneProfilesStopping)
                parameterIDs.Add(Int64.Parse(hostParamSet[index].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture));
              break;
            case "PositionControlLoopSection":
              if (ClonePositionControlLoop)
                parameterIDs.Add(Int64.Parse(hostParamSet[index].Identifier, NumberStyles.Number, CultureInfo.CurrentUICulture));
              break;
          }
        }
        if (hardcodedParameters)
        {
          // For example, 3 Part IDs followed by 5 flag IDs gives RemoveRange(3, 5), keeping the
          // Part IDs before the fixed lists are appended.
          parameterIDs.RemoveRange(partCount, parameterIDs.Count - partCount);
          if (cloneGeneral)
            parameterIDs.AddRange(GetSectionParametersLegacy(ParameterCategory.General));
          if(cloneFeedbackScaling)
            parameterIDs.AddRange(GetSectionParametersLegacy(ParameterCategory.FeedbackScaling));
          if (cloneProfilesStopping)
            parameterIDs.AddRange(GetSectionParametersLegacy(ParameterCategory.ProfilesStopping));
          if (ClonePositionControlLoop)
            parameterIDs.AddRange(GetSectionParametersLegacy(ParameterCategory.PositionControlLoop));
        }
      }      
      return parameterIDs;
    }

    /// <summary>
    /// Each offset is added to 450000000. For General, offsets 0–3, 38, 42–43 and 52–53 give
    /// 450000000–450000003, 450000038, 450000042, 450000043, 450000052 and 450000053, the last of
    /// which is in ExcludedParameters and is never written.
    /// </summary>
    private static IEnumerable<long> GetSectionParametersLegacy(ParameterCategory category)
    {
      List<long> parameters = new List<long>();
      List<int> paramsList = new List<int>();
      switch (category)
      {
        case ParameterCategory.General:
          paramsList.AddRange(Enumerable.Range(0, 4));
          paramsList.Add(38);
          paramsList.AddRange(Enumerable.Range(42, 2));
          paramsList.AddRange(Enumerable.Range(52, 2));
          break;
        case ParameterCategory.FeedbackScaling:
          // Range(4, 9) gives offsets 4–12, and offsets 10001–10006 become IDs
          // 450010001–450010006.
          paramsList.AddRange(Enumerable.Range(4, 9));
          paramsList.AddRange(new int[] { 15, 37, 38, 47, 50, 51, 10001, 10002, 10003, 10004, 10005, 10006 }.ToList());
          break;
        case ParameterCategory.ProfilesStopping:
          paramsList.AddRange(new int[] { 13, 16, 17, 34, 35, 41, 48, 49 }.ToList());
          // Range(21, 11) adds offsets 21–31.
          paramsList.AddRange(Enumerable.Range(21, 11));
          break;
        case ParameterCategory.PositionControlLoop:
          paramsList.AddRange(new int[] { 32, 33, 36, 45 });
          break;
        // An unknown category yields an empty sequence.
        default:
          break;
      }
      foreach (int paramNum in paramsList)
        parameters.Add(450000000 + paramNum);
      return parameters;
    }
  }
}
