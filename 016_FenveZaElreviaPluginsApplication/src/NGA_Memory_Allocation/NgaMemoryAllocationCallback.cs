using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System.Collections.Generic;

namespace FenveZa.Elrevia.Plugins.ApplicationsProgramming.NGA_Memory_Allocation
{
    /// <summary>
    /// Assigns code and variables to register memory or fast-cache memory. The checker is cached
    /// per application and reset before each code allocation.
    /// </summary>
    [TypeGuid("{19E81939-1CF8-40A6-A1DA-85E02985BC6D}")]
    public class NgaMemoryAllocationCallback : IMemoryAllocationCallback
    {
        private const string PlcRegisterAttribute = "PLCRegister";
        /// <summary>
        /// These custom area values are cast straight to DataSegmentFlags and returned in place of
        /// the default segment.
        /// </summary>
        private const ushort PlcRegisterMemoryAreaFlag = 0x1000;
        private const ushort PerformanceCacheMemoryAreaFlag = 0x2000;

        private SignatureChecker _checker;

        public void OnBeforeCodeAllocation(List<ICompiledPOU4> cpous, ICompileContext6 comcon)
        {
            // Clearing the checker here makes each compile build a fresh one, so cache rules from
            // an earlier build are not reused.
            _checker = null;
        }

        /// <summary>
        /// Get memory data segment flags for code.
        /// The method is called for each code segment that should be allocated to custom memory.
        /// With the function pointer sign is it possible to detect special code segments.
        /// POU:                code segment for functions and methods
        /// SFC:                code segment for SFC steps, actions, transitions
        /// ST:                 code segment for all sort of ST code
        /// ALGORITHM:          code segment of algorithms in FBDs
        /// LIBXML:             code segment for libXML code objects
        /// DEBUG:              code segment for debug code
        /// PAC:                code segment for arithmetical assertion checker code
        /// </summary>
        /// <param name="cpou">The compiled POU.</param>
        /// <param name="sign">The signature for code.</param>
        /// <param name="comcon">The compile context.</param>
        /// <param name="dsDefault">Memory data segment type as determined by other callbacks.</param>
        /// <returns>Flags that indicate the memory type to be used.</returns>
        public DataSegmentFlags GetDataSegmentFlagForCode(ICompiledPOU4 cpou, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            // LoadChecker must run before _checker is used. It is null after
            // OnBeforeCodeAllocation.
            LoadChecker(comcon.ApplicationGuid);

            // Which test applies depends on the checker mode: the allocator mode uses
            // CheckAllocateToPerformanceCache, and otherwise CheckAddToPerformanceCache is used.
            if (_checker.UsesPerformnceCacheAllocator ?
                _checker.CheckAllocateToPerformanceCache(sign) :
                _checker.CheckAddToPerformanceCache(sign))
            {
                return (DataSegmentFlags)PerformanceCacheMemoryAreaFlag;
            }

            // WORKAROUND: For whatever reason, ElreVia appears to call the GetDataSegmentFlagForVariable method for the main program instances,
            // but not the GetDataSegmentFlagForCode method - despite the fact that all other variable instances are allocated with this method.
            // To work around this, the parent POU of the main instance needs to be checked (via the GetDataSegmentFlagForCode method) to figure out whether the main instance
            // would have been moved into the performance cache.
            if (sign.Name.StartsWith("__MAIN") &&
                comcon.GetSignatureById(sign.ParentSignatureId) is ISignature3 parentPou &&
                (_checker.UsesPerformnceCacheAllocator ? _checker.CheckAllocateToPerformanceCache(parentPou) : _checker.CheckAddToPerformanceCache(parentPou)))
            {
                return (DataSegmentFlags)PerformanceCacheMemoryAreaFlag;
            }

            return dsDefault;
        }

        /// <summary>
        /// Get memory data segment flags for variables.
        /// The method is called for each variable segment that should be allocated to custom memory.
        /// Only algorithms, libxml-stuff, task data, resources are handled by this method.
        /// Normal variables will be handled by the included default memory allocator.
        /// </summary>
        /// <param name="var">The variable.</param>
        /// <param name="sign">The signature.</param>
        /// <param name="comcon">The compile context.</param>
        /// <param name="dsDefault">Memory data segment type as determined by other callbacks.</param>
        /// <returns>Flags that indicate the memory type to be used.</returns>
        public DataSegmentFlags GetDataSegmentFlagForVariable(IVariable3 var, ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            // MATOM segments are returned unchanged before any checks, so neither the register
            // attribute nor the cache rules can move them.
            if (dsDefault.HasFlag(DataSegmentFlags.MATOM))
            {
                return dsDefault;
            }

            LoadChecker(comcon.ApplicationGuid);

            // The PLCRegister attribute is checked first, so a variable that has it goes to
            // register memory even if it also matches the cache rules.
            if (var.HasAttribute(PlcRegisterAttribute))
            {
                return (DataSegmentFlags)PlcRegisterMemoryAreaFlag;
            }

            // Variable needs to be evaluated against performnce cache
            if (_checker.UsesPerformnceCacheAllocator)
            {
                if (_checker.CheckAllocateToPerformanceCache(sign))
                {
                    return (DataSegmentFlags)PerformanceCacheMemoryAreaFlag;
                }
            }
            else
            {
                //Variable check if present in performance cache
                if (_checker.CheckAddToPerformanceCache(sign))
                {
                    return (DataSegmentFlags)PerformanceCacheMemoryAreaFlag;
                }
            }

            // WORKAROUND: For whatever reason, ElreVia appears to call the GetDataSegmentFlagForVariable method for the FB_INIT instances,
            // but not the GetDataSegmentFlagForCode method - despite the fact that all other variable instances are allocated with this method.
            // To work around this, the parent FB of the method needs to be checked (via the GetDataSegmentFlagForCode method) to figure out whether the FB_INIT instance
            // would have been moved into the performance cache.
            if ((sign.Name.StartsWith("FB_INIT") || sign.Name.StartsWith("__MAIN")) &&
                comcon.GetSignatureById(sign.ParentSignatureId) is ISignature3 parentFB &&
                (_checker.UsesPerformnceCacheAllocator ? _checker.CheckAllocateToPerformanceCache(parentFB) : _checker.CheckAddToPerformanceCache(parentFB)))
            {
                return (DataSegmentFlags)PerformanceCacheMemoryAreaFlag;
            }

            return dsDefault;
        }

        /// <summary>
        /// Get memory data segment flags for subsequent GVLvariables.
        /// The method is called for each variable segment that should be allocated to custom memory.
        /// </summary>
        /// <param name="sign">The signature.</param>
        /// <param name="comcon">The compile context.</param>
        /// <param name="dsDefault">Memory data segment type as determined by other callbacks.</param>
        /// <returns>
        /// Flags that indicate the memory type to be used.
        /// </returns>
        public DataSegmentFlags GetDataSegmentFlagForGVLSubsequent(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        /// <summary>
        /// Gets the memory data segment flag for function pointers.
        /// </summary>
        /// <param name="sign">The signature.</param>
        /// <param name="comcon">The compile context.</param>
        /// <param name="dsDefault">Memory data segment type as determined by other callbacks.</param>
        /// <returns>Flags that indicate the memory type to be used.</returns>
        public DataSegmentFlags GetDataSegmentFlagForFunctionPointer(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        /// <summary>
        /// Gets the memory data segment flag for virtual function table.
        /// </summary>
        /// <param name="sign">The signature.</param>
        /// <param name="comcon">The compile context.</param>
        /// <param name="dsDefault">Memory data segment type as determined by other callbacks.</param>
        /// <returns>Flags that indicate the memory type to be used.</returns>
        public DataSegmentFlags GetDataSegmentFlagForVirtualFunctionTable(ISignature3 sign, ICompileContext6 comcon, DataSegmentFlags dsDefault)
        {
            return dsDefault;
        }

        /// <summary>
        /// The checker is rebuilt only when the application changes, so repeated calls within one
        /// application share a single instance.
        /// </summary>
        private void LoadChecker(System.Guid applicationGuid)
        {
            if (_checker == null || _checker.ApplicationGuid != applicationGuid)
            {
                _checker = new SignatureChecker(applicationGuid);
            }
        }
    }
}
