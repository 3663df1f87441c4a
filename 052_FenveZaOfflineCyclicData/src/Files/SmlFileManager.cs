namespace FenveZa.OfflineCyclicData.Files
{
   using System;
   using System.Collections.Generic;
   using _3S.ElreVia.Core.Components;
   using FenveZa.OfflineCyclicData.Devices;

   /// <summary>
   /// Management of SML file handlers
   /// </summary>
   [TypeGuid("{4F818AD7-35F2-4895-A166-FDD36EFFE943}")]
   [SystemInterface("FenveZa.OfflineCyclicData.Files.ISmlFileManager")]
   internal class SmlFileManager : ISmlFileManager
   {
      /// <summary>
      /// Mapping of device to handler
      /// </summary>
      private readonly Dictionary<Guid, ISmlFileHandler> _handlers;

      /// <summary>
      /// Initializes a new instance of the <see cref="SmlFileManager"/> class.
      /// </summary>
      public SmlFileManager()
      {
         _handlers = new Dictionary<Guid, ISmlFileHandler>();
      }

      /// <inheritdoc />
      /// <summary>
      /// Gets the list of currently active handlers
      /// </summary>
      public IDictionary<Guid, ISmlFileHandler> ActiveHandlers => _handlers;

      /// <inheritdoc />
      /// <summary>
      /// Creates a new SML file handler
      /// </summary>
      /// <param name="device">Device to create a handler for</param>
      /// <returns>Instance of ISmlFileHandler</returns>
      public ISmlFileHandler CreateHandler(ILinkDevice device)
      {
         if (device == null)
         {
            throw new ArgumentNullException(nameof(device));
         }

         // Any handler already registered for this device is disposed first; its HandlerDisposed
         // event is expected to remove it from the map, so the Add below does not hit a duplicate
         // key.
         var handler = GetHandler(device);
         handler?.Dispose();

         var newHandler = new SmlFileHandler(device);
         // Subscribing here ties map removal to disposal, so callers never have to unregister
         // handlers themselves.
         newHandler.HandlerDisposed += OnHandlerDisposed;

         // Keyed by the device's object GUID; OnHandlerDisposed removes by OwnerGuid, so both must
         // name the same device for the entry to be cleared.
         _handlers.Add(device.MetaObject.ObjectGuid, newHandler);
         return newHandler;
      }

      /// <inheritdoc />
      /// <summary>
      /// Gets an existing SML file handler
      /// </summary>
      /// <param name="device">Device to get the handler for</param>
      /// <returns>Instance of <see cref="ISmlFileHandler"/>, or null if a handler doesn't exist</returns>
      public ISmlFileHandler GetHandler(ILinkDevice device)
      {
         if (device == null)
         {
            throw new ArgumentNullException(nameof(device));
         }

         // Returns null rather than throwing when no handler exists, so callers must check the
         // result.
         return !_handlers.ContainsKey(device.MetaObject.ObjectGuid) ? null : _handlers[device.MetaObject.ObjectGuid];
      }

      /// <summary>
      /// Called when a handler is disposed. Removes it from the list of active handlers
      /// </summary>
      /// <param name="sender">SML handler that was disposed</param>
      /// <param name="e">Null args</param>
      private void OnHandlerDisposed(object sender, EventArgs e)
      {
         // Senders that are not ISmlFileHandler are ignored and leave the map unchanged.
         if (sender is ISmlFileHandler handler)
         {
            _handlers.Remove(handler.OwnerGuid);
         }
      }
   }
}
