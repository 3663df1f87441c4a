// Stand-in for the host platform: the shortcuts to the host's services, each the system instance
// that the component manager holds.
using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Host;

namespace _3S.ElreVia.Core
{
    public static class SystemInstances
    {
        private static IWinFormWrapper s_frameForm;

        public static IEngine Engine => ComponentManager.Singleton.GetSystemInstance<IEngine>();

        public static IEngine EngineOrNull => ComponentManager.Singleton?.TryGetSystemInstance<IEngine>();

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static IObjectManager ObjectMgrOrNull => ComponentManager.Singleton?.TryGetSystemInstance<IObjectManager>();

        public static IOnlineManager OnlineMgr => ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();

        public static IOnlineManager OnlineMgrOrNull => ComponentManager.Singleton?.TryGetSystemInstance<IOnlineManager>();

        public static ILanguageModelManager LanguageModelMgr => ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        public static ILanguageModelManager LanguageModelMgrOrNull => ComponentManager.Singleton?.TryGetSystemInstance<ILanguageModelManager>();

        public static ICompilerVersionManager CompilerVersionMgr => ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager>();

        public static IOptionStorage OptionStorage => ComponentManager.Singleton.GetSystemInstance<IOptionStorage>();

        public static IMessageStorage MessageStorage => ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();

        public static ITargetSettingsManager TargetSettingsMgr => ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();

        public static IMessageService5 MessageService => Engine.MessageService as IMessageService5;

        public static IWinFormWrapper FrameForm => s_frameForm ?? (s_frameForm = new FrameFormWrapper());
    }
}
