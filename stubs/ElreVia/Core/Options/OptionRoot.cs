// Stand-in for the host platform: the roots of the option tree.
namespace _3S.ElreVia.Core.Options
{
    public enum OptionRoot
    {
        User,
        Machine,
        Project,
        LanguageIndependent,
        UserOptions = User,
        CurrentUser,
        LocalMachine,
        UserPerDevice,
        Application,
        ApplicationOptions = Application,
        /// <summary>The options stored with the primary project.</summary>
        ProjectOptions = Project,
        USER = User,
        /// <summary>The options of the settings pages (the options dialog).</summary>
        Settings,
        /// <summary>The options of the plug-ins.</summary>
        Plugin,
        /// <summary>The options of every user of the machine.</summary>
        Global,
        /// <summary>The options of the whole installation.</summary>
        System,
        /// <summary>The options of the user's workspace (every project).</summary>
        Workspace,
        /// <summary>The options of the environment's views (a page in the options dialog).</summary>
        EnvironmentViews,
        /// <summary>The programming settings (the options dialog's Programming branch).</summary>
        Programming,
        UserSettings = User,
        UserConfiguration = User,
        CurrentMachine = Machine,
    }
}
