using System.Reflection;

// The plug-in's version: the version update manager runs the upgrade steps up to it; at least the
// version of its newest step (SmartCodingUpdate, 1.9.2.0).
[assembly: AssemblyVersion("1.9.2.0")]
