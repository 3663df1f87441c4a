using System.Runtime.CompilerServices;

// The tests reach the transfer helpers that no component of this plug-in creates yet.
[assembly: InternalsVisibleTo("ElreVia.Tests")]

// The visualization's download (072) uses the same transfer helper (DownloadTransferHelper) for its files.
[assembly: InternalsVisibleTo("PELTELOR.ElreVia.VisualObject")]
