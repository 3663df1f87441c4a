using _3S.ElreVia.Core.LanguageModel;
// using _3S.ElreVia.Core.Variables; (host namespace that nothing here uses; the stand-in has no type in it)
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.PropertyView;
using PELTELOR.ElreVia.VisualElemRepository;
using System.Security.Permissions;
using System.Windows.Forms;
using _3S.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// known categories
    /// </summary>
    internal static class CategoryUtils
    {
        /// <summary>
        /// Root Category for Hotkeys
        /// </summary>
        internal static string HotkeysRootCategory
        {
            // Falls back to fixed category names when the repository does not implement
            // IVisualElementRepository5.
            get
            {
                var repository = Repository;
                return repository == null ? "Input" : repository.PredefinedCategories.HotkeyRootCategory;
            }
        }

        /// <summary>
        /// Category for configured input actions
        /// </summary>
        internal static string ConfiguredInputActionsCategory
        {
            get
            {
                var repository = Repository;
                return repository == null ? "Input|Simple|Standard" : repository.PredefinedCategories.ConfiguredInputActionsCategory;
            }
        }

        private static IVisualElementRepository5 Repository
        {
            get
            {
                return APEnvironment.VisualElementRepository as IVisualElementRepository5;
            }
        }
    }

}
