/*
 * Holds the persisted social state: access token, friend users, the player's own user, generated
 * friend events and inbox requests. It is loaded once from a binary cache file when the class is
 * first used, and Save writes the whole object back. NewUsersListReceived compares each friend's
 * previous and new progress per city with the player's own and queues events such as a newly built
 * key building or a beaten high score. GetUserEvent first drops expired events, then picks one for
 * a city: the newest unshown one, otherwise the one shown longest ago.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lime;
using Yuzu;

namespace Match.Social
{
    public class SocialDatabase
    {
        /// <summary>
        /// Loaded during static initialization; a missing or unreadable cache gives an empty
        /// database instead of an exception.
        /// </summary>
        public static readonly SocialDatabase Instance = Load();

        [YuzuMember]
        public string AccessToken;

        [YuzuMember]
        public List<SocialUser> Users = new List<SocialUser>();

        [YuzuMember]
        public SocialUser Me = new SocialUser();

        [YuzuMember]
        public List<SocialUserEvent> UserEvents = new List<SocialUserEvent>();

        [YuzuMember]
        public List<SocialRequest> Requests = new List<SocialRequest>();

        /// <summary>
        /// Load turns an empty stored token into null, so an empty token also counts as absent.
        /// </summary>
        public bool GotAccessToken => AccessToken != null;

        /// <summary>
        /// A cache file that fails to load is logged and deleted, so the next start does not hit
        /// the same failure and begins with an empty database.
        /// </summary>
        private static SocialDatabase Load()
        {
            var cacheFilePath = GetCacheFilePath();
            if (File.Exists(cacheFilePath))
            {
                try
                {
                    var socialDatabase = The.Persistence.ReadFromFile<SocialDatabase>(cacheFilePath);
                    if (socialDatabase.AccessToken == "")
                    {
                        socialDatabase.AccessToken = null;
                    }
                    return socialDatabase;
                }
                catch (Exception e)
                {
                    Logger.Warn($"[SocialDatabase] Failed to load cache from disk: {e}");
                    File.Delete(cacheFilePath);
                }
            }
            return new SocialDatabase();
        }

        /// <summary>
        /// Failures are logged and not rethrown; an IOException also sets
        /// NotEnoughDiskSpaceMsgPending.
        /// </summary>
        public void Save()
        {
            var cacheFilePath = GetCacheFilePath();
            try
            {
                The.Persistence.WriteToFile(cacheFilePath, this, Persistence.Format.Binary);
            }
            catch (IOException ex)
            {
                The.Application.NotEnoughDiskSpaceMsgPending = true;
                Logger.Write("Failed to save SocialDatabase IOException: {0}", ex);
            }
            catch (Exception ex)
            {
                Logger.Write("Failed to save SocialDatabase: {0}", ex);
            }
        }

        /// <summary>
        /// Stores the request unless one with its id is stored or the inbox holds InboxGiftLimit requests (unless the
        /// limit is ignored); false when nothing was stored.
        /// </summary>
        public bool AddRequest(SocialRequest request, bool ignoreLimit = false)
        {
            // && binds tighter than ||, so a duplicate id is rejected even when ignoreLimit is
            // true.
            if (Requests.Any(r => r.Id == request.Id) || !ignoreLimit && Requests.Count >= The.Config.InboxGiftLimit)
            {
                return false;
            }
            Requests.Add(request);
            return true;
        }

        public void RemoveRequest(SocialRequest request) => Requests.Remove(request);

        static string GetCacheFilePath()
        {
            return Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Library), "SocialCache.dat");
        }

        /// <summary>
        /// Requests and Me are kept; only the token, friend users and events are cleared.
        /// </summary>
        public void Clear()
        {
            AccessToken = null;
            Users.Clear();
            UserEvents.Clear();
        }

        /// <summary>
        /// Gives false for a null request or a Type string that matches no SocialRequestType.
        /// </summary>
        public static bool IsLifeOrResourceAsk(SocialRequest request)
        {
            bool result = false;

            if (request != null)
            {
                if (request.RequestType != null)
                {
                    if (IsLifeOrResourceAsk((SocialRequestType) request.RequestType))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        public static bool IsLifeOrResourceAsk(SocialRequestType type)
        {
            return type.Equals(SocialRequestType.AskForArt) ||
                   type.Equals(SocialRequestType.AskForCoins) ||
                   type.Equals(SocialRequestType.AskForLife) ||
                   type.Equals(SocialRequestType.AskForScience) ||
                   type.Equals(SocialRequestType.AskForTech);
        }

        /// <summary>
        /// A null list is ignored and Users kept. Otherwise events are created for each friend that
        /// has both new and previous progress, PreviousGameProgress is cleared so the same change
        /// does not produce events again, and the given list replaces Users.
        /// </summary>
        public void NewUsersListReceived(List<SocialUser> users)
        {
            if (users == null)
                return;

            foreach (var friend in users)
            {
                GameProgress friendNewProgress = friend.GameProgress;
                GameProgress friendPreviousProgress = friend.PreviousGameProgress;

                if (friendNewProgress != null && friendPreviousProgress != null)
                {
                    foreach (var city in Toolbox.EnumerateAvailableCities())
                    {
                        AddCityEvents(friend.LocalizedName, city,
                            friendPreviousProgress.GetCityDataRaw(city),
                            friendNewProgress.GetCityDataRaw(city),
                            The.Progress.GetCityDataRaw(city));

                        friend.PreviousGameProgress = null; // after all, this is not previous one any more
                    }
                }
            }

            Users = users;
        }

        /// <summary>
        /// Adds at most one building event, then one score event for each level where the friend's
        /// top score went from at most the player's to above it. Example: on level index 4, old
        /// 900, new 1200 and player 1000 give an event for level 5; an old score of 1100 gives
        /// none, since the friend was already ahead.
        /// </summary>
        void AddCityEvents(string name, City city, CityData oldData, CityData newData, CityData playerData)
        {
            if (oldData == null || newData == null)
            {
                return;
            }

            // Runs from the last index down and stops at the first hit, so only the highest newly
            // built key building is reported.
            for (int i = Math.Min(oldData.KeyBuildings.Count, newData.KeyBuildings.Count) - 1; i >= 0; --i)
            {
                if (!oldData.KeyBuildings[i] && newData.KeyBuildings[i])
                {
                    string buildingName = city.KeyBuildingName(i);
                    buildingName = Toolbox.LocalizeAndApplyBracketsWithText(buildingName).Replace("\n", "");
                    AddEvent("[357]{0} just built {1}".Localize(name, buildingName));
                    break;
                }
            }

            // Without player data only the building event can be made.
            if (playerData == null)
            {
                return;
            }

            for (int i = Math.Min(playerData.Levels.Count, newData.Levels.Count) - 1; i >= 0; --i)
            {
                // A level missing from the old data counts as score 0, so a friend passing the
                // player on a newly reached level also produces an event.
                int oldLevelScore = (i < oldData.Levels.Count) ? oldData.Levels[i].topScore : 0;
                int newLevelScore = newData.Levels[i].topScore;
                int playerLevelScore = playerData.Levels[i].topScore;

                if (oldLevelScore <= playerLevelScore && newLevelScore > playerLevelScore)
                {
                    AddEvent("[358]{0} just passed your high score on level {1}".Localize(name, i + 1), city);
                }
            }
        }

        void AddEvent(string message, City? city = null)
        {
            if (UserEvents == null)
                UserEvents = new List<SocialUserEvent>();

            var eventItem = new SocialUserEvent();
            eventItem.Message = message;
            eventItem.dateCreated = DateTime.UtcNow;
            eventItem.city = city;
            UserEvents.Add(eventItem);
        }

        /// <summary>
        /// Removes events dated in the future or older than UserEventExpirationTime seconds, and
        /// reports whether any remain.
        /// </summary>
        bool ClearExpiredUserEvents()
        {
            if (UserEvents != null)
            {
                var now = DateTime.UtcNow;
                UserEvents.RemoveAll(ev => ev.dateCreated > now || (now - ev.dateCreated).TotalSeconds > (The.Config.UserEventExpirationTime));
                return UserEvents.Any();
            }
            return false;
        }

        /// <summary>
        /// Stamping dateShown moves the event out of the unshown group, so the next call prefers
        /// another event.
        /// </summary>
        public string GetUserEvent(City city)
        {
            if (!ClearExpiredUserEvents())
                return null;

            SocialUserEvent eventItem = ChooseEvent(city);
            if (eventItem != null)
            {
                eventItem.dateShown = DateTime.UtcNow;
                return eventItem.Message;
            }
            return null;
        }

        /// <summary>
        /// Only events with no city or the given city qualify. Among unshown ones the most recently
        /// created wins; if none qualifies, the shown one with the oldest dateShown wins, which
        /// rotates shown events. Null when nothing qualifies.
        /// </summary>
        public SocialUserEvent ChooseEvent(City city)
        {
            // 1 chose new events
            SocialUserEvent chosenEvent = null;
            foreach (var item in UserEvents)
            {
                if (!item.dateShown.HasValue)
                {
                    if ((chosenEvent == null) || (chosenEvent.dateCreated < item.dateCreated))
                    {
                        if (!item.city.HasValue || item.city.Value == city)
                            chosenEvent = item;
                    }
                }
            }

            if (chosenEvent != null)
                return chosenEvent;

            // 2 chose oldest shown event
            foreach (var item in UserEvents)
            {
                if (item.dateShown.HasValue)
                {
                    if ((chosenEvent == null) || (chosenEvent.dateShown.Value > item.dateShown.Value))
                    {
                        if (!item.city.HasValue || item.city.Value == city)
                            chosenEvent = item;
                    }
                }
            }

            return chosenEvent;
        }
    }

    /// <summary>
    /// A null dateShown means the event was never shown.
    /// </summary>
    public class SocialUserEvent
    {
        [YuzuMember]
        public string Message;
        [YuzuMember]
        public DateTime dateCreated;  // DateTime.UtcNow
        [YuzuMember]
        public DateTime? dateShown;   // DateTime.UtcNow
        [YuzuMember]
        public City? city;            // related city for this event
    }
}
