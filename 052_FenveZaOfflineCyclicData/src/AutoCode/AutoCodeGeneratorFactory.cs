namespace FenveZa.OfflineCyclicData.AutoCode
{
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using FenveZa.MachineControlStudio.AutoCode;

    /// <summary>
    /// The TypeGuid attribute identifies this factory to the ELREVIA component system, so it must
    /// stay the same for the add-in to be found.
    /// </summary>
    [TypeGuid("{40FA935D-7EA5-42D7-AEC4-05F0E91CC390}")]
    public class AutoCodeGeneratorFactory : IAutoCodeGeneratorFactory
    {
        #region Public Methods and Operators

        /// <summary>
        /// Creates the code generator.
        /// </summary>
        /// <param name="masterObject">The master object.</param>
        public IAutoCodeGenerator CreateCodeGenerator(IObject masterObject) => new AutoCodeGenerator();

        /// <inheritdoc />
        public void Dispose()
        {
            // No additional actions
        }

        #endregion
    }
}
