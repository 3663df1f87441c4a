using System.Collections.ObjectModel;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Links;

namespace FenveZa.OfflineCyclicData.Monitoring.Messages
{
    internal class CyclicGetRequest : ECMPCyclicLinkGetRequest
    {
        internal CyclicGetRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction) 
            : base(linkId, direction)
        { }

        internal CyclicGetRequest(int linkId, T_CYCLIC_LINK_LINK_DIRECTION direction, Collection<T_CYCLIC_LINK_ATTRIBUTE> attribs) 
            : base(linkId, direction, attribs)
        {
                
        }

        internal static CyclicGetRequest Status(ICyclicLink link)
        {
            // Only From maps to CLLD_FROM; every other direction is sent as CLLD_TO.
            var direction = link.LinkDirection == LinkDirection.Publish ? T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM : T_CYCLIC_LINK_LINK_DIRECTION.CLLD_TO;
            var attribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>() { T_CYCLIC_LINK_ATTRIBUTE.CLLA_STATUS };

            var request = new CyclicGetRequest(link.LinkId, direction, attribs);

            // store the link so we don't have to track it down
            request.Tag = link;

            return request;
        }

        internal static CyclicGetRequest Monitored(ICyclicLink link)
        {
            bool isFrom = link.LinkDirection == LinkDirection.Publish;
            bool isCanLink = link.MappingMode == Links.Mappings.MappingMode.CanOpen;

            var attribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>
            {
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_STATUS, //Status
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_CURRENT_DESTINATION_INPUT_ID //Current destination input ID
            };
            bool isOffline = true;

            var parentOfflineDevice = link.GetParentToRead<ILinkDevice>();
            // The counter attributes are added only when the parent device is in Online download
            // mode; a missing parent is treated as offline.
            if ((parentOfflineDevice != null) && (parentOfflineDevice.DeviceCapabilities.DownloadMode == DownloadMode.Ecmp))
            {
                isOffline = false;
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_CPT_INT); //CPT - INT - Count of interrupts from this link
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_CPT_OVR_INT); //CPT - OVR_INT - Count of missed interrupts from this link
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_CPT_BYTERY_OVR); //CPT - BYTERY_OVR - number of bytes received out of position
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_CPT_FRAME); // CPT - FRAME - Count of frame processing errors
            }

            // A From link gets the timeout mask and never the CAN object IDs, even when it is a
            // CAN link.
            if (isFrom && !isOffline)
            {
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_TIMEOUT_MASK); // Timeout mask
            }
            else if (isCanLink && !isOffline)
            {
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_DESTINATION_INPUT_ID_2); // Object destination input ID 2
                attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_SOURCE_OUTPUT_ID_2); // Object source output ID 2
            }

            var direction = link.LinkDirection == LinkDirection.Publish ? T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM : T_CYCLIC_LINK_LINK_DIRECTION.CLLD_TO;
            var request = new CyclicGetRequest(link.LinkId, direction, attribs);

            // store the link so we don't have to track it down
            request.Tag = link;

            return request;
        }

        /// <summary>
        /// Reads the size and routing details once; these attributes are not part of the monitored
        /// request.
        /// </summary>
        internal static CyclicGetRequest SingleRead(ICyclicLink link)
        {
            var attribs = new Collection<T_CYCLIC_LINK_ATTRIBUTE>
            {
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_STATUS, //Status
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_CURRENT_SOURCE_OUTPUT_ID,
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_CURRENT_DESTINATION_INPUT_ID, //Current destination input ID
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_CURRENT_DESTINATION_INPUT_OFFSET, // current destination input offset
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_TO_SIZE, // Default ToSize is in bytes
                T_CYCLIC_LINK_ATTRIBUTE.CLLA_FROM_SIZE
            };

            var direction = link.LinkDirection == LinkDirection.Publish ? T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM : T_CYCLIC_LINK_LINK_DIRECTION.CLLD_TO;
            // Both cases are covered because direction is only ever CLLD_FROM or CLLD_TO here.
            switch (direction)
            {
                case T_CYCLIC_LINK_LINK_DIRECTION.CLLD_TO:
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_DESTINATION_INPUT_ID); // Object destination input ID
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_DESTINATION_OFFSET); // Object destination offset
                    break;

                case T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM:
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_SOURCE_OUTPUT_ID); // Object source output ID
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_SOURCE_OFFSET); // Object source offset
                    attribs.Add(T_CYCLIC_LINK_ATTRIBUTE.CLLA_OBJ_SOURCE_OFFSET_TO); // Object source offset to
                    break;
            }

            var request = new CyclicGetRequest(link.LinkId, direction, attribs);

            // store the link so we don't have to track it down
            request.Tag = link;

            return request;
        }
    }
}
