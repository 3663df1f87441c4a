using System.Runtime.InteropServices;
using _3S.ElreVia.Core.Components;

[assembly: Guid("5E1F4A61-2E6B-4E63-9D8C-6E2B1B0C7A11")]
[assembly: PlugInGuid("{5E1F4A61-2E6B-4E63-9D8C-6E2B1B0C7A11}")]
