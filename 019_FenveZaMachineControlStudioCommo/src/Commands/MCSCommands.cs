using System;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.Common.Commands
{
    /// <summary>
    /// Arguments used to pass validation and progress information.
    /// </summary>
    public class CallbackCommandEventArgs : EventArgs
    {
        // The ObjectId of the current device / application being passed the progress information
        public Guid ObjectId { get; }

        // The information to display
        public string CallbackInfo { get; }

        // If applicable this is the count position of the current item being processed
        public int ItemNumber { get; }

        // If applicable this is the total amount of items to be processed
        public int TotalItems { get; }

        // If set by the publisher, additional objects to be displayed in the callback viewer.
        public Object[] CallbackObjects { get; }

        /// <summary>
        /// Most basic constructor - for cases where we just need to pass messages.
        /// </summary>
        /// <param name="objId">The ObjectId of the current device / application being passed the progress information</param>
        /// <param name="info">The information to display</param>
        public CallbackCommandEventArgs(Guid objId, string info)
        {
            this.ObjectId = objId;
            this.CallbackInfo = info;
        }

        /// <summary>
        /// ItemNumber and TotalItems are only set here; the other constructors leave both at zero,
        /// so a zero total means no count was supplied.
        /// </summary>
        public CallbackCommandEventArgs(Guid objId, string info, int itemNo, int totalItems) : this(objId, info)
        {
            this.ItemNumber = itemNo;
            this.TotalItems = totalItems;
        }

        /// <summary>
        /// CallbackObjects stays null unless this constructor is used, so readers of the event must
        /// check it for null.
        /// </summary>
        public CallbackCommandEventArgs(Guid objId, string info, Object[] callbackObjs) : this(objId, info)
        {
            this.CallbackObjects = callbackObjs;
        }
    }

    /// <summary>
    /// GUIDs identifying callback states.
    /// </summary>
    public static class CallbackCommandGuids
    {
        /// <summary>
        /// A fixed identifier for the initialising state; the value must stay unchanged for any
        /// code that compares against it.
        /// </summary>
        public static readonly Guid CallbackInitialising = new Guid("{E2328200-447A-4B2A-9F96-A99CD38E0639}");
    }
}
