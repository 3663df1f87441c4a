/*
 * Delays a subclass's setup until the host services it asks for exist. The constructor turns
 * WaitFor into flags, then either initializes at once or subscribes to the instance factory's
 * SystemInstanceCreated event and checks again on each new instance. Once every requested service
 * is present, the handler unsubscribes and calls OnInitialize. When the frame was requested, it
 * first waits for the engine's UIReady event.
 */
using System;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;

using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.Common
{
	public abstract class SystemInstanceEventHandlerBase
	{
		private bool _waitForDeviceManager;

		private bool _waitForEngine;

		private bool _waitForFrame;

		private bool _waitForLanguageModelManager;

		private bool _waitForObjectManager;

		private bool _waitForOnlineManager;

		/// <summary>
		/// The frame flag is not checked here. Waiting for the frame is done by the UIReady step
		/// once this property turns true.
		/// </summary>
		private bool SystemInstancesReady
		{
			get
			{
				if (_waitForDeviceManager && !CoreHelper.IsDeviceManagerAvailable())
				{
					return false;
				}
				if (_waitForEngine && !CoreHelper.IsEngineAvailable())
				{
					return false;
				}
				if (_waitForLanguageModelManager && !CoreHelper.IsLanguageModelManagerAvailable())
				{
					return false;
				}
				if (_waitForObjectManager && !CoreHelper.IsObjectManagerAvailable())
				{
					return false;
				}
				if (_waitForOnlineManager && !CoreHelper.IsOnlineManagerAvailable())
				{
					return false;
				}
				return true;
			}
		}

		protected bool IsInitialized { get; set; }

		protected abstract SystemInstanceFlags WaitFor { get; }

		protected SystemInstanceEventHandlerBase()
		{
			// WaitFor is virtual and read here in the base constructor, before the subclass
			// constructor body runs, so it must not depend on subclass fields set there. If
			// everything is already ready, OnInitialize also runs before that body.
			SetFlags();
			if (SystemInstancesReady)
			{
				InstanceFactory_SystemInstanceCreated(this, EventArgs.Empty);
				return;
			}
			ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated += InstanceFactory_SystemInstanceCreated;
		}

		private void Engine_UIReady()
		{
			_3S.ElreVia.Core.SystemInstances.Engine.UIReady -= Engine_UIReady;
			Initialize();
		}

		private void InstanceFactory_SystemInstanceCreated(object sender, EventArgs e)
		{
			if (SystemInstancesReady)
			{
				// Removing the handler here stops later instance creations from starting a second
				// initialization.
				ComponentManager.Singleton.InstanceFactory.SystemInstanceCreated -= InstanceFactory_SystemInstanceCreated;
				if (_waitForFrame)
				{
					_3S.ElreVia.Core.SystemInstances.Engine.UIReady += Engine_UIReady;
				}
				else
				{
					Initialize();
				}
			}
		}

		private void Initialize()
		{
			OnInitialize();
			// Set only after OnInitialize returns, so it is still false while OnInitialize runs
			// and stays false if it throws.
			IsInitialized = true;
		}

		protected virtual void OnInitialize()
		{
		}

		private void SetFlags()
		{
			_waitForDeviceManager = WaitFor.HasFlag(SystemInstanceFlags.WaitForDeviceManager);
			// WaitForFrame also means waiting for the engine, because the UIReady event used for
			// the frame is raised by the engine.
			_waitForEngine = WaitFor.HasFlag(SystemInstanceFlags.WaitForEngine) || WaitFor.HasFlag(SystemInstanceFlags.WaitForFrame);
			_waitForFrame = WaitFor.HasFlag(SystemInstanceFlags.WaitForFrame);
			_waitForLanguageModelManager = WaitFor.HasFlag(SystemInstanceFlags.WaitForLanguageModelManager);
			_waitForObjectManager = WaitFor.HasFlag(SystemInstanceFlags.WaitForObjectManager);
			_waitForOnlineManager = WaitFor.HasFlag(SystemInstanceFlags.WaitForOnlineManager);
		}
	}
}
