using System;
using FenveZa.MachineControlStudio.AutoCode;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;

namespace FenveZa.MachineControlStudio.DeviceSupport.ModbusTCPMaster
{
    /// <summary>
    /// creates instances of AutoCode generators for Modbus TCP master
    /// </summary>
    [TypeGuid("{3CD788CB-CEEB-4F6F-8E26-9315DBDC8242}")]
    public class AutoCodeGeneratorFactory : IAutoCodeGeneratorFactory, IDisposable
    {
       #region implementation

        /// <summary>
        /// creates and returns a code generator
        /// </summary>
        /// <param name="masterObject">IEC object for which we are generating code</param>
        public IAutoCodeGenerator CreateCodeGenerator(IObject masterObject)
        {
            // The masterObject argument is not read, so every call returns a fresh generator with
            // no shared state, regardless of which master it is for.
            return new AutoCodeGenerator();
        }
        #endregion
        #region IDisposable implementation
        /// <summary>
        /// nothing to dispose.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion

    }
}
