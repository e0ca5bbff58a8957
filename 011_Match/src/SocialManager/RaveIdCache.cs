/*
 * Caches the current Rave user id behind a lock, reading it from the Rave users manager on first
 * access and after Invalidate. Each fresh read also pushes the id to analytics and advertising.
 * Invalidate clears it and raises OnInvalidate on the main thread.
 */
using System;
using CyvaRio;
using Match.Advertisement;

namespace Match.SocialManager
{
    public static class RaveIdCache
    {
        private static string cachedRaveId;

        public static string CurrentRaveId
        {
            get
            {
                lock (lockObject)
                {
                    if (cachedRaveId == null)
                    {
                        // A null result leaves the cache empty, so the next access reads it again
                        // and repeats the analytics calls.
                        cachedRaveId = RaveSocial.UsersManager?.Current?.RaveId;
					Logger.Write("[RaveIdCache]: Cached " + cachedRaveId);
                        FirebaseAnalytics.SetUserProperty("RaveId", cachedRaveId);
                        Match.Advertisement.AdvertisementManager.Instance.SetUserID(cachedRaveId);
                    }
                    return cachedRaveId;
                }
            }
        }

        public static void Invalidate()
        {
            lock (lockObject)
            {
                Logger.Write("[RaveIdCache]: Invalidated");
                cachedRaveId = null;
                // The event is queued to run on the main thread rather than raised while the lock
                // is held.
                Lime.Application.InvokeOnMainThread(() =>
                {
                    OnInvalidate?.Invoke();
                });
            }
        }

        public static event Action OnInvalidate;

        private static object lockObject = new object();
    }
}
