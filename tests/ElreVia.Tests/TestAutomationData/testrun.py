# A test run of plan 7 on the test-management service: each test case of the plan in its first
# configuration, its log, the attachment given and its outcome; then a configuration applied.
# Arguments: the attachment's file.
import sys
server, project = "http://tfs.local:8080/tfs", "MCS"
assert test_manager.StartTestRun(server, project, 7)
assert test_manager.IsTestRunActive()
assert not test_manager.StartTestRun(server, project, 7), "a second run while one is active"
for case, outcome in ((101, TestOutcome.Passed), (102, TestOutcome.Failed)):
    configuration = list(test_manager.GetTestConfigurations(server, project, 7, case))[0]
    variables = dict(test_manager.GetConfigurationVariables(server, project, configuration))
    test_result_manager.StartTestCase(case, configuration)
    test_result_manager.Log("case %d on %s" % (case, variables["DeviceId"]))
    test_result_manager.AddAttachment(sys.argv[1])
    test_result_manager.EndTestCase(outcome)
assert configuration_manager.ApplyConfiguration("Drive over Ethernet")
assert not configuration_manager.ApplyConfiguration("No such configuration")
assert test_manager.EndTestRun()
assert not test_manager.EndTestRun(), "no run is active any more"
print("test run of plan 7 ended")
