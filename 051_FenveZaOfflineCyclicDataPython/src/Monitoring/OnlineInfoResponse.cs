/*
 * Holds the result of one online cyclic-link query as read-only values: the counts of receive
 * links, transmit links and mappings, and whether a response arrived before the timeout.
 */
using _3S.ElreVia.ScriptEngine;
using FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring;
using System;

namespace FenveZa.OfflineCyclicData.Python.Monitoring
{
    public class OnlineInfoResponse : IOnlineInfoResponse
    {
        IScriptExecutor4 _executor;

        /// <summary>
        /// The tuple order is fixed: receive links, transmit links, mappings, then the success
        /// flag.
        /// </summary>
        public OnlineInfoResponse(IScriptExecutor4 executor, Tuple<int, int, int, bool> rxTxMappingsResponse)
        {
            this._executor = executor;

            this.RxLinks = rxTxMappingsResponse.Item1;
            this.TxLinks = rxTxMappingsResponse.Item2;
            this.Mappings = rxTxMappingsResponse.Item3;
            this.ResponseOk = rxTxMappingsResponse.Item4;
        }

        public int RxLinks { get; private set; }

        public int TxLinks { get; private set; }

        public int Mappings { get; private set; }


        public bool ResponseOk { get; private set; }
    }
}
