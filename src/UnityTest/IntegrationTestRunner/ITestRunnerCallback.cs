/*
 * Receives an integration test run's progress through TestResult values: calls for the whole run,
 * for each single test, and for the tests left unrun when the run is interrupted.
 */
using System.Collections.Generic;

namespace UnityTest.IntegrationTestRunner
{
    public interface ITestRunnerCallback
    {
        void RunStarted(string platform,List<TestResult> testsToRun);
        void RunFinished (List<TestResult> testResults);
        void TestStarted (TestResult test);
        void TestFinished(TestResult test);
        void TestRunInterrupted(List<TestResult> testsNotRun);
    }
}
