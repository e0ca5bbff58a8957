/*
 * Debug menus that list social users who have game progress, ten per page, and open one user's
 * per-city progress. ShowFriends starts at page 0. Each paging item builds a fresh menu by calling
 * the helper again with the page one lower or higher. Picking a user opens a menu of that user's
 * city stats.
 */
using System;
using Lime;
using Lime.PopupMenu;
using Match.Social;
using System.Linq;

namespace Match.Facebook
{
    public static class DatabaseBrowser
    {
        public static void ShowFriends()
        {
            ShowFriendsHelper(0);
        }

        private static void ShowFriendsHelper(int page)
        {
            // Positions count only users with non-null GameProgress. Page 1 covers positions 10 to
            // 19, which are shown numbered 11 to 20.
            int limitLow = page * 10;
            int limitHigh = page * 10 + 10 - 1;
            Menu menu = new Menu(The.World, 15, 600, 768);
            int i = 0;
            bool prevAdded = false;
            bool nextAdded = false;
            foreach (SocialUser friend in The.SocialDatabase.Users)
            {
                if (friend.GameProgress != null)
                {
                    if (i < limitLow)
                    {
                        // Added once, on the first skipped user, so it sits above the listed
                        // users.
                        if (!prevAdded)
                        {
                            prevAdded = true;
                            menu.Add(new StringItem("-- prev 10 --", delegate { ShowFriendsHelper(page - 1); }));
                        }
                    }
                    else if (i > limitHigh)
                    {
                        // Added once, on the first user past the page, so it follows the listed
                        // users.
                        if (!nextAdded)
                        {
                            nextAdded = true;
                            menu.Add(new StringItem("-- next 10 --", delegate { ShowFriendsHelper(page + 1); }));
                        }
                    }
                    else
                    {
                        menu.Add(new StringItem(string.Format("{0}: {1}", i + 1, friend.Name), delegate { ShowFriend(friend); }));
                    }
                    i++;
                }
            }
            // i is zero only when no user has game progress at all.
            if (i == 0)
            {
                menu.Add(new StringItem("-- empty --", () => { }));
            }
            menu.Show();
        }

        private static void ShowFriend(SocialUser friend)
        {
            Menu menu = new Menu(The.World, 15, 600, 768);
            menu.Add(new StringItem(friend.Name, () => { }));
            menu.Add(new StringItem("ID: " + friend.FacebookId, () => { }));
            menu.Add(new Separator());
            foreach (City city in Toolbox.EnumerateAvailableCities())
            {
                // GameProgress is non-null here, because only users passing that check get a menu
                // item that leads here.
                var cityData = friend.GameProgress.GetCityData(city);
                int kbs = 0;
                // Counts the true flags in KeyBuildings. The caption also shows how many levels
                // the city data holds.
                foreach (bool kb in cityData.KeyBuildings)
                {
                    if (kb) kbs++;
                }
                var caption = string.Format("{0} (KBs: {1}, levels: {2})", city, kbs, cityData.Levels.Count);
                menu.Add(new StringItem(caption, () => { }));
            }
            menu.Show();
        }
    }
}
