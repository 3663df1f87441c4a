// Stand-in for the host platform: one version of the breakpoint: what the global data pointer holds there.
namespace _3S.ElreVia.Core.LanguageModel
{
    public interface IBreakpoint2 : IBreakpoint
    {
        /// <summary>The data area the global data pointer points into at the breakpoint; -1 for none.</summary>
        int AreaGPRegister { get; set; }

        /// <summary>The address in that area the global data pointer holds.</summary>
        int OffsetGPRegister { get; set; }
    }
}
