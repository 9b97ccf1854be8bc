// Stand-in for Unity Test Tools' TestResult (UnityTest): the result type ITestRunnerCallback names.
namespace UnityTest
{
    public class TestResult
    {
    }
}
