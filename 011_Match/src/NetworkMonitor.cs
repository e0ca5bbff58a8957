/*
 * Reports whether the network is reachable through a lazily created singleton. The instance polls
 * the reachability check once a second on a background loop and hands each result to the main
 * update loop. IsAvailable reads the cached value, or computes it on the spot when none is cached
 * yet or after Reset. MonitoringTask is a separate coroutine that polls the Toolbox check and
 * raises NetworkStatusChanged whenever the status flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Match.Advertisement;
using Match.Testing;

namespace Match
{
    public class NetworkMonitor
    {
        public static event NetworkStatusChangedHandler NetworkStatusChanged;

        /// <summary>
        /// Debug settings force offline, and both IsAvailable and the polling loop honour this
        /// before querying reachability.
        /// </summary>
        public static bool OfflineMode => DebugData.OfflineMode || (DebugData.TryGetInstance(out var data) && data.EmulateNoNetwork);

        private interface IImplementation
        {
            bool GetIsAvailable();
        }

        private readonly IImplementation implementation;
        private readonly Task task;
        /// <summary>
        /// Lazy uses the parameterless constructor, so the first read of Instance also starts the
        /// polling loop.
        /// </summary>
        private static readonly Lazy<NetworkMonitor> instance = new Lazy<NetworkMonitor>();
        private bool? isAvailable;

        private class IOSImplementation : IImplementation
        {
            public bool GetIsAvailable()
            {
                NetworkStatus status = Reachability.InternetConnectionStatus();

                return status != NetworkStatus.NotReachable;
            }
        }

        public NetworkMonitor()
        {
            implementation = new IOSImplementation();
            // The task loops without end and is kept only as a reference.
            task = UpdateStatusAsync();
        }

        public static NetworkMonitor Instance => instance.Value;

        public bool IsAvailable
        {
            get
            {
                if (isAvailable == null)
                {
                    isAvailable = !OfflineMode && implementation.GetIsAvailable();
                }
                return (bool)isAvailable;
            }
        }

        public async Task UpdateStatusAsync()
        {
            Logger.Write($"Async call to {nameof(UpdateStatusAsync)}");

            while (true)
            {
                // With ConfigureAwait(false) the loop resumes on a pool thread. That is why the
                // result is posted to the next application update rather than written directly.
                await Task.Delay(1000).ConfigureAwait(false);
                bool isAvailable = !OfflineMode && implementation.GetIsAvailable();
                Lime.Application.InvokeOnNextUpdate(() =>
                {
                    // The captured local, not the field, holds this poll's result. The field is
                    // written only on the update loop.
                    this.isAvailable = isAvailable;
                });
            }
        }

        public void Reset()
        {
            isAvailable = null;
        }

        public static IEnumerator<object> MonitoringTask()
        {
            // Starts by assuming online, so the first event fires only if the first check finds
            // the network down.
            bool isOnlineThen = true;
            while (true)
            {
                // Checks are paused while Bot.FrameSkipMode is set, and a change made meanwhile is
                // reported on the next unpaused pass.
                if (!Bot.FrameSkipMode)
                {
                    bool isOnlineNow = Toolbox.IsNetworkAvailable();
                    if (isOnlineNow != isOnlineThen)
                    {
                        NetworkStatusChanged(isOnlineNow);
                        isOnlineThen = isOnlineNow;
                    }
                }
                // Yielding 1f makes the coroutine wait one second between checks.
                yield return 1f;
            }
        }
    }
}
