using System.Reflection;
using System.Runtime.InteropServices;
using _3S.ElreVia.Core.Components;

// The AutoCode manager reads its plug-in guid from here (and the plug-in cache knows the plug-in by
// the same guid); its stored objects are of storage versions up to 1.10.1.0, so the plug-in is of
// that version.
[assembly: Guid("6D1C3A52-0B7E-4F29-9E48-2A5C7B9D3E14")]
[assembly: PlugInGuid("{6D1C3A52-0B7E-4F29-9E48-2A5C7B9D3E14}")]
[assembly: AssemblyVersion("1.10.1.0")]
[assembly: AssemblyFileVersion("1.10.1.0")]
