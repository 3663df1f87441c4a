// Stand-in for the test-management service: serves (with the test plans of the file given) until
// its standard input ends.
using System;

namespace TestAutomationService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (var host = new TestAutomationServiceHost(args.Length > 0 ? args[0] : null))
            {
                Console.WriteLine("TestAutomationService: serving on net.tcp://localhost, ports {0}", string.Join(", ", host.Ports));
                Console.In.ReadToEnd();
            }
        }
    }
}
