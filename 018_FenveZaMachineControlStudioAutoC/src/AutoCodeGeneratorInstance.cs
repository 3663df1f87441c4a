/*
 * Pairs a code generator with its current AutoCodeGeneratorState. The generator is fixed when the
 * object is built, while the state can be replaced later through its setter.
 */
using FenveZa.MachineControlStudio.AutoCode.RequiredObjects;

namespace FenveZa.MachineControlStudio.AutoCode {
    public class AutoCodeGeneratorInstance {
        public AutoCodeGeneratorInstance(IAutoCodeGenerator generator, AutoCodeGeneratorState state) {
            AutoCodeGenerator = generator;
            State = state;
        }

        public IAutoCodeGenerator AutoCodeGenerator { get; }

        public AutoCodeGeneratorState State { get; set; }
    }
}
