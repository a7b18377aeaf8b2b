using System.Diagnostics;

namespace QUADATO.Harness.Common
{
    /// <summary>
    /// Reports problems to the trace listeners of the calling program; it never throws, the callers carry on.
    /// </summary>
    public static class Log
    {
        public static void Warn(string message)
        {
            Trace.TraceWarning(message);
        }

        public static void Fail(string message)
        {
            Trace.TraceError(message);
        }
    }

    public static class RedPillMod
    {
        public static void Assert(bool condition, string owner, string message)
        {
            if (!condition)
                Log.Fail(owner + ": " + message);
        }
    }
}
