// Stand-in for the test-management service: hosts the test, result and configuration managers on
// net.tcp at localhost (a free port, no security), and tells the client where it runs through the
// client's own override file (%ProgramData%\FenveZa\TestAutomationSupport\Service\service.xml,
// /usr/share/... under Mono), which it removes again when it stops. Mono's WCF has no client for
// the named pipe (net.pipe://localhost) that the client takes without that file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Xml.Linq;
using FenveZa.TestAutomation.Configuration;
using FenveZa.TestAutomation.Results;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationService
{
    public sealed class TestAutomationServiceHost : IDisposable
    {
        private readonly ServiceHost[] _hosts;

        public static string ServiceInfoFile => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            "FenveZa", "TestAutomationSupport", "Service", "service.xml");

        public TestStore Store { get; }

        /// <summary>The port of each manager (Mono's net.tcp listeners share no port).</summary>
        public int[] Ports => _hosts.Select(h => h.Description.Endpoints[0].Address.Uri.Port).ToArray();

        public TestAutomationServiceHost(string plansFile)
        {
            Store = new TestStore(plansFile);
            _hosts = new[]
            {
                Host(new TestManagerService(Store), typeof(ITestManager), "TestManager"),
                Host(new TestResultManagerService(Store), typeof(ITestResultManager), "TestResultManager"),
                Host(new ConfigurationManagerService(Store), typeof(IConfigurationManager), "ConfigurationManager"),
            };
            Directory.CreateDirectory(Path.GetDirectoryName(ServiceInfoFile));
            var serviceInfo = new XElement("ServiceInfo");
            foreach (ServiceHost host in _hosts)
                serviceInfo.Add(new XElement("Service", new XAttribute("contract", host.Description.Endpoints[0].Contract.ContractType.FullName),
                    new XElement("HostMachine", new XAttribute("computername", "localhost:" + host.Description.Endpoints[0].Address.Uri.Port))));
            new XDocument(serviceInfo).Save(ServiceInfoFile);
        }

        private ServiceHost Host(object service, Type contract, string endpoint)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(contract, new NetTcpBinding(SecurityMode.None),
                string.Format("net.tcp://localhost:{0}/TestAutomation/{1}", port, endpoint));
            host.Open();
            return host;
        }

        public void Dispose()
        {
            File.Delete(ServiceInfoFile);
            foreach (ServiceHost host in _hosts)
                host.Close();
        }
    }
}
