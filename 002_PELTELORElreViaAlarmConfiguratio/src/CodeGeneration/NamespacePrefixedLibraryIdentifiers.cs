/*
 * Gives the alarm manager library's type and global names qualified with its namespace for use in
 * generated code. For example, AlarmState yields "AlarmManager.AlarmState", and every property
 * builds its string anew on each read.
 */
namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration.LibraryIdentifiers
{
    /// <summary>The names of the alarm manager library's types and globals, with its namespace.</summary>
    internal sealed class NamespacePrefixedLibraryIdentifiers
    {
        /// <summary>
        /// The trailing dot lets each property append the bare name directly.
        /// </summary>
        private const string NAMESPACE = "AlarmManager.";

        internal string AlarmState => NAMESPACE + "AlarmState";

        internal string AlarmGlobals => NAMESPACE + "AlarmGlobals";

        internal string AlarmStorageRow => NAMESPACE + "AlarmStorageRow";

        internal string LatchVariable => NAMESPACE + "LatchVariable";

        internal string ExpressionObservationType => NAMESPACE + "ExpressionObservationType";

        internal string ChangeObservationType => NAMESPACE + "ChangeObservationType";

        internal string ValueTypeBundle => NAMESPACE + "ValueTypeBundle";

        internal string PlaceholderInfo => NAMESPACE + "PlaceholderInfo";
    }
}
