using System;
using System.Linq;
using _3S.ElreVia.Core.Commands;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;

namespace FenveZa.OfflineCyclicData.Objects
{
	/// <summary>
	/// Wrapper for a framework object.
	/// </summary>
	/// <typeparam name="TObject">Framework object type.</typeparam>
	public class FrameworkObjectWrapper<TObject> : IDisposable where TObject : class, IObject
	{
		/// <summary>
		/// Get or set the project handle.
		/// </summary>
		protected internal int Handle { get; private set; }
		/// <summary>
		/// Get or set the object GUID
		/// </summary>
		protected internal Guid ObjectGuid { get; private set; }
		/// <summary>
		/// Get the object meta data.
		/// </summary>
		public IMetaObject MetaObject
		{
			get
			{
				try
				{
					// The meta object is read lazily and cached; a GUID that no longer exists
					// yields null instead of throwing, so callers must expect null.
					return _meta ?? (_meta = SystemInstances.ObjectMgr.GetObjectToRead(Handle, ObjectGuid));
				}
				catch (InvalidObjectGuidException)
				{
					return null;
				}
			}
			protected set { _meta = value; }
		}
		/// <summary>
		/// Get the read only typed object.
		/// </summary>
		public TObject ReadObject => MetaObject.Object as TObject;
		/// <summary>
		/// Get the typed writable object.
		/// </summary>
		public TObject WriteObject
		{
			get
			{
				try
				{
					// A read-only meta object is swapped for a modifiable one once; later reads
					// reuse it until Save or a rename clears the cache.
					if (!MetaObject.IsToModify)
					{
						_meta = SystemInstances.ObjectMgr.GetObjectToModify(MetaObject);
					}
					return MetaObject.Object as TObject;
				}
				catch (Exception)
				{
					// On any failure the cache is dropped and default(TObject) is returned, so the
					// next access fetches the object again.
					_meta = null;
				}
				return default(TObject);
			}
		}

		private IMetaObject _meta;

		/// <summary>
		/// Event fired when the framework object has been reloaded.
		/// </summary>
		public event EventHandler Reloaded;

		/// <summary>
		/// Create a framework object wrapper from a project handle and an object GUID.
		/// </summary>
		/// <param name="handle"></param>
		/// <param name="objectguid"></param>
		public FrameworkObjectWrapper(int handle, Guid objectguid)
		{
			Handle = handle;
			ObjectGuid = objectguid;

			// These subscriptions hold this wrapper alive until Dispose detaches them; every
			// handler added here has a matching removal in Dispose.
			SystemInstances.ObjectMgr.ObjectAdded += OnObjectAdded;
			SystemInstances.ObjectMgr.ObjectRemoving += OnObjectRemoving;
			SystemInstances.ObjectMgr.ObjectRemoved += OnObjectRemoved;
			SystemInstances.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
			SystemInstances.ObjectMgr.ObjectModified += OnObjectModified;
			SystemInstances.ObjectMgr.ObjectRenamed += OnObjectRenamed;
			SystemInstances.ObjectMgr.ProjectClosed += OnProjectClosed;
		}

		/// <summary>
		/// Write the object to the project file.
		/// </summary>
		/// <param name="commit">Commit the changes.</param>
		public virtual void Save(bool commit)
		{
			// Only a modifiable copy is written; the cache is cleared either way, so the next
			// access reads the stored state again.
			if (_meta != null && _meta.IsToModify)
			{
				// Passing this as the editor lets OnObjectModified skip the change notification
				// caused by this wrapper's own save.
				SystemInstances.ObjectMgr.SetObject(_meta, commit, this);
			}
			_meta = null;
		}

		/// <summary>
		/// Reload the object.
		/// </summary>
		public virtual void Reload()
		{
			Reloaded?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Cleanup and kill all event handlers.
		/// </summary>
		public virtual void Dispose()
		{
			try
			{
				var project = SystemInstances.Engine.Projects.PrimaryProject;
				// Pending changes are saved without commit only while the wrapper's project is
				// still the primary project; errors are swallowed so handlers are always detached.
				if (project != null && _meta != null && project.Handle == _meta.ProjectHandle && _meta != null && _meta.IsToModify)
				{
					Save(false);
				}
			}
			catch (Exception)
			{
				// noop
			}

			SystemInstances.ObjectMgr.ObjectAdded -= OnObjectAdded;
			SystemInstances.ObjectMgr.ObjectRemoving -= OnObjectRemoving;
			SystemInstances.ObjectMgr.ObjectRemoved -= OnObjectRemoved;
			SystemInstances.ObjectMgr.ObjectModificationRequested -= OnObjectModificationRequested;
			SystemInstances.ObjectMgr.ObjectModified -= OnObjectModified;
			SystemInstances.ObjectMgr.ObjectRenamed -= OnObjectRenamed;
			SystemInstances.ObjectMgr.ProjectClosed -= OnProjectClosed;
		}

		/// <summary>
		/// Handler to invoke when the object has been removed from the project tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
		{
			if (e.MetaObject.ProjectHandle == Handle && e.MetaObject.ObjectGuid == ObjectGuid)
			{
				// Removing the wrapped object disposes the wrapper, which also detaches its
				// handlers.
				Dispose();
			}
		}

		/// <summary>
		/// Handler to invoke when the object is being removed from the project tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectRemoving(object sender, ObjectCancelEventArgs e) { /* noop */ }

		/// <summary>
		/// Hander to invoke when an object as been added tot he project tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectAdded(object sender, ObjectEventArgs e) { /* noop */ }

		/// <summary>
		/// Handler to call when the object has been renamed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (e.ProjectHandle == Handle && e.ObjectGuid == ObjectGuid)
			{
				// Renaming drops the cached meta object so the next access reads it fresh.
				_meta = null;
			}
		}

		/// <summary>
		/// Handler to call when the project has been closed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnProjectClosed(object sender, ProjectClosedEventArgs e)
		{
			if (e.ProjectHandle == Handle)
			{
				Dispose();
			}
		}

		/// <summary>
		/// Handler to call when a object has been modified in the project tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectModified(object sender, ObjectModifiedEventArgs e)
		{
			// Changes made by another editor trigger Reload; the wrapper's own saves are skipped.
			if (e.ProjectHandle == Handle && e.ObjectGuid == ObjectGuid && e.Editor != this)
			{
				Reload();
			}
		}

		/// <summary>
		/// Handler to call when a object has requested modification on the project tree.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnObjectModificationRequested(object sender, ObjectCancelEventArgs e)
		{
			if (Handle == e.ProjectHandle && ObjectGuid == e.ObjectGuid)
			{
				// Before another modification of the same object goes ahead, pending changes held
				// here are written and committed so they are not lost.
				if (_meta != null && _meta.IsToModify)
				{
					Save(true);
				}
			}
		}
	}
}
