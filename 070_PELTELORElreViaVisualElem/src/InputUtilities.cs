/*
 * Static helpers for visual elements and dialogs. They create an element from an installed element
 * type, find frames in a visualization, and check a keypad expression against a dialog's input
 * variables. They also convert stored dialog references, load the dialog and user management
 * placeholder libraries for the owning application, and read a dialog's input variables. Element
 * lists are flattened through a wrapper where possible, with the raw list as fallback. Both
 * library loaders find the application by walking up the object's parent chain.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Text;
using System.Collections;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualElemRepository;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.VisualObject;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
 internal abstract class InputUtilities
 {
  public const string SetVisuIndexMethod          = "SETVISUINDEX";
  public const string GetVisuIndexMethod          = "GetVisuIndex";
  public const string VisualizationCountProperty  = "VisualizationCount";


  internal static IVisualElem GetObjectByType(string stElemType, string stSubElem, string stIdentifier, Guid owningObjectGuid, bool bInitByDefault)
  {
   // An element type that is not installed raises an ArgumentException whose message is built from
   // a localized pattern.
   IVisualElementIdentification id = APEnvironment.VisualElementRepository.FindInstalledElement(stElemType);
   if (id == null)
    // element not installed
    throw new ArgumentException(string.Format(((IEngine)APEnvironment.Engine).ResourceManager.GetString(typeof(Strings), "ElementNotInstalled_Pattern"), stElemType));

   SubElementType subElementType = null;
   // A SubElementType is only created when the installed type declares sub element types.
   // Otherwise stSubElem is ignored and null is passed on.
   if (id.SubElementTypes.Length > 0)
    subElementType = new SubElementType(id.SubElementMember, stSubElem);

   IVisualElem visuelem                 = APEnvironment.CreateGenericVisualElem();
   // The element is initialised by type name through the repository variant of the init data,
   // which carries no signature.
   IVisualElemInitData initData         = new VisualElemInitDataWithRepository(id.TypeName, stIdentifier, owningObjectGuid, bInitByDefault, subElementType);
   visuelem.Init(initData);
   return visuelem;
  }

  internal static bool IsVisuContainingAFrame(int iProjectHandle, Guid gdObject)
  {
   IVisualObject vo = (IVisualObject)APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, gdObject).Object;
   // Returns true at the first frame found, searching the flattened list so that nested elements
   // are included when flattening works.
   foreach (IVisualElem elem in GetElementListFlatIfPossible(vo))
   {
    if (elem.IsFrame)
     return true;
   }
   return false;
  }

  public static IEnumerable GetElementListFlatIfPossible(IVisualObject vo)
  {
   if (vo == null)
    throw new ArgumentNullException("vo");

   // Any exception from creating or initialising the flat wrapper falls back to the unflattened
   // element list of the object.
   try
   {
    IFlatVisualElementList  flatElementWrapper = APEnvironment.CreateFlatVisualElementWrapper();
    flatElementWrapper.Initialize(vo.VisualElemList);
    return flatElementWrapper;
   }
   catch
   {
    //
    // There must be an old visualisation without hierarchical orgnisation of the
    // elements or an error in the datastructure.
    return vo.VisualElemList;
   }
  }

  /// <summary>
  /// A hidden optional input variable in the keypad is not supported.
  /// </summary>
  /// <param name="stExpression">expression of an output variable</param>
  /// <param name="inputVars">input variables of the selected dialog</param>
  /// <returns>error message if the expression is part of an input variable.</returns>
  internal static string GetOptionalInputVariableErrorMsg(string stExpression, IVisualInterfaceVariable[] inputVars)
  {
   try
   {
    // The expression is upper-cased before scanning. Only the first token is read, so only a
    // leading identifier is compared against the input variables.
    IScanner scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner(stExpression.ToUpperInvariant(), false, false, false, false);
    IToken token;
    if (scanner.GetNext(out token) == TokenType.Identifier)
    {
     // check if identifier is part of an input variable of the selected dialog.
     foreach (IVisualInterfaceVariable inputVar in inputVars)
     {
      // The comparison ignores case, so a variable named Value matches a token VALUE.
      if (String.Compare(inputVar.Name, scanner.GetTokenText(token), StringComparison.OrdinalIgnoreCase) == 0)
       return string.Format(PELTELOR.ElreVia.VisualElem.Strings.ExpressionPartOfInputVar, inputVar.Name);
     }
    }
    return null;
   }
   catch (Exception ex)
   {
    // Any failure, including one caused by a null expression or a null variable array, is written
    // to debug output and treated as no error.
    Debug.WriteLine(ex);
    return null;
   }
  }


  internal static void ConvertOldReferencesDuringLoad(string stDialogOld, ref string stDialog)
  {
   // Conversion only happens when no new value exists yet and an old one does. Otherwise stDialog
   // keeps its value.
   if (stDialog == null && stDialogOld != null)
   {
    //
    // old file exists
    // split for PlcContainerExt.VisuContainerExt.Visu
    string[] stParts = stDialogOld.Split('.');
    // Example: "A.B.C" becomes "C", while "A.B" or "A.B.C.D" is kept whole.
    if (stParts.Length == 3)
     // keep only Visualizations
     stDialog = stParts[2];
    else
     stDialog = stDialogOld;
   }
  }

  public static void AddVisuDialogsLibrary(int nProjectHandle, Guid gdObject)
  {
   IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
   Guid gdApp = Guid.Empty;
   // The walk starts at the parent, so the object itself is never taken as the application. If no
   // ancestor is an application object, gdApp stays Guid.Empty.
   while (moStub.ParentObjectGuid != Guid.Empty)
   {
    moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moStub.ParentObjectGuid);

    if (typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
    {
     gdApp = moStub.ObjectGuid;
     break;
    }
   }
   string stLibParameters = "VisuDialogs, * (System)";
   // The last argument is false here. AddVisuUserMgmtLibrary passes true for it, along with a
   // different category and parameter string.
   APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuDialogs", // categories to load
    stLibParameters,                                                 // parameters
    nProjectHandle,                                                  // handle of the project
    gdApp,                                                           // tagret guid
    Guid.Empty,                                                      // global guid
    false);                                                          // load
  }

  public static void AddVisuUserMgmtLibrary(int nProjectHandle, Guid gdObject)
  {
   IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
   Guid gdApp = Guid.Empty;
   while (moStub.ParentObjectGuid != Guid.Empty)
   {
    moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, moStub.ParentObjectGuid);

    if (typeof(IApplicationObject).IsAssignableFrom(moStub.ObjectType))
    {
     gdApp = moStub.ObjectGuid;
     break;
    }
   }
   string stLibParameters = "VisuUserMgmt, * (System)";
   APEnvironment.LibraryLoader.LoadPlaceholderLibrary("VisuUserManagement",       // categories to load
    stLibParameters,                                     // parameters
    nProjectHandle,                                      // handle of the project
    gdApp,                                               // tagret guid
    Guid.Empty,                                          // global guid
    true);                                               // load
  }

  #region Numpad and Keypad

  /// <summary>
  /// Only stubs whose visual property marks them as a visualization are compared. The first
  /// visualization whose name matches ends the search. Null is returned when none matches.
  /// </summary>
  private static IVisualInterfaceVariable[] GetNumpadKeypadParameters(IMetaObjectStub[] visus, string stDialog, int iProjectHandleApplication, Guid gdApplication, bool bCheckFullVisuName)
  {
   IVisualInterfaceVariable[] inputVars = null;
   foreach (IMetaObjectStub visu in visus)
   {
    IVisualProperty prop = visu.GetProperty(Utilities.VisualPropertyGuid) as IVisualProperty;
    if (prop != null && VisualUsageType.Visualization == prop.UsageType)
    {
     string stName = null;
     // The comparison uses either the full visualization name, built against the given
     // application, or just the stub's own name.
     if (bCheckFullVisuName)
      stName = Utilities.GetFullVisuname(visu, iProjectHandleApplication, gdApplication);
     else
      stName = visu.Name;

     if (stDialog.Equals(stName))
     {
      IMetaObject vo = APEnvironment.ObjectMgr.GetObjectToRead(visu.ProjectHandle, visu.ObjectGuid);
      IVisualInterfaceService2 srv = APEnvironment.CreateVisualInterfaceService();
      srv.Initialize((IVisualObject)vo.Object);
      // Only the input variables of the matched visualization's interface are requested.
      inputVars = srv.GetVariables(GetVariablesRequest.IncludeInVariables);
      break;
     }
    }
   }
   return inputVars;
  }

  internal static IVisualInterfaceVariable[] GetNumpadKeypadParameters(string stDialog, int iProjectHandleApplication, Guid gdApplication)
  {
   IVisualInterfaceVariable[] inputVars = null;

   IMetaObjectStub[] visus = Utilities.GetAllVisualizationStubs();
   inputVars = GetNumpadKeypadParameters(visus, stDialog, iProjectHandleApplication, gdApplication, true);

   // A second pass over the same stubs compares plain names when no full name matched.
   if (inputVars == null)
    // try again with old name only
    inputVars = GetNumpadKeypadParameters(visus, stDialog, iProjectHandleApplication, gdApplication, false);

   return inputVars;
  }
  #endregion
 }
}
