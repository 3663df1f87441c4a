using _3S.ElreVia.Core.ComponentModel;
using _3S.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;

namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The services the visualization's code generation uses besides the others.</summary>
    internal static partial class APEnvironment
    {
        /// <summary>A new reader of paint commands (of the static elements' command buffer); null where no plug-in has one.</summary>
        public static ICommandReaderUtility CommandReaderUtility => s_bag.Value.CommandReaderUtilityProvider.Create();

        /// <summary>A new rectangular shape (of the static shapes drawn with the background).</summary>
        public static IRectangularShape CreateRectangularShape() => new RectangularShape();
    }

    internal partial class DependencyBag
    {
        [InjectSingleInstance(Optional = true)]
        public ISingleInstanceProvider<ICommandReaderUtility> CommandReaderUtilityProvider { get; private set; }
    }
}
