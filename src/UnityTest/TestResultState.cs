/*
 * Names the possible test outcomes, numbered by declaration order from Inconclusive (0) to
 * Cancelled (7).
 */
using System;

namespace UnityTest
{

    [Serializable]
    public enum TestResultState
    {
        Inconclusive,
        NotRunnable,
        Skipped,
        Ignored,
        Success,
        Failure,
        Error,
        Cancelled,
    }
}
