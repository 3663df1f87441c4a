/*
 * Wraps lookups on ComponentManager.Singleton and on the primary project's object manager so that
 * callers can ask for components without handling failures themselves. The Safe methods turn a
 * failed creation or a missing system instance into null, and GetSystemInstance turns the same
 * null into an exception that names the type. GetTypeGuid reads the identifier from a
 * TypeGuidAttribute, and the Is…Available methods only probe whether a system instance is
 * registered. TryModifyObject runs the full edit cycle on one object: check that it exists, open
 * it for modification, apply the caller's action, then commit through SetObject.
 */
using System;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using System.Diagnostics;
using _3S.ElreVia.Core.LanguageModel;

namespace FenveZa.MachineControlStudio.Common.Helpers
{
	public static class CoreHelper
	{
		/// <summary>
		/// Any exception raised during creation is swallowed, so an unknown Guid gives null rather
		/// than an error; since T is a class, default(T) is null.
		/// </summary>
		public static T CreateInstanceSafe<T>(this Guid typeGuid) where T : class
		{
			try
			{
				return ComponentManager.Singleton.CreateInstance<T>(typeGuid);
			}
			catch (Exception)
			{
				return default(T);
			}
		}

		public static IMessageCategory CreateMessageCategoryInstanceSafe(Guid typeGuid)
		{
			try
			{
				return ComponentManager.Singleton.CreateInstance<IMessageCategory>(typeGuid);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Builds on GetSystemInstanceSafe, so a missing instance surfaces here as an
		/// InvalidOperationException whose text begins with the type name.
		/// </summary>
		public static T GetSystemInstance<T>() where T : class
		{
			var systemInstance = GetSystemInstanceSafe<T>();
			if (systemInstance == null)
			{
				throw new InvalidOperationException(string.Format("{0} system instance not found", typeof(T).Name));
			}
			return systemInstance;
		}

		public static T GetSystemInstanceSafe<T>() where T : class
		{
			// Availability is checked first, so an unregistered T returns null instead of
			// GetSystemInstance being called.
			return ComponentManager.Singleton.IsSystemInstanceAvailable<T>() 
				? ComponentManager.Singleton.GetSystemInstance<T>() 
				: default(T);
		}

		public static Guid GetTypeGuid(this object type)
		{
			// Uses the runtime type of the instance; a null argument fails at GetType with a
			// NullReferenceException.
			return GetTypeGuid(type.GetType());
		}

		public static Guid GetTypeGuid(Type type)
		{
			var guidAttributeType = typeof(TypeGuidAttribute);
			// With inherit set to false, only an attribute declared on the type itself counts; a
			// type whose base class alone carries it gets the ArgumentException below.
			var attributes = type.GetCustomAttributes(guidAttributeType, false);
			if (attributes.Length == 0)
			{
				throw new ArgumentException("type");
			}
			return ((TypeGuidAttribute)attributes[0]).Guid;
		}

		public static bool IsDeviceManagerAvailable()
		{
			return ComponentManager.Singleton.IsSystemInstanceAvailable<IDeviceManager>();
		}

		public static bool IsEngineAvailable()
		{
			return ComponentManager.Singleton.IsSystemInstanceAvailable<IEngine>();
		}


		public static bool IsLanguageModelManagerAvailable()
		{
			return ComponentManager.Singleton.IsSystemInstanceAvailable<ILanguageModelManager>();
		}

		public static bool IsObjectManagerAvailable()
		{
			return ComponentManager.Singleton.IsSystemInstanceAvailable<IObjectManager>();
		}

		public static bool IsOnlineManagerAvailable()
		{
			return ComponentManager.Singleton.IsSystemInstanceAvailable<IOnlineManager>();
		}

		public static bool IsRunningNoUi()
		{
			// No UI is assumed exactly when the engine has no Frame.
			return (SystemInstances.Engine.Frame == null);
		}

		/// <summary>
		/// Silent modification of passed object via the defined action.
		/// </summary>
		/// <param name="objectGuid">Identifier of the object to be modified.</param>
		/// <param name="modifier">Action that will be carried on a successfully retrieved object.</param>
		/// <returns><c>true</c> if the object was successfully modified; otherwise <c>false</c>.</returns>
		public static bool TryModifyObject(Guid objectGuid, Action<IMetaObject> modifier)
		{
			int projectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
			IObjectManager manager = SystemInstances.ObjectMgrOrNull;
			// A missing manager or object returns false before anything is opened for
			// modification.
			if (manager == null || !manager.ExistsObject(projectHandle, objectGuid))
			{
				return false;
			}

			IMetaObject metaObject = null;
			bool toSerialize;

			try
			{
				metaObject = manager.GetObjectToModify(projectHandle, objectGuid);
				// The object counts only if it comes back in the modify state.
				if (metaObject == null || !metaObject.IsToModify)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Unable to retrieve object to modify: " + ex.Message);
				return false;
			}

			toSerialize = true;
			try
			{
				modifier(metaObject);
				// If the modifier has already left the modify state, the method returns false
				// without calling SetObject.
				if (!metaObject.IsToModify)
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				// A throwing modifier still reaches SetObject, but with false as the second
				// argument, and the method then returns false.
				toSerialize = false;
				Trace.WriteLine("Failed to modify object: " + ex.Message);
			}

			try
			{
				SystemInstances.ObjectMgr.SetObject(metaObject, toSerialize, null);
			}
			catch (Exception ex)
			{
				Trace.WriteLine("Failed to commit changes to object: " + ex.Message);
				if (toSerialize)
				{
					// A failed commit with true is retried once with false, and the result is
					// false; the result is true only when the modifier ran cleanly and the first
					// SetObject succeeded.
					SystemInstances.ObjectMgr.SetObject(metaObject, false, null);
				}
				toSerialize = false;
			}

			return toSerialize;
		}
	}
}
