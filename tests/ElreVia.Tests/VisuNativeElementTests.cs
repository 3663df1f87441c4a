/*
 * Exercises internal classes of the visual object assembly by creating them through reflection,
 * using a language model builder and helper from the host. One test builds the user type base for
 * a program named Gauge, checks the three POUs it emits, and checks that a second build with the
 * same vmo produces identical output. The other test calls the private CreateScalarType repeatedly
 * on one type dictionary. It then checks the function block text that accumulates and how the
 * symbol index advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using _3S.ElreVia.Core;
using _3S.ElreVia.Host;
using _3S.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The native element's generated types (072) through the part's own classes, with the host's builders.</summary>
    [Collection("Host")]
    public class VisuNativeElementTests
    {
        /// <summary>
        /// Minimal scoped variable: CreateScalarType reads only the type name, so nothing else is
        /// set.
        /// </summary>
        private class ScopedVariable : IScopedVariable
        {
            public string TypeNameFromApp { get; set; }
        }

        /// <summary>
        /// Creates a class by its name under PELTELOR.ElreVia.VisualObject through a public or
        /// non-public instance constructor matched to the runtime types of args; throws if the name
        /// does not resolve.
        /// </summary>
        private static object New(string stClass, params object[] args) => Activator.CreateInstance(typeof(VisualObject).Assembly.GetType("PELTELOR.ElreVia.VisualObject." + stClass),
            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, args, null);

        private static LanguageModelBuilder Builder(out ILanguageModelBuilderHelper helper, Guid vmo)
        {
            var builder = (LanguageModelBuilder)SystemInstances.LanguageModelMgr.CreateLanguageModelBuilder();
            helper = new LanguageModelBuilderHelper();
            // Binds the helper to this builder and vmo, so what the generator produces can be read
            // from builder.Built.
            helper.Initialize(builder, 1, vmo);
            return builder;
        }

        [Fact]
        public void TheUserTypesBaseBuildsTheBlockItsConstantInstanceAndTheCallerByName()
        {
            // One vmo for both builds, so the second call of Build must reproduce the same POU
            // guids as well as the same text.
            Guid vmo = Guid.NewGuid();
            string[] Build()
            {
                LanguageModelBuilder builder = Builder(out ILanguageModelBuilderHelper helper, vmo);
                object lmh = New("CodeGeneration.LanguageModelHelper", builder, Guid.Empty, vmo, 1);
                object context = New("NativeElement.UsedVisualizationVariablesContext", lmh, Guid.Empty, 1, vmo);
                // The constructor does the work by emitting the POUs into the builder; the created
                // object itself is not needed.
                New("NativeElement.NativeElementUserDefTypesLanguagemodelBase", context, lmh, helper, new ProgramBuilder { Name = "Gauge" });
                return builder.Built.Cast<PouBuilder>().Select(p => p.PouGuid + "|" + p.Text).ToArray();
            }

            string[] built = Build();
            // Three POUs in this order: the GVL holding the constant instance, the function block,
            // and a program calling the instance by name.
            Assert.Equal(3, built.Length);
            // Carriage returns are stripped so the check holds whatever line ends the generator
            // writes.
            Assert.EndsWith("|(* GVL *) GaugeGVL\nVAR_GLOBAL CONSTANT\n\tGauge : GaugeFB;\nEND_VAR", built[0].Replace("\r", ""));
            Assert.EndsWith("|FUNCTION_BLOCK GaugeFB", built[1]);
            Assert.EndsWith("|PROGRAM GaugeCall\nGauge();", built[2].Replace("\r", ""));
            // Determinism: the same inputs give the same guids and text.
            Assert.Equal(built, Build());
        }

        [Fact]
        public void AScalarTypeIsDescribedOnceAndOnlyAStringOfItsOwnLengthTakesASymbolSlot()
        {
            Builder(out ILanguageModelBuilderHelper helper, Guid.NewGuid());
            var block = new FunctionBlockBuilder { Name = "Types" };
            // __arrSymbols is the symbol array name that the generated assignments write into, as
            // the expected text shows.
            object generator = New("NativeElement.NativeElementTypeGeneratorHelperBase", helper, block, "__arrSymbols");
            MethodInfo create = generator.GetType().GetMethod("CreateScalarType", BindingFlags.Instance | BindingFlags.NonPublic);
            // The dictionary type is taken from CreateScalarType's second parameter, so the test
            // does not need to name it.
            var types = (System.Collections.IDictionary)Activator.CreateInstance(create.GetParameters()[1].ParameterType);
            int Create(string stType, int bitOffset, int index)
            {
                object[] args = { new ScopedVariable { TypeNameFromApp = stType }, types, bitOffset, index, "" };
                create.Invoke(generator, args);
                // The index is a by-reference argument, so args[3] holds its value after the call
                // and shows whether a slot was taken.
                return (int)args[3];
            }

            // STRING(20) at index 0 writes __arrSymbols[0] and moves the index to 1. A second
            // STRING(20) at 1 is already described and leaves 1. BOOL and TOD leave 2 unchanged,
            // so they take no slot, and BOOL's bit offset 3 becomes _byBitOffset.
            Assert.Equal(1, Create("STRING(20)", 0, 0));
            Assert.Equal(1, Create("STRING(20)", 0, 1));
            Assert.Equal(2, Create("BOOL", 3, 2));
            Assert.Equal(2, Create("TOD", 0, 2));
            Assert.Equal(string.Join("\n", "FUNCTION_BLOCK Types", "VAR",
                "\t__typeDesc_STRING_20_ : VisuElems.VisuTypeDesc;", "\t__typeDesc_BOOL : VisuElems.VisuTypeDescBit;", "\t__typeDesc_TOD : VisuElems.VisuTypeDesc;", "END_VAR",
                "__typeDesc_STRING_20_._typeClass := __SYSTEM.TYPE_CLASS.TYPE_STRING;",
                "__typeDesc_STRING_20_._dwSize := SIZEOF(STRING(20));",
                "__arrSymbols[0] := __typeDesc_STRING_20_;",
                "__typeDesc_BOOL._byBitOffset := 3;",
                "__typeDesc_BOOL._typeClass := __SYSTEM.TYPE_CLASS.TYPE_BOOL;",
                "__typeDesc_TOD._typeClass := __SYSTEM.TYPE_CLASS.TYPE_TIMEOFDAY;"), block.Text.Replace("\r", ""));
        }
    }
}
