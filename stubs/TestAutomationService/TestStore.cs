// Stand-in for the test-management service: what it was told (test runs with their test cases, logs,
// attachments and outcomes; bulk result files; applied configurations) and the test plans and
// configurations it answers from (a plain XML file:
// <TestPlans><Project server="..." name="..."><Plan id="7"><TestCase id="101"><Configuration id="1" /></TestCase></Plan>
// <Configuration id="1" name="..."><Variable name="DeviceId" value="..." /></Configuration></Project></TestPlans>).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenveZa.TestAutomation.Tests;

namespace TestAutomationService
{
    public class TestStore
    {
        public class TestCaseResult
        {
            public int TestCaseId;
            public int Configuration;
            public readonly List<string> Log = new List<string>();
            /// <summary>The path of each attachment and its content as it was when it was added.</summary>
            public readonly List<KeyValuePair<string, byte[]>> Attachments = new List<KeyValuePair<string, byte[]>>();
            public TestOutcome? Outcome;
        }

        public class TestRun
        {
            public string Server, Project, Suite;
            public int TestPlan;
            public readonly List<TestCaseResult> Results = new List<TestCaseResult>();
            public readonly List<KeyValuePair<string, byte[]>> BulkUpdates = new List<KeyValuePair<string, byte[]>>();
            public bool Ended;
        }

        private readonly XElement _plans;

        public TestStore(string plansFile)
        {
            _plans = plansFile != null ? XDocument.Load(plansFile).Root : new XElement("TestPlans");
        }

        public readonly List<TestRun> Runs = new List<TestRun>();

        public readonly List<string> AppliedConfigurations = new List<string>();

        public TestRun ActiveRun;

        public TestCaseResult ActiveTestCase;

        /// <summary>Writes each call and its answer to the output.</summary>
        public T Told<T>(T answer, string call, params object[] args)
        {
            object shown = answer is System.Collections.IEnumerable items && !(answer is string) ? string.Join(", ", items.Cast<object>()) : (object)answer;
            Console.WriteLine("TestAutomationService: {0}({1}) -> {2}", call, string.Join(", ", args), shown);
            return answer;
        }

        private XElement Project(string server, string project) =>
            _plans.Elements("Project").FirstOrDefault(p => (string)p.Attribute("server") == server && (string)p.Attribute("name") == project);

        private XElement Plan(string server, string project, int testPlan) =>
            Project(server, project)?.Elements("Plan").FirstOrDefault(p => (int)p.Attribute("id") == testPlan);

        public bool HasPlan(string server, string project, int testPlan) => Plan(server, project, testPlan) != null;

        public IEnumerable<int> Configurations(string server, string project, int testPlan, int testCaseId) =>
            Plan(server, project, testPlan)?.Elements("TestCase").Where(t => (int)t.Attribute("id") == testCaseId)
                .Elements("Configuration").Select(c => (int)c.Attribute("id")).ToList() ?? new List<int>();

        public IDictionary<string, string> Variables(string server, string project, int configurationId) =>
            Project(server, project)?.Elements("Configuration").Where(c => (int)c.Attribute("id") == configurationId)
                .Elements("Variable").ToDictionary(v => (string)v.Attribute("name"), v => (string)v.Attribute("value")) ?? new Dictionary<string, string>();

        /// <summary>Whether a configuration of the name (or id) is known.</summary>
        public bool IsConfiguration(string configuration) =>
            _plans.Elements("Project").Elements("Configuration").Any(c => (string)c.Attribute("name") == configuration || (string)c.Attribute("id") == configuration);

        public static byte[] Read(string path) => File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}
