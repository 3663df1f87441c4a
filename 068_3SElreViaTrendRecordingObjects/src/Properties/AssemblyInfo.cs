using System.Runtime.CompilerServices;

// The tests reach the transfer helpers that no component of this plug-in creates yet.
[assembly: InternalsVisibleTo("ElreVia.Tests")]
