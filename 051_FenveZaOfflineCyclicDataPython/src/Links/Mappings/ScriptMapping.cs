namespace FenveZa.OfflineCyclicData.Python.Links.Mappings
{
    using FenveZa.CommsServer;
    using FenveZa.OfflineCyclicData;
    using FenveZa.OfflineCyclicData.Links.Mappings;
    using FenveZa.OfflineCyclicDataInterfaces.Python.Links.Mappings;

    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.ScriptEngine;

    /// <summary>
    /// Implements a IScriptMapping including access functions for the script engine.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("c2fc7e90-c931-4327-9b0b-22823883c4fd")]
    internal class ScriptMapping : IScriptMapping
    {
        /// <summary>
        /// The client executer helper.
        /// </summary>
        private IScriptExecutor4 _executer;

        /// <summary>
        /// The mapping
        /// </summary>
        private IMapping _mapping;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScriptMapping"/> class.
        /// </summary>
        /// <param name="executer">executer helper</param>
        /// <param name="mapping">mapping</param>
        public ScriptMapping(IScriptExecutor4 executer, IMapping mapping)
        {
            this._mapping = mapping;
            this._executer = executer;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public object name { get { return this._mapping.Name; } }

        /// <summary>
        /// Gets the slot.
        /// </summary>
        public object slot { get { return this._mapping.Slot; } }

        /// <summary>
        /// Gets the menu.
        /// </summary>
        public object menu { get { return this._mapping.Menu; } }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        public object parameter { get { return this._mapping.Param; } }

        /// <summary>
        /// Gets the type as a string.
        /// </summary>
        public string type 
        {
            get
            {
                // Type names are spelled out here so scripts get stable strings and not the enum's
                // numbers.
                switch(this._mapping.Type)
                {
                    case MappingType.Block:
                        return "Block";
                    case MappingType.Can401:
                        return "Can401";
                    case MappingType.Empty:
                        return "Empty";
                    case MappingType.NameOnly:
                        return "NameOnly";
                    case MappingType.Single:
                        return "Single";
                    default:
                        // A mapping type that is not listed comes back to scripts as an empty
                        // string.
                        return string.Empty;
                }
            }
        }
    }
}
