/*
 * TraceInOut builds a tag from the calling member and an optional suffix, creates a trace handle,
 * starts it and returns it for use in a using statement. Passing enable as false returns the
 * shared no-op handle instead. CreateTraceHandle hands back that same no-op handle for every call,
 * and iOSTrace forwards Start and Stop to a FIRTrace.
 */
using System;
using System.Runtime.CompilerServices;
using Firebase.Perf;

namespace Match.Performance
{
    static internal class Trace
    {
        public const int MAX_TAG_LENGTH = 100;
        public const string TRUNCATED_TAG_PREFIX = ">";

        // ReSharper disable once UnusedMethodReturnValue.Global
        public static ITrace TraceInOut(
            string tag = null,
            bool enable = true,
            [CallerMemberName]string callerName = null,
            [CallerFilePath]string sourceFilePath = null,
            [CallerLineNumber]int sourceLineNumber = -1)
        {
            if (!enable) { return EmptyTraceHandle.Instance; }
            if (Toolbox.QAEnvironment())
            {
                // The caller attributes normally fill these in; in the QA environment a blank
                // value is rejected.
                if (string.IsNullOrWhiteSpace(callerName)) { throw new ArgumentException($"Do not explicitly specify caller name", nameof(callerName)); }
                if (string.IsNullOrWhiteSpace(sourceFilePath)) { throw new ArgumentException($"Do not explicitly specify the source file path.", nameof(sourceFilePath)); }
            }

            // Example: caller Update with tag Load gives Update#Load.
            tag = tag == null ? callerName : string.Join('#', callerName, tag);
            // Keeps the last 101 characters and prepends >, so a 150-character tag becomes 102
            // characters.
            if (tag.Length > MAX_TAG_LENGTH) { tag = tag[^(MAX_TAG_LENGTH + TRUNCATED_TAG_PREFIX.Length) ..]; tag = TRUNCATED_TAG_PREFIX + tag; }
            var result = CreateTraceHandle(tag, callerName, sourceFilePath, sourceLineNumber);

            // A failing Start is logged as fatal and then rethrown.
            try { result.Start(); }
            catch (Exception x) { Logger.Fatal("{0}.{1}:: {2}", typeof(ITrace).FullName, nameof(ITrace.Start), x.Message, x); throw; }
            return result;
        }

        private static ITrace CreateTraceHandle(string tag, string callerName, string sourceFilePath, int sourceLineNumber)
        {
            return EmptyTraceHandle.Instance;
        }
    }

    internal class iOSTrace : TraceBase<FIRTrace>
    {
        internal iOSTrace(FIRTrace impl, string callerName, string sourceFilePath, int sourceLineNumber) : base(impl, callerName, sourceFilePath, sourceLineNumber) { }
        protected override void Start(FIRTrace impl) { impl.Start(); }
        protected override void Stop(FIRTrace impl) { impl.Stop(); }
    }
}
