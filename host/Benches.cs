using System;

namespace Host
{
    /// <summary>A developer's test benches, each in a scene of its own, named by the host's first argument.</summary>
    internal static class Benches
    {
        internal static string Build(string name)
        {
            throw new ArgumentException("no test bench named " + name);
        }
    }
}
