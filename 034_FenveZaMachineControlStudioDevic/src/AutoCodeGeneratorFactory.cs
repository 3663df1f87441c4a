/*
 * Supplies a new AutoCodeGenerator on each request and keeps no state of its own.
 */
using System;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Components;
using FenveZa.MachineControlStudio.AutoCode;

namespace FenveZa.MachineControlStudio.DeviceSupport.PLCopen
{
    [TypeGuid("{E530EC27-3040-4BBA-AF12-505191375CD7}")]
    public class AutoCodeGeneratorFactory : IAutoCodeGeneratorFactory, IDisposable
    {
        #region IAutoCodeGeneratorFactory Members

        /// <summary>
        /// The master object is not read, so every call gives the same kind of generator and
        /// callers never share an instance.
        /// </summary>
        public IAutoCodeGenerator CreateCodeGenerator(IObject masterObject)
        {
            return new AutoCodeGenerator();
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Empty, because the factory holds no fields to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
