using _3S.ElreVia.VisualElem;
namespace PELTELOR.ElreVia.VisualElem
{
 /// <summary>
 /// This class holds general Constants for the VisualElem- and the LibraryComponent.
 /// </summary>
 public abstract class Constants
 {
  #region Names of dynamic generated elements
  /// <summary>
  /// Constant for the name of the function blocks extension.
  /// </summary>
  public const string  VISU_LOGIN_FB_EXTENSION        = "__loginvis";

  /// <summary>
  /// Constant for the name of the function blocks extension.
  /// </summary>
  public static string VISU_FB_EXTENSION              = "__vis";

  /// <summary>
  /// Constant for the name extension of the dialog structure.
  /// </summary>
  public static string DIALOG_STRUCT_EXTENSION        = "_VISU_STRUCT";
  #endregion

  /// <summary>
  /// The value of the attribute explicit_init_exit_handling that generated visualization blocks carry: the key under
  /// which the compiler calls their FB_Init and FB_Exit explicitly (from compiler version 3.5.6 on).
  /// </summary>
  public static string VisuGeneratedExplicitInitExitKeyCmpVerDependent = "VisuGenerated";
 }
}
