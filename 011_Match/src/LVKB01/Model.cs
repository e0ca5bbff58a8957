/*
 * Holds the saved progress and app data for this level type, marked for both ProtoBuf and Yuzu
 * serialization. Just before either class is written, an empty list is replaced with three zeros,
 * so an untouched record is saved with three entries.
 */
using System.Collections.Generic;

namespace Match.LVKB01
{
    using ProtoBuf;
    using Yuzu;
    using System;

    public class Model
    {
        [ProtoContract, YuzuAll]
        public class ProgressData
        {
            /// <summary>
            /// ProtoBuf member numbers identify fields in the binary data, so existing numbers must
            /// not be reused or changed.
            /// </summary>
            [ProtoMember(1)]
            public int CurrentJackpotValue;
            [ProtoMember(2)]
            public int GamesPlayedCount;
            [ProtoMember(3)]
            public int CoinsWonCount;
            [ProtoMember(4)]
            public int JackpotsWonCount;
            [ProtoMember(5)]
            public List<int> MissionStarCounts = new List<int>();
            [ProtoMember(6)]
            public int WonInARowTimesCount;
            [ProtoMember(7)]
            public DateTime JackPotExpirationDate;

            [ProtoBeforeSerialization, YuzuBeforeSerialization]
            public void OnSerialization()
            {
                // Only an empty list is replaced; a list holding any other number of entries is
                // saved as it is.
                if (MissionStarCounts.Count == 0)
                    MissionStarCounts = new List<int>() { 0, 0, 0 };
            }
        }

        [ProtoContract, YuzuAll]
        public class AppData
        {
            [ProtoMember(1)]
            public List<int> MissionsProgress = new List<int>();
            [ProtoMember(2)]
            public bool HasSeenTutorial;

            [ProtoBeforeSerialization, YuzuBeforeSerialization]
            public void OnSerialization()
            {
                if (MissionsProgress.Count == 0)
                    MissionsProgress = new List<int>() { 0, 0, 0 };
            }
        }
    }
}
