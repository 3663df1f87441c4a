using System.Runtime.CompilerServices;

// The editor (069) offers the elements installed for the active profile in its tool box.
[assembly: InternalsVisibleTo("PELTELOR.ElreVia.VisualEditor")]
