/*
 * Defines trace handles that are started only through the interface and stopped at most once.
 * ITrace's default Start throws, so a handle must be either EmptyTraceHandle, a no-op singleton,
 * or a TraceBase subclass. TraceBase holds the underlying trace state and hands it to Start and
 * Stop. If a TraceBase handle is finalized without having been disposed, it logs the caller's
 * location and the required using pattern, then still stops the trace.
 */
using System;

namespace Match.Performance
{
    public interface ITrace : IDisposable
    {
        internal void Start() { throw new InvalidOperationException("Implementations must derive from " + typeof(TraceBase<>).FullName); }
    }

    sealed internal class EmptyTraceHandle : ITrace
    {
        public static readonly EmptyTraceHandle Instance = new();

        private EmptyTraceHandle()
        {
        }

        void ITrace.Start()
        {
        }

        public void Dispose()
        {
        }
    }

    public abstract class TraceBase<TState> : ITrace where TState : class
    {
        private TState impl;
        private readonly string callerName;
        private readonly string sourceFilePath;
        private readonly int sourceLineNumber;

        protected abstract void Start(TState impl);
        protected abstract void Stop(TState impl);

        internal TraceBase(TState impl, string callerName, string sourceFilePath, int sourceLineNumber)
        {
            this.impl = impl;
            this.callerName = callerName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
        }

        ~TraceBase() { Dispose(false); }
        void IDisposable.Dispose() { Dispose(true); }
        private void Dispose(bool @explicit)
        {
            var snp = impl;
            // Clearing impl before Stop makes any later Dispose or finalizer call a no-op.
            impl = null;// Not thread safe

            if (!@explicit && snp is not null)
            {
                Logger.Error("[YDIW:{0}] {1}:{2}", callerName, sourceFilePath, sourceLineNumber);
                Logger.Error("{1} must be called with a using statement: using var _ = {0}.{1}( ... )", nameof(Trace), nameof(Performance.Trace.TraceInOut));
            }

            if (snp is not null)
            {
                Stop(snp);
            }
        }

        // ReSharper disable once UnusedMember.Local
        void ITrace.Start()// Must not be accessed explicitly
        {
            var snp = impl;
            // Starting a handle that has already been disposed throws.
            if (snp is null) { throw new InvalidOperationException(); }

            Start(snp);
        }
    }
}
