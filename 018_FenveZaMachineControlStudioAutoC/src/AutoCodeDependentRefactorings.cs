/*
 * Adds extra variable renames when an object watched by code generators is renamed. It first
 * records every variable rename already in the refactoring. Then, for each renamed object, it asks
 * the AutoCode manager which generators are linked to it and regenerates their globals config
 * entries. For each entry that belongs to that object, it adds a rename of old name plus suffix to
 * new name plus suffix in the generator's linked IoConfig globals object. A set of (object guid,
 * old name) pairs stops it from adding any rename twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Refactoring;
using FenveZa.MachineControlStudio.Common;

#nullable enable

namespace FenveZa.MachineControlStudio.AutoCode
{
    /// <summary>
    /// Implementation of <see cref="_3S.ElreVia.Refactoring.IProvideDependentRefactorings"/> to hook into refactoring operations
    /// and rename dependent IoConfig globals variables when a monitored object is renamed.
    /// </summary>
    /// <seealso cref="_3S.ElreVia.Refactoring.IProvideDependentRefactorings" />
    [TypeGuid("{28CD92FF-76BB-4E89-A580-B59A1FBC8BD0}")]
    public class AutoCodeDependentRefactorings : IProvideDependentRefactorings
    {
        /// <summary>
        /// Gets the <see cref="AutoCodeManager"/> instance to use.
        /// </summary>
        private AutoCodeManager? AutoCodeManager => APEnvironment.AutoCodeManager as AutoCodeManager;

        /// <summary>
        /// Handles rename operations of monitored objects and generates appropriate rename operations for dependent globals variables.
        /// </summary>
        public void ProvideDependentRefactorings(RefactoringCollectDependingRefactoringsEventArgs args)
        {
            // Tuple equality is by value, so a rename already requested by the user and one added
            // below with the same globals guid and old name count as the same entry.
            var referencedRenamedVariables = new HashSet<Tuple<Guid, string>>();
            foreach (IRefactoringRenameVariableOperation operation in args.Operation.OfType<IRefactoringRenameVariableOperation>())
            {
                referencedRenamedVariables.Add(Tuple.Create(operation.Signature.ObjectGuid, operation.OldName));
            }
            // ToList fixes the set of object renames before any AddOperation call further down.
            foreach (var operation in args.Operation.OfType<IRefactoringRenameLanguageModelProvidingObjectOperation>().ToList())
            {
                // The manager comes from an `as` cast, so it is null when the environment holds
                // another type, and the null-forgiving dereference then throws. Only Item1 of each
                // linked tuple is read, as the key into CodeGenerators.
                if (AutoCodeManager!.IsMonitoredObject(operation.ObjectGuid, out List<Tuple<Guid, Guid, int>> linkedCodeGenerators, false))
                {
                    foreach (Tuple<Guid, Guid, int> codeGen in linkedCodeGenerators)
                    {
                        IAutoCodeGenerator generator = AutoCodeManager.CodeGenerators[codeGen.Item1].AutoCodeGenerator;
                        // The object from BeforeGenerate is passed straight into
                        // GenerateGlobalsConfigEntries, so the two calls must stay in this order.
                        var param = generator.BeforeGenerate();
                        var globalsLines = generator.GenerateGlobalsConfigEntries(param);
                        if (globalsLines is null)
                          continue;

                        // New renames target the generator's linked globals object, not the
                        // renamed object itself.
                        Guid linkedGlobalsId = AutoCodeManager.GetLinkedObjectToRead(generator, AutoCodeManager.IoConfigGlobalsId)!.MetaObject.ObjectGuid;
                        foreach (IGlobalsConfigEntry line in globalsLines)
                        {
                            // A generator can return entries for several objects; only those of
                            // the object being renamed are touched.
                            if (operation.ObjectGuid != line.ObjectId)
                            {
                                continue;
                            }
                            // For example, renaming Axis1 to Axis2 with an entry suffix "_Pos"
                            // turns into a rename of Axis1_Pos to Axis2_Pos.
                            string local = operation.OldName + line.Suffix;
                            string globalNew = operation.NewName + line.Suffix;
                            var renamedVariable = Tuple.Create(linkedGlobalsId, local);
                            // Skips the pair if the user already renames it or an earlier entry or
                            // generator in this call added it.
                            if (!referencedRenamedVariables.Contains(renamedVariable))
                            {
                                IRefactoringRenameVariableOperation op = APEnvironment.RefactoringService.Factories.CreateRenameVariableOperation(linkedGlobalsId, local, "Refactoring", globalNew);
                                args.AddOperation(op);
                                referencedRenamedVariables.Add(renamedVariable);
                            }
                        }
                    }
                }
            }
        }
    }
}
