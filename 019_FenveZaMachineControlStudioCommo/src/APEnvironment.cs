/*
 * Gives the program's parts one static place to reach the host's shared services. Most services
 * come as a pair of properties over one private field: the plain property looks the service up
 * through ComponentManager.Singleton.GetSystemInstance, the OrNull property through
 * TryGetSystemInstance, and whichever lookup first returns an instance fills the field for both.
 * The Is...Available flags read the OrNull properties, so checking availability also caches a
 * service once it exists. The command manager, frame and primary project are not stored; they are
 * read again from the engine on each call.
 */
using System;
using System.Windows.Forms;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.TargetSettings;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.LanguageModelUtilities;
using _3S.ElreVia.ProjectLocalization;
using _3S.ElreVia.Refactoring;

using FenveZa.MachineControlStudio.AutoCode;

using Core = _3S.ElreVia.Core;

namespace FenveZa.MachineControlStudio.Common
{
	public static class APEnvironment
	{
		/// <summary>The common texts of the program's parts.</summary>
		public static MCSResources MCSResources { get; } = new MCSResources();

		/// <summary>
		/// Caches for the property pairs below. Each starts null and is set by the first getter
		/// whose lookup returns an instance. From then on both getters of that pair return the
		/// stored object without a further lookup.
		/// </summary>
		private static IAutoCodeManager  _autoCodeManager;
		private static ICompilerVersionManager6 _compilerVersionManager;
		private static IDeviceManager10 _deviceManager;
		private static IEngine10 _engine;
		private static IFeatureSettingsManager _featureSettingsManager;
		private static ILanguageModelManager28 _languageModelManager;
		private static ILanguageModelUtilities2 _languageModelUtilities;
		private static ILocalizationManager _localizationManager;
		private static FenveZa.Elrevia.Customisation.MessageDialogs.IMessageDialogManager _messageDialogManager;
		private static IMessageStorage3 _messageStorage;
		private static IObjectManager22 _objectManager;
		private static _3S.ElreVia.Core.Online.IOnlineManager13 _onlineManager;
		private static IOptionStorage4 _optionStorage;
		private static IRefactoringService _refactoringService;
		private static _3S.ElreVia.Core.TargetSettings.ITargetSettingsManager2 _targetSettingsManager;
		private static IRemoteAxisControllerManager _remoteAxisControllerManager;
		private static FenveZa.Elrevia.Customisation.OperationMonitor.IOperationManager _operationManager;
		private static IDeviceController3 _deviceController;

		/// <summary>
		/// Public and writable by any caller. Nothing in this class sets it; InCanaryOrDebugMode
		/// reads it.
		/// </summary>
		public static bool InCanaryMode;
		/// <summary>
		/// Not assigned in this class, so it holds null until other code stores a control in it.
		/// </summary>
		public static Control StatusBar;

		/// <summary>
		/// The ?? assignment runs the lookup only while the field is null. After a non-null result,
		/// every later call returns the stored instance without asking ComponentManager again.
		/// </summary>
		public static IAutoCodeManager AutoCodeManager => _autoCodeManager ?? (_autoCodeManager = ComponentManager.Singleton.GetSystemInstance<IAutoCodeManager>());
		/// <summary>
		/// Uses TryGetSystemInstance, so callers get null while the component is missing. A null
		/// result leaves the field null and the next call looks again. The same rule holds for
		/// every OrNull property below.
		/// </summary>
		public static IAutoCodeManager AutoCodeManagerOrNull => _autoCodeManager ?? (_autoCodeManager = ComponentManager.Singleton.TryGetSystemInstance<IAutoCodeManager>());
		/// <summary>
		/// Throws NullReferenceException with a readable message when CommandManagerOrNull yields
		/// null. That happens either because the engine is null or because its command manager is
		/// not an ICommandManager12.
		/// </summary>
		public static Core.ICommandManager12 CommandManager => CommandManagerOrNull ?? throw new NullReferenceException("Command Manager is not available.");
		/// <summary>
		/// Not cached: it is read from Engine again on each call. It goes through Engine, not
		/// EngineOrNull, so it uses the GetSystemInstance lookup. The ?. only guards a null engine,
		/// and the as cast turns a command manager of another type into null.
		/// </summary>
		public static Core.ICommandManager12 CommandManagerOrNull => Engine?.CommandManager as Core.ICommandManager12;
		public static ICompilerVersionManager6 CompilerVersionMgr => _compilerVersionManager ?? (_compilerVersionManager = ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>());
		public static ICompilerVersionManager6 CompilerVersionMgrOrNull => _compilerVersionManager ?? (_compilerVersionManager = ComponentManager.Singleton.TryGetSystemInstance<ICompilerVersionManager6>());
		public static IDeviceManager10 DeviceManager => _deviceManager ?? (_deviceManager = ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>());
		public static IDeviceManager10 DeviceManagerOrNull => _deviceManager ?? (_deviceManager = ComponentManager.Singleton.TryGetSystemInstance<IDeviceManager10>());
		/// <summary>
		/// CommandManagerOrNull, Frame and PrimaryProject all start from this property, so
		/// resolving the engine here is the first step of each of them.
		/// </summary>
		public static IEngine10 Engine => _engine ?? (_engine = ComponentManager.Singleton.GetSystemInstance<IEngine10>());
		/// <summary>
		/// IsEngineAvailable reads this property, so an availability check uses
		/// TryGetSystemInstance and caches the engine for Engine as well.
		/// </summary>
		public static IEngine10 EngineOrNull => _engine ?? (_engine = ComponentManager.Singleton.TryGetSystemInstance<IEngine10>());
		public static IFeatureSettingsManager FeatureSettingsMgr => _featureSettingsManager ?? (_featureSettingsManager = ComponentManager.Singleton.GetSystemInstance<IFeatureSettingsManager>());
		public static IFeatureSettingsManager FeatureSettingsMgrOrNull => _featureSettingsManager ?? (_featureSettingsManager = ComponentManager.Singleton.TryGetSystemInstance<IFeatureSettingsManager>());
		/// <summary>
		/// Read from the engine again on each call. It is null when the engine is null or when its
		/// frame is not an IFrame17.
		/// </summary>
		public static IFrame17 Frame => Engine?.Frame as IFrame17;
		/// <summary>
		/// Not a stored value: each check goes through Engine and its CommandManager again.
		/// </summary>
		public static bool IsCommandManagerAvailable => CommandManagerOrNull != null;
		public static bool IsCompilerVersionMgrAvailable => CompilerVersionMgrOrNull != null;

		/// <summary>Indicates whether the engine instance is available.</summary>
		public static bool IsEngineAvailable => EngineOrNull != null;

		/// <summary>Indicates whether the FeatureSettingsManager instance is available.</summary>
		public static bool IsFeatureSettingsMgrAvailable => FeatureSettingsMgrOrNull != null;

		/// <summary>Indicates whether the LanguageModelManager instance is available.</summary>
		public static bool IsLanguageModelMgrAvailable => LanguageModelMgrOrNull != null;

		/// <summary>Indicates whether the LanguageModelUtilities instance is available.</summary>
		public static bool IsLanguageModelUtilitiesAvailable => LanguageModelUtilitiesOrNull != null;

		/// <summary>Indicates whether the LocalizationManager instance is available.</summary>
		public static bool IsLocalizationManagerAvailable => LocalizationManagerOrNull != null;

		/// <summary>Indicates whether the MessageDialogManager instance is available.</summary>
		public static bool IsMessageDialogManagerAvailable => MessageDialogManagerOrNull != null;

		/// <summary>Indicates whether the MessageStorage instance is available.</summary>
		public static bool IsMessageStorageAvailable => MessageStorageOrNull != null;

		/// <summary>Indicates whether the ObjectMgr instance is available.</summary>
		public static bool IsObjectMgrAvailable => ObjectMgrOrNull != null;

		/// <summary>Indicates whether the OnlineMgr instance is available.</summary>
		public static bool IsOnlineMgrAvailable => OnlineMgrOrNull != null;

		/// <summary>Indicates whether the OptionStorageManager instance is available.</summary>
		public static bool IsOptionStorageAvailable => OptionStorageOrNull != null;

		/// <summary>Indicates whether the RefactoringService instance is available.</summary>
		public static bool IsRefactoringServiceAvailable => RefactoringServiceOrNull != null;

		/// <summary>
		/// Forwards to IsTargetSettingsManagerAvailable, so the old and new names give the same
		/// answer.
		/// </summary>
		[Obsolete("Use IsTargetSettingsManagerAvailable")]
		public static bool IsTargetSettingsMgrAvailable => IsTargetSettingsManagerAvailable;
		/// <summary>
		/// Reads TargetSettingsMgrOrNull, so a true result also leaves the settings manager cached
		/// for TargetSettingsMgr.
		/// </summary>
		public static bool IsTargetSettingsManagerAvailable => TargetSettingsMgrOrNull != null;

		/// <summary>
		/// The remaining pairs follow the same rule. The plain getter and its OrNull twin share one
		/// field, so a service found through either is returned by both from then on.
		/// </summary>
		public static ILanguageModelManager28 LanguageModelMgr => _languageModelManager ?? (_languageModelManager = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager28>());
		public static ILanguageModelManager28 LanguageModelMgrOrNull => _languageModelManager ?? (_languageModelManager = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelManager28>());
		public static ILanguageModelUtilities2 LanguageModelUtilities => _languageModelUtilities ?? (_languageModelUtilities = ComponentManager.Singleton.GetSystemInstance<ILanguageModelUtilities2>());
		public static ILanguageModelUtilities2 LanguageModelUtilitiesOrNull => _languageModelUtilities ?? (_languageModelUtilities = ComponentManager.Singleton.TryGetSystemInstance<ILanguageModelUtilities2>());
		public static ILocalizationManager LocalizationManager => _localizationManager ?? (_localizationManager = ComponentManager.Singleton.GetSystemInstance<ILocalizationManager>());
		public static ILocalizationManager LocalizationManagerOrNull => _localizationManager ?? (_localizationManager = ComponentManager.Singleton.TryGetSystemInstance<ILocalizationManager>());
		public static FenveZa.Elrevia.Customisation.MessageDialogs.IMessageDialogManager MessageDialogManager => _messageDialogManager ?? (_messageDialogManager = ComponentManager.Singleton.GetSystemInstance<FenveZa.Elrevia.Customisation.MessageDialogs.IMessageDialogManager>());
		public static FenveZa.Elrevia.Customisation.MessageDialogs.IMessageDialogManager MessageDialogManagerOrNull => _messageDialogManager ?? (_messageDialogManager = ComponentManager.Singleton.TryGetSystemInstance<FenveZa.Elrevia.Customisation.MessageDialogs.IMessageDialogManager>());
		public static IMessageStorage3 MessageStorage => _messageStorage ?? (_messageStorage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage3>());
		public static IMessageStorage3 MessageStorageOrNull => _messageStorage ?? (_messageStorage = ComponentManager.Singleton.TryGetSystemInstance<IMessageStorage3>());
		public static IObjectManager22 ObjectMgr => _objectManager ?? (_objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager22>());
		public static IObjectManager22 ObjectMgrOrNull => _objectManager ?? (_objectManager = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager22>());
		public static _3S.ElreVia.Core.Online.IOnlineManager13 OnlineMgr => _onlineManager ?? (_onlineManager = ComponentManager.Singleton.GetSystemInstance<_3S.ElreVia.Core.Online.IOnlineManager13>());
		public static _3S.ElreVia.Core.Online.IOnlineManager13 OnlineMgrOrNull => _onlineManager ?? (_onlineManager = ComponentManager.Singleton.TryGetSystemInstance<_3S.ElreVia.Core.Online.IOnlineManager13>());
		public static IOptionStorage4 OptionStorage => _optionStorage ?? (_optionStorage = ComponentManager.Singleton.GetSystemInstance<IOptionStorage4>());
		public static IOptionStorage4 OptionStorageOrNull => _optionStorage ?? (_optionStorage = ComponentManager.Singleton.TryGetSystemInstance<IOptionStorage4>());
		/// <summary>
		/// Follows Engine, then Projects, then PrimaryProject. Any null link, or a primary project
		/// that is not an IProject5, gives null. Because nothing is cached, a change of primary
		/// project shows up on the next read.
		/// </summary>
		public static Core.IProject5 PrimaryProject => Engine?.Projects?.PrimaryProject as Core.IProject5;
		/// <summary>
		/// Gives -1 when there is no usable primary project. In that case PrimaryProject is null
		/// and the ?? falls back to -1; otherwise the project's own Handle is returned.
		/// </summary>
		public static int PrimaryProjectHandle => PrimaryProject?.Handle ?? -1;
		public static IRefactoringService RefactoringService => _refactoringService ?? (_refactoringService = ComponentManager.Singleton.GetSystemInstance<IRefactoringService>());
		public static IRefactoringService RefactoringServiceOrNull => _refactoringService ?? (_refactoringService = ComponentManager.Singleton.TryGetSystemInstance<IRefactoringService>());
		public static _3S.ElreVia.Core.TargetSettings.ITargetSettingsManager2 TargetSettingsMgr => _targetSettingsManager ?? (_targetSettingsManager = ComponentManager.Singleton.GetSystemInstance<_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager2>());
		public static _3S.ElreVia.Core.TargetSettings.ITargetSettingsManager2 TargetSettingsMgrOrNull => _targetSettingsManager ?? (_targetSettingsManager = ComponentManager.Singleton.TryGetSystemInstance<_3S.ElreVia.Core.TargetSettings.ITargetSettingsManager2>());
		public static IRemoteAxisControllerManager RemoteAxisControllerManager => _remoteAxisControllerManager ?? (_remoteAxisControllerManager = ComponentManager.Singleton.GetSystemInstance<IRemoteAxisControllerManager>());
		public static IRemoteAxisControllerManager RemoteAxisControllerManagerOrNull => _remoteAxisControllerManager ?? (_remoteAxisControllerManager = ComponentManager.Singleton.TryGetSystemInstance<IRemoteAxisControllerManager>());
		public static FenveZa.Elrevia.Customisation.OperationMonitor.IOperationManager OperationManager => _operationManager ?? (_operationManager = ComponentManager.Singleton.GetSystemInstance<FenveZa.Elrevia.Customisation.OperationMonitor.IOperationManager>());
		public static FenveZa.Elrevia.Customisation.OperationMonitor.IOperationManager OperationManagerOrNull => _operationManager ?? (_operationManager = ComponentManager.Singleton.TryGetSystemInstance<FenveZa.Elrevia.Customisation.OperationMonitor.IOperationManager>());
		public static IDeviceController3 DeviceController => _deviceController ?? (_deviceController = ComponentManager.Singleton.GetSystemInstance<IDeviceController3>());
		public static IDeviceController3 DeviceControllerOrNull => _deviceController ?? (_deviceController = ComponentManager.Singleton.TryGetSystemInstance<IDeviceController3>());

		/// <summary>
		/// Reads InCanaryMode alone, so it always has exactly that field's value.
		/// </summary>
		public static bool InCanaryOrDebugMode => InCanaryMode;

		/// <summary>
		/// The main window, as owner of the dialogs the parts show.
		/// </summary>
		public static _3S.ElreVia.Core.ComponentModel.IWinFormWrapper FrameForm => SystemInstances.FrameForm;
	}
}
