/*
 * Holds one key and value of a dictionary for display, so the debugger shows the value labelled by
 * its key; HashtableDebugView builds one of these per Hashtable entry.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    [DebuggerDisplay("{value}", Name = "{key}")]
    internal class KeyValuePairs
    {
        public KeyValuePairs(IDictionary dictionary, Object key, Object value)
        {
            this.value = value;
            this.key = key;
            this.dictionary = dictionary;
        }
        #region Private fields
        private IDictionary dictionary;
        private Object key;
        private Object value;
        #endregion
    }
}
