using _3S.ElreVia.Core.Components;

// The plug-in's guid, which the SoftMotion constants read from the assembly.
[assembly: PlugInGuid("{7A3C1E52-94B6-4D0F-8E27-5B1D6C3F9A48}")]
