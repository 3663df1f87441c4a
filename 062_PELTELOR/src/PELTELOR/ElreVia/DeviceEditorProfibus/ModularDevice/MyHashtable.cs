/*
 * A Hashtable whose debugger view is replaced by HashtableDebugView, which lists each entry as a
 * KeyValuePairs row labelled by its key.
 */
using System.Collections;
using System.Diagnostics;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ModularDevice
{
    [DebuggerDisplay("Count = {Count}")]
    [DebuggerTypeProxy(typeof(HashtableDebugView))]
    internal class MyHashtable : Hashtable
    {
        private const string TestString =
            "This should not appear in the debug window.";

        public MyHashtable()
        {
        }

        internal class HashtableDebugView
        {
            public const string TestString =
                "This should appear in the debug window.";

            Hashtable hashtable;

            public HashtableDebugView(Hashtable hashtable)
            {
                this.hashtable = hashtable;
            }

            [DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
            public KeyValuePairs[] Keys
            {
                get
                {
                    // The array is sized from Count and filled while walking Keys, with each value
                    // looked up again by key; RootHidden makes the debugger show these rows
                    // directly instead of under a Keys node.
                    KeyValuePairs[] keys = new KeyValuePairs[hashtable.Count];
                    int i = 0;
                    foreach (object key in hashtable.Keys)
                    {
                        keys[i] = new KeyValuePairs(hashtable, key, hashtable[key]);
                        i++;
                    }
                    return keys;
                }
            }
        }
    }
}
