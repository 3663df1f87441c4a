using System.Reflection;

// The boot-application archive names the files' provider by its assembly's title.
[assembly: AssemblyTitle("ZALDETOR Connector Plugin")]
