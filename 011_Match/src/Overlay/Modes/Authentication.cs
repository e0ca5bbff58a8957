/*
 * Lists the plugin names in use, with the last progress sync date and time appended when one is
 * recorded. It then adds the sync message if it has text, and a line when remote storage cannot
 * show popups.
 */
using System;

namespace Match.Overlay.Modes
{
    public class Authentication : OverlayMode
    {
        public Authentication() : base("Authentication")
        {
        }

        public override void Update(float delta)
        {
            // A null plugin list becomes an empty string so the sync text can still be appended.
            string g = RavePlugins.GetNamesOfUsedPlugins() ?? "";
            DateTime? lastTimeProgressSynced = RemoteStorage.LastTimeProgressSyncedDate;
            if (lastTimeProgressSynced != null)
                g += " Last sync: " + lastTimeProgressSynced.Value.ToShortDateString() + " " + lastTimeProgressSynced.Value.ToLongTimeString();
            AddInfoString(g);
            if (!string.IsNullOrEmpty(RemoteStorage.LastTimeProgressSyncedMessage))
            {
                AddInfoString("Message: " + RemoteStorage.LastTimeProgressSyncedMessage);
            }

            if (!RemoteStorage.CanShowPopups)
            {
                AddInfoString("Confict dilog blocked");
            }
        }
    }
}
