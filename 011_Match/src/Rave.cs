/*
 * Static bridge to the RaveSocial SDK on Apple platforms. It reads the app id from the main
 * bundle's Info dictionary, caches the access token, and reloads contacts. Facebook contacts are
 * turned into SocialUser records. A coroutine overload of FetchFriends wraps the callback version
 * and waits on a flag until it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvaRio;
using Foundation;
using Lime;
using Match.Social;
using ObjCRuntime;

namespace Match
{
    public static class Rave
    {
        public static string AccessToken { get; private set; }
        public static string AppId { get; private set; }

        public static void Initialize()
        {
            FetchAppId();
            FetchAccessToken();
        }

        public static void FetchAccessToken(Action<string> callback = null)
        {
            // AccessToken changes only on success; on error the callback is not invoked, only
            // logged.
            var registerToken = new RaveAccessTokenCallback((token, error) =>
            {
                Logger.Write("Got response from FetchAccessToken");

                if (error == null)
                {
                    AccessToken = token;
                    callback?.Invoke(token);
                }
                else
                {
                    Logger.Write("Rave FetchAccessToken error: {0}", error.ToString());
                }
            });

            RaveSocial.UsersManager.FetchAccessToken(registerToken);
        }

        private static void FetchAppId()
        {
            // Tries the nested settings key first, then the flat key; AppId stays null if neither
            // is present.
            var appId = Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("RaveSettings.General.ApplicationID");
            if (appId == null)
            {
                appId = Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("RaveApplicationID");
            }
            AppId = appId?.ToString();
        }

        public static bool IsLoggedIn()
        {
            // Guest sessions do not count as logged in.
            return RaveSocial.IsLoggedIn && !RaveSocial.IsLoggedInAsGuest;
        }

        public static void FetchFriends(Action<List<SocialUser>> callback)
        {
            Logger.Write("Rave Loading friends...");
            var loadFriendsCompleted = false;
            // The flag lets only the first completion reach the callback. The callback receives
            // null on error and an empty list when there are no contacts, so callers can tell
            // failure apart from having no friends.
            var connectionHandler = new RaveCompletionCallback(error =>
            {
                if (!loadFriendsCompleted)
                {
                    loadFriendsCompleted = true;

                    if (error != null)
                    {
                        Logger.Write("Rave LoadFriends error: {0}", error.ToString());
                        callback(null);
                    }
                    else
                    {
                        if (RaveSocial.ContactsManager.All.Count > 0)
                        {
                            var friends = MapRaveHomiesToSocialUsers(RaveSocial.ContactsManager.All.ToArray<RaveContact>());
                            callback(friends);
                        }
                        else
                        {
                            callback(new List<SocialUser>());
                        }
                    }
                }
            });
            RaveSocial.ContactsManager.UpdateAll(connectionHandler);
        }

        /// <summary>
        /// Returns a wait predicate for coroutines; taskResult.Value is null when loading failed.
        /// </summary>
        public static WaitPredicate FetchFriends(TaskResult<List<SocialUser>> taskResult)
        {
            var fetchingInProgress = true;
            FetchFriends(friends =>
            {
                taskResult.Value = friends;
                fetchingInProgress = false;
            });
            return Task.WaitWhile(() => fetchingInProgress);
        }

        internal static List<SocialUser> MapRaveHomiesToSocialUsers(IList<RaveContact> homies)
        {
            var friends = new List<SocialUser>();

            foreach (var rawContact in homies)
            {
                Logger.Write("Rave: Friends loaded ({0})", friends.Count);

                // Only Facebook contacts are kept.
                if (!rawContact.IsFacebook)
                {
                    continue;
                }

                Logger.Write("Rave: Friends loaded ({0})", friends.Count);

                var newFriend = new SocialUser();
                if (rawContact.User != null)
                {
                    newFriend.FacebookId = rawContact.User.FacebookId;
                    newFriend.Email = rawContact.User.Email;
                    newFriend.RaveId = rawContact.User.RaveId;
                }
                else
                {
                    // Without a linked user, the Facebook id comes from the contact's "Facebook"
                    // external id.
                    newFriend.FacebookId =
                        (NSString) rawContact.ExternalIds.ObjectForKey(new NSString("Facebook"));
                }

                newFriend.Name = rawContact.DisplayName;
                newFriend.NewPictureUrl = rawContact.PictureURL;

                friends.Add(newFriend);
            }

            Logger.Write("Rave: Friends loaded ({0})", friends.Count);

            return friends;
        }
    }
}
