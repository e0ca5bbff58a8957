/*
 * Creates Random instances for the board. When board logging is enabled in the debug data, it
 * returns a subclass that raises RandomCreated once and RandomInvoked for each drawn value, both
 * tagged with the given id. Otherwise callers get a plain Random. The caller's member name and
 * line are filled in by the compiler and passed to RandomCreated.
 */
using System;
using System.Runtime.CompilerServices;
using System.Globalization;
using Match.Testing;

#nullable enable

namespace Match
{
    public static class BoardRandomProvider
    {
        public delegate void RandomCreatedDelegate(string id, int seed, string memberName, int sourceLineNumber);
        public delegate void RandomInvokedDelegate(string id, int seed, string value);

        public static event RandomInvokedDelegate? RandomInvoked;
        public static event RandomCreatedDelegate? RandomCreated;

        /// <summary>
        /// Re-evaluated on every New call. It is true only if a DebugData instance exists and has
        /// board logging switched on.
        /// </summary>
        public static bool Debug => DebugData.TryGetInstance(out var debugData) && debugData.EnableBoardLogging;
        
        public static Random New(string id, int? seed = null, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            if (Debug)
                return seed == null ? new DebugRandom(id, memberName, sourceLineNumber) : new DebugRandom(id, seed.Value, memberName, sourceLineNumber);

            return seed == null ? new Random() : new Random(seed.Value);
        }

        private class DebugRandom : Random
        {
            private readonly string id;
            private readonly int seed;

            /// <summary>
            /// Without a seed, the seed field stays 0, so both events report 0 for time-seeded
            /// instances.
            /// </summary>
            public DebugRandom(string id, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0)
            {
                this.id = id;

                RandomCreated?.Invoke(id, seed, memberName, sourceLineNumber);
            }

            public DebugRandom(string id, int seed, [CallerMemberName] string memberName = "", [CallerLineNumber] int sourceLineNumber = 0) : base(seed)
            {
                this.id = id;
                this.seed = seed;

                RandomCreated?.Invoke(id, seed, memberName, sourceLineNumber);
            }

            private void InvokeRandomWithMessage(string message) => RandomInvoked?.Invoke(id, seed, message);

            /// <summary>
            /// Only the four overrides below report their values. Other Random members are not
            /// overridden here and raise no event of their own.
            /// </summary>
            public override int Next(int maxValue)
            {
                var n = base.Next(maxValue);
                InvokeRandomWithMessage(n.ToString());
                return n;
            }

            public override int Next()
            {
                var n = base.Next();
                InvokeRandomWithMessage(n.ToString());
                return n;
            }

            public override int Next(int minValue, int maxValue)
            {
                var n = base.Next(minValue, maxValue);
                InvokeRandomWithMessage(n.ToString());
                return n;
            }

            public override double NextDouble()
            {
                var n = base.NextDouble();
                // Uses the invariant culture so that logged doubles look the same under every
                // locale, for example 0.5 rather than 0,5.
                InvokeRandomWithMessage(n.ToString(CultureInfo.InvariantCulture));
                return n;
            }
        }
    }
}
