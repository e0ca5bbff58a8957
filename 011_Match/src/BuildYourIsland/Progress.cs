/*
 * Describes the island-building progress state as a tree of classes that can be written by both
 * Yuzu and protobuf. The root Progress holds islands, which hold areas, which hold spots,
 * upgrades, monuments and effects, and spots hold skins. Beside that tree it keeps monument
 * statues, economy, popup and offer state. The Get accessors create a missing entry the first time
 * an id is looked up, so a lookup can also grow the tree. Each class has a DeepClone, also
 * reachable through ICloneable.Clone, that copies the object memberwise and then replaces each
 * non-null collection and nested object with a fresh copy, recursing down the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;
using Yuzu;

namespace Match.BuildYourIsland
{
    /// <summary>
    /// Root of the progress tree. The string-keyed dictionaries start empty and are filled by the
    /// Get accessors below. Protobuf identifies each member by its ProtoMember number, so an
    /// existing number must not be changed or given to another member without breaking data that
    /// was already saved.
    /// </summary>
    [ProtoContract]
    public class Progress : ICloneable
    {
        /// <summary>
        /// Keyed by island id. GetAreaProgress reads and writes only the "Island1" entry.
        /// </summary>
        [YuzuMember, ProtoMember (1)]
        public SortedDictionary<string, IslandProgress> Islands = new SortedDictionary<string, IslandProgress> ();
        [YuzuMember, ProtoMember (2)]
        public SortedDictionary<string, MonumentStatueProgress> MonumentStatues = new SortedDictionary<string, MonumentStatueProgress> ();
        [YuzuMember, ProtoMember (3)]
        public EconomyProgress EconomyProgress = new EconomyProgress ();
        /// <summary>
        /// Has no initializer, so it is null on a new instance. DeepClone copies it only when it is
        /// set.
        /// </summary>
        [YuzuMember, ProtoMember (4)]
        public ProtoVector2 SavedViewPos;
        /// <summary>
        /// Nullable, so "no scale saved" (null) stays distinct from a saved scale of 0.
        /// </summary>
        [YuzuMember, ProtoMember (5)]
        public float? SavedViewScale;
        [YuzuMember, ProtoMember (6)]
        public TicketMania.Progress TicketManiaProgress = new TicketMania.Progress ();
        [YuzuMember, ProtoMember (7)]
        public bool IsMiniGameCompleted;
        /// <summary>
        /// YuzuDefault marks 0 as this member's default value for Yuzu, which is also the value a
        /// new instance starts with.
        /// </summary>
        [YuzuMember, YuzuDefault (0), ProtoMember (8)]
        public int SpotBuildSkinsRandomSeed;
        [YuzuMember, ProtoMember (9)]
        public bool NeedSelectIslandOnGlobe;
        /// <summary>
        /// Still serialized under tag 10. Keeping the member keeps that number bound to a bool, so
        /// saved data carrying tag 10 is still read as the same type.
        /// </summary>
        [YuzuMember, ProtoMember (10), Obsolete]
        public bool NeedShowMonumentUnlockTutorial;
        /// <summary>
        /// Marked obsolete, but DeepClone still clones it when it is non-null. It starts null here,
        /// unlike the field of the same name in EconomyProgress, which starts with an instance.
        /// </summary>
        [YuzuMember, ProtoMember (11), Obsolete]
        public ProtoDateTime StarterPackBecameAvailiableTime;
        [YuzuMember, ProtoMember (12)]
        public PopupProgress StarterPackPopupProgress = new PopupProgress ();
        /// <summary>
        /// A set, so marking the same area id a second time has no effect: HashSet.Add returns
        /// false and leaves the set unchanged.
        /// </summary>
        [YuzuMember, ProtoMember (13)]
        public HashSet<string> IntroducedNewAreas = new HashSet<string> ();
        [YuzuMember, ProtoMember (14)]
        public bool StarterPackPromoFirstTimeShown;
        [YuzuMember, ProtoMember (15)]
        public HashSet<string> IntroducedNewMonuments = new HashSet<string> ();
        [YuzuMember, ProtoMember (16)]
        public SortedDictionary<string, PopupProgress> MonumentStatuesPopupProgress = new SortedDictionary<string, PopupProgress> ();
        [YuzuMember, ProtoMember (17)]
        public bool ShouldSkipMinigame;
        [YuzuMember, ProtoMember (18)]
        public BadgeProgress BadgeProgress = new BadgeProgress ();
        /// <summary>
        /// Starts as true on a new Progress, unlike the other bool members here, which start as
        /// false.
        /// </summary>
        [YuzuMember, ProtoMember (19)]
        public bool ShouldRevert4AreaProgress = true;
        /// <summary>
        /// This timestamp and the next one start null and stay null until code assigns them.
        /// DeepClone clones each one only when it is set.
        /// </summary>
        [YuzuMember, ProtoMember (20)]
        public ProtoDateTime UpgradesReminderTutorial2ShowTime;
        [YuzuMember, ProtoMember (21)]
        public ProtoDateTime IslandReminderTutorialShowTime;
        /// <summary>
        /// A string, so DeepClone leaves the clone pointing at the same immutable instance.
        /// </summary>
        [YuzuMember, ProtoMember (22)]
        public string UpgradesReminderShownForAreaId;
        [YuzuMember, ProtoMember (23)]
        public HashSet<string> IntroducedNewMonumentsOnPromo = new HashSet<string> ();
        [YuzuMember, ProtoMember (24)]
        public SeasonalSpecialOfferProgress SeasonalSpecialOffer = new SeasonalSpecialOfferProgress ();

        /// <summary>
        /// Get-or-create lookup of an area. On an empty Progress, GetAreaProgress("A") first adds
        /// Islands["Island1"] = new IslandProgress and then adds Areas["A"] = new AreaProgress. A
        /// second call with "A" finds both entries and returns the same AreaProgress instance, so
        /// changes made through it persist in the tree.
        /// </summary>
        public AreaProgress GetAreaProgress (string id)
        {
            // The island key is fixed to "Island1", so areas stored under any other island key are
            // never reached through this method.
            if (!Islands.TryGetValue ("Island1", out var island)) {
                Islands["Island1"] = island = new IslandProgress ();
            }
            // A null id makes SortedDictionary.TryGetValue throw ArgumentNullException. Calling
            // this while enumerating island.Areas with an unknown id adds an entry, which
            // invalidates that enumeration.
            if (!island.Areas.TryGetValue (id, out var progress)) {
                island.Areas[id] = progress = new AreaProgress ();
            }
            return progress;
        }

        /// <summary>
        /// Get-or-create by statue id. The first call for an id stores a new
        /// MonumentStatueProgress, and later calls return that same instance. Like the other
        /// accessors, it adds to the dictionary, so it must not be called for a new id while
        /// MonumentStatues is being enumerated.
        /// </summary>
        public MonumentStatueProgress GetMonumentStatueProgress (string id)
        {
            if (!MonumentStatues.TryGetValue (id, out var monumentStatueProgress)) {
                MonumentStatues[id] = monumentStatueProgress = new MonumentStatueProgress ();
            }
            return monumentStatueProgress;
        }

        /// <summary>
        /// Get-or-create by id in MonumentStatuesPopupProgress. This dictionary is separate from
        /// MonumentStatues, so an id can have a popup entry without a statue entry, and the
        /// reverse.
        /// </summary>
        public PopupProgress GetMonumentStatuePopupProgress (string id)
        {
            if (!MonumentStatuesPopupProgress.TryGetValue (id, out var popupProgress)) {
                MonumentStatuesPopupProgress[id] = popupProgress = new PopupProgress ();
            }

            return popupProgress;
        }

        #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public Progress DeepClone ()
        {
            // MemberwiseClone must come first. It copies every field, including value types,
            // strings and the nullable scale. The steps below then replace each non-null reference
            // member, so that the clone stops sharing it with this object.
            Progress other = (Progress) this.MemberwiseClone ();
            if (this.Islands != null) {
                // A new SortedDictionary gets the same string keys in the same sorted order. Each
                // value is cloned through its own DeepClone, and a null value is stored as null.
                // For example, an Islands map with one island holding two areas becomes a new map
                // with a new IslandProgress and two new AreaProgress objects.
                other.Islands = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.IslandProgress> ();
                foreach (var __KeyValue in this.Islands) other.Islands.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.IslandProgress) null);
            }
            if (this.MonumentStatues != null) {
                other.MonumentStatues = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.MonumentStatueProgress> ();
                foreach (var __KeyValue in this.MonumentStatues) other.MonumentStatues.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.MonumentStatueProgress) null);
            }
            if (this.EconomyProgress != null) {
                other.EconomyProgress = this.EconomyProgress.DeepClone();
            }
            // Clone returns object, so the result is cast back to ProtoVector2. The same cast
            // pattern is used for each ProtoDateTime below.
            if (this.SavedViewPos != null) {
                other.SavedViewPos = (global::Lime.ProtoVector2) this.SavedViewPos.Clone();
            }
            if (this.TicketManiaProgress != null) {
                other.TicketManiaProgress = this.TicketManiaProgress.DeepClone();
            }
            if (this.StarterPackBecameAvailiableTime != null) {
                other.StarterPackBecameAvailiableTime = (global::Lime.ProtoDateTime) this.StarterPackBecameAvailiableTime.Clone();
            }
            if (this.StarterPackPopupProgress != null) {
                other.StarterPackPopupProgress = this.StarterPackPopupProgress.DeepClone();
            }
            if (this.IntroducedNewAreas != null) {
                // ToArray makes a new array and Clone copies it again, and the new HashSet is
                // built from that copy. The strings themselves are shared, which is harmless
                // because strings are immutable. The new set uses the default string comparer.
                other.IntroducedNewAreas = new global::System.Collections.Generic.HashSet<string> ((string[]) this.IntroducedNewAreas.ToArray().Clone());
            }
            if (this.IntroducedNewMonuments != null) {
                other.IntroducedNewMonuments = new global::System.Collections.Generic.HashSet<string> ((string[]) this.IntroducedNewMonuments.ToArray().Clone());
            }
            if (this.MonumentStatuesPopupProgress != null) {
                other.MonumentStatuesPopupProgress = new global::System.Collections.Generic.SortedDictionary<string, global::Match.PopupProgress> ();
                foreach (var __KeyValue in this.MonumentStatuesPopupProgress) other.MonumentStatuesPopupProgress.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.PopupProgress) null);
            }
            if (this.BadgeProgress != null) {
                other.BadgeProgress = this.BadgeProgress.DeepClone();
            }
            if (this.UpgradesReminderTutorial2ShowTime != null) {
                other.UpgradesReminderTutorial2ShowTime = (global::Lime.ProtoDateTime) this.UpgradesReminderTutorial2ShowTime.Clone();
            }
            if (this.IslandReminderTutorialShowTime != null) {
                other.IslandReminderTutorialShowTime = (global::Lime.ProtoDateTime) this.IslandReminderTutorialShowTime.Clone();
            }
            if (this.IntroducedNewMonumentsOnPromo != null) {
                other.IntroducedNewMonumentsOnPromo = new global::System.Collections.Generic.HashSet<string> ((string[]) this.IntroducedNewMonumentsOnPromo.ToArray().Clone());
            }
            if (this.SeasonalSpecialOffer != null) {
                other.SeasonalSpecialOffer = this.SeasonalSpecialOffer.DeepClone();
            }
            // Members never reassigned above, such as ints, bools, the nullable scale and
            // UpgradesReminderShownForAreaId, keep the values MemberwiseClone copied.
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// Currency, threshold, offer and purchase state. It is cloned recursively whenever
    /// Progress.DeepClone runs.
    /// </summary>
    [ProtoContract]
    public class EconomyProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public int Fame;
        [YuzuMember, ProtoMember (2)]
        public int Tickets;
        [YuzuMember, ProtoMember (3)]
        public int ReachedThresholdIndex;
        [YuzuMember, ProtoMember (4)]
        public List<ThresholdProgress> GeneratedThresholds = new List<ThresholdProgress> ();
        [YuzuMember, ProtoMember (5)]
        public bool HasExtendedDailyOffers;
        [YuzuMember, ProtoMember (6)]
        public List<DailyOfferProgress> GeneratedDailyOffers = new List<DailyOfferProgress> ();
        /// <summary>
        /// No initializer, and DeepClone does not reassign it, so the clone holds whatever
        /// MemberwiseClone copied.
        /// </summary>
        [YuzuMember, ProtoMember (7)]
        public UnlockRange DailyOffersUnlockRange;
        [YuzuMember, ProtoMember (8)]
        public HashSet<string> PurchasedSpecialOffers = new HashSet<string> ();
        [YuzuMember, ProtoMember (9)]
        public List<SpotSkinRewardData> ScheduledSkinRewards = new List<SpotSkinRewardData> ();
        /// <summary>
        /// Starts with an instance, so code may read it without a null check on a new
        /// EconomyProgress. Progress's obsolete field of the same name starts null.
        /// </summary>
        [YuzuMember, ProtoMember (10)]
        public ProtoDateTime StarterPackBecameAvailiableTime = new ProtoDateTime ();
        /// <summary>
        /// Obsolete, but it still holds tag 11 in the contract. As a bool, it is fully copied by
        /// MemberwiseClone.
        /// </summary>
        [YuzuMember, ProtoMember (11), Obsolete]
        public bool StarterPackStartDelaySkipped;
        /// <summary>
        /// Starts null, unlike most members here, so readers must handle the case where it was
        /// never set. DeepClone clones it only when present.
        /// </summary>
        [YuzuMember, ProtoMember (12)]
        public AdMonOfferProgress AdMonOfferProgress;
        [YuzuMember, ProtoMember (13)]
        public int PurchasedMonumentsCount;
        [YuzuMember, ProtoMember (14)]
        public HashSet<string> MonumentStatuePurchasedIaps = new HashSet<string> ();
        [YuzuMember, ProtoMember (15)]
        public NewSpecialOfferProgress CurrentNewSpecialOfferProgress = new NewSpecialOfferProgress ();
        [YuzuMember, ProtoMember (16)]
        public HashSet<string> PurchasedNewSpecialOffers = new HashSet<string>();
        [YuzuMember, ProtoMember (17)]
        public int Pearls;
        /// <summary>
        /// Also starts null, unlike the other lists in this class. An absent list and an empty list
        /// are therefore different states, and both survive DeepClone.
        /// </summary>
        [YuzuMember, ProtoMember (18)]
        public List<ChestBonus> ApologizeRewards;
        [YuzuMember, ProtoMember (19)]
        public List<DailyOfferProgress> MonumentGeneratedDailyOffers = new List<DailyOfferProgress>();
        [YuzuMember, ProtoMember (20)]
        public int MonumentGeneratedMaxOffers;

        #region Generated Cloner
#pragma warning disable CS1587
                [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public EconomyProgress DeepClone ()
        {
            // Same pattern as Progress.DeepClone: a memberwise copy first, then each non-null
            // list, set and nested object is replaced.
            EconomyProgress other = (EconomyProgress) this.MemberwiseClone ();
            if (this.GeneratedThresholds != null) {
                // The new list is created with capacity for Count items, and items are added in
                // the same order. So index positions match between original and clone, and null
                // items stay null at the same index.
                other.GeneratedThresholds = new global::System.Collections.Generic.List<global::Match.BuildYourIsland.ThresholdProgress> (this.GeneratedThresholds.Count);
                foreach (global::Match.BuildYourIsland.ThresholdProgress __item in this.GeneratedThresholds) other.GeneratedThresholds.Add (__item != null ? __item.DeepClone() : (global::Match.BuildYourIsland.ThresholdProgress) null);
            }
            if (this.GeneratedDailyOffers != null) {
                other.GeneratedDailyOffers = new global::System.Collections.Generic.List<global::Match.BuildYourIsland.DailyOfferProgress> (this.GeneratedDailyOffers.Count);
                foreach (global::Match.BuildYourIsland.DailyOfferProgress __item in this.GeneratedDailyOffers) other.GeneratedDailyOffers.Add (__item != null ? __item.DeepClone() : (global::Match.BuildYourIsland.DailyOfferProgress) null);
            }
            if (this.PurchasedSpecialOffers != null) {
                other.PurchasedSpecialOffers = new global::System.Collections.Generic.HashSet<string> ((string[]) this.PurchasedSpecialOffers.ToArray().Clone());
            }
            if (this.ScheduledSkinRewards != null) {
                // Each SpotSkinRewardData is copied through its own DeepClone, so the clone's list
                // holds new reward objects rather than references to the original ones.
                other.ScheduledSkinRewards = new global::System.Collections.Generic.List<global::Match.BuildYourIsland.SpotSkinRewardData> (this.ScheduledSkinRewards.Count);
                foreach (global::Match.BuildYourIsland.SpotSkinRewardData __item in this.ScheduledSkinRewards) other.ScheduledSkinRewards.Add (__item != null ? __item.DeepClone() : (global::Match.BuildYourIsland.SpotSkinRewardData) null);
            }
            if (this.StarterPackBecameAvailiableTime != null) {
                other.StarterPackBecameAvailiableTime = (global::Lime.ProtoDateTime) this.StarterPackBecameAvailiableTime.Clone();
            }
            if (this.AdMonOfferProgress != null) {
                other.AdMonOfferProgress = this.AdMonOfferProgress.DeepClone();
            }
            if (this.MonumentStatuePurchasedIaps != null) {
                other.MonumentStatuePurchasedIaps = new global::System.Collections.Generic.HashSet<string> ((string[]) this.MonumentStatuePurchasedIaps.ToArray().Clone());
            }
            if (this.CurrentNewSpecialOfferProgress != null) {
                other.CurrentNewSpecialOfferProgress = this.CurrentNewSpecialOfferProgress.DeepClone();
            }
            if (this.PurchasedNewSpecialOffers != null) {
                other.PurchasedNewSpecialOffers = new global::System.Collections.Generic.HashSet<string> ((string[]) this.PurchasedNewSpecialOffers.ToArray().Clone());
            }
            if (this.ApologizeRewards != null) {
                other.ApologizeRewards = new global::System.Collections.Generic.List<global::Match.ChestBonus> (this.ApologizeRewards.Count);
                foreach (global::Match.ChestBonus __item in this.ApologizeRewards) other.ApologizeRewards.Add (__item != null ? __item.DeepClone() : (global::Match.ChestBonus) null);
            }
            if (this.MonumentGeneratedDailyOffers != null) {
                other.MonumentGeneratedDailyOffers = new global::System.Collections.Generic.List<global::Match.BuildYourIsland.DailyOfferProgress> (this.MonumentGeneratedDailyOffers.Count);
                foreach (global::Match.BuildYourIsland.DailyOfferProgress __item in this.MonumentGeneratedDailyOffers) other.MonumentGeneratedDailyOffers.Add (__item != null ? __item.DeepClone() : (global::Match.BuildYourIsland.DailyOfferProgress) null);
            }
            // Fame, Tickets, Pearls, the counters and the bools are value types, so
            // MemberwiseClone already gave the clone its own copies.
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// Pairs an int FameGoal with a list of ChestBonus rewards. Instances are held in
    /// EconomyProgress.GeneratedThresholds.
    /// </summary>
    [ProtoContract]
    public class ThresholdProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public int FameGoal;
    
        [YuzuMember, ProtoMember (2)]
        public List<ChestBonus> Rewards = new List<ChestBonus> ();
    #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public ThresholdProgress DeepClone ()
        {
            // FameGoal is copied by MemberwiseClone. Only Rewards needs rebuilding, with each
            // ChestBonus cloned through its own DeepClone.
            ThresholdProgress other = (ThresholdProgress) this.MemberwiseClone ();
            if (this.Rewards != null) {
                other.Rewards = new global::System.Collections.Generic.List<global::Match.ChestBonus> (this.Rewards.Count);
                foreach (global::Match.ChestBonus __item in this.Rewards) other.Rewards.Add (__item != null ? __item.DeepClone() : (global::Match.ChestBonus) null);
            }
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// Has only int and bool fields.
    /// </summary>
    [ProtoContract]
    public class DailyOfferProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public int Vouchers;
        [YuzuMember, ProtoMember (2)]
        public int Tickets;
        [YuzuMember, ProtoMember (3)]
        public bool IsUsed;
        [YuzuMember, ProtoMember (4)]
        public int Gold;

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public DailyOfferProgress DeepClone ()
        {
            // Every field is a value type, so a memberwise copy is already a full independent
            // copy.
            return (DailyOfferProgress) this.MemberwiseClone ();
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
    }
    
    /// <summary>
    /// Holds only a bool and an int, so the memberwise copy in DeepClone is complete.
    /// </summary>
    [ProtoContract]
    public class AdMonOfferProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public bool IsUsed;

        [YuzuMember, ProtoMember (2)]
        public int Tickets;

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public AdMonOfferProgress DeepClone ()
        {
            return (AdMonOfferProgress) this.MemberwiseClone ();
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
    }
    
    /// <summary>
    /// Holds the areas of one island. Progress.GetAreaProgress creates the "Island1" instance and
    /// its area entries on first use.
    /// </summary>
    [ProtoContract]
    public class IslandProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public SortedDictionary<string, AreaProgress> Areas = new SortedDictionary<string, AreaProgress> ();
    #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public IslandProgress DeepClone ()
        {
            IslandProgress other = (IslandProgress) this.MemberwiseClone ();
            if (this.Areas != null) {
                other.Areas = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.AreaProgress> ();
                foreach (var __KeyValue in this.Areas) other.Areas.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.AreaProgress) null);
            }
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// Per-area state: four string-keyed dictionaries plus an unlock flag. Each dictionary has a
    /// matching get-or-create accessor below.
    /// </summary>
    [ProtoContract]
    public class AreaProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public SortedDictionary<string, SpotProgress> Spots = new SortedDictionary<string, SpotProgress> ();
        [YuzuMember, ProtoMember (2)]
        public SortedDictionary<string, UpgradeProgress> Upgrades = new SortedDictionary<string, UpgradeProgress> ();
        [YuzuMember, ProtoMember (3)]
        public SortedDictionary<string, MonumentProgress> Monuments = new SortedDictionary<string, MonumentProgress> ();
        [YuzuMember, ProtoMember (4)]
        public bool IsUnlocked;
        [YuzuMember, ProtoMember (5)]
        public SortedDictionary<string, EffectProgress> Effects = new SortedDictionary<string, EffectProgress> ();

        /// <summary>
        /// Get-or-create by spot id. On an empty area, GetSpotProgress("s1") stores a new
        /// SpotProgress under "s1" and returns it, and a later GetSpotProgress("s1") returns that
        /// same object. A null id throws from SortedDictionary.
        /// </summary>
        public SpotProgress GetSpotProgress (string id)
        {
            if (!Spots.TryGetValue (id, out var spotProgress)) {
                Spots[id] = spotProgress = new SpotProgress ();
            }
            return spotProgress;
        }

        /// <summary>
        /// Same get-or-create pattern as GetSpotProgress, but over Upgrades. A new entry starts
        /// with IsActive true and the other flags false.
        /// </summary>
        public UpgradeProgress GetUpgradeProgress (string id)
        {
            if (!Upgrades.TryGetValue (id, out var upgradeProgress)) {
                Upgrades[id] = upgradeProgress = new UpgradeProgress ();
            }
            return upgradeProgress;
        }

        /// <summary>
        /// Same pattern over Effects. Effects and Upgrades are separate dictionaries, so the same
        /// id may exist in both without conflict.
        /// </summary>
        public EffectProgress GetEffectProgress (string id)
        {
            if (!Effects.TryGetValue (id, out var effectProgress)) {
                Effects[id] = effectProgress = new EffectProgress ();
            }
            return effectProgress;
        }

        /// <summary>
        /// Same pattern over Monuments. Adding a new id must not happen while Monuments is being
        /// enumerated.
        /// </summary>
        public MonumentProgress GetMonumentProgress (string id)
        {
            if (!Monuments.TryGetValue (id, out var monumentProgress)) {
                Monuments[id] = monumentProgress = new MonumentProgress ();
            }
            return monumentProgress;
        }

        #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public AreaProgress DeepClone ()
        {
            // IsUnlocked comes from MemberwiseClone. Then all four dictionaries are rebuilt, with
            // each value cloned through its own DeepClone.
            AreaProgress other = (AreaProgress) this.MemberwiseClone ();
            if (this.Spots != null) {
                other.Spots = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.SpotProgress> ();
                foreach (var __KeyValue in this.Spots) other.Spots.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.SpotProgress) null);
            }
            if (this.Upgrades != null) {
                other.Upgrades = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.UpgradeProgress> ();
                foreach (var __KeyValue in this.Upgrades) other.Upgrades.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.UpgradeProgress) null);
            }
            if (this.Monuments != null) {
                other.Monuments = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.MonumentProgress> ();
                foreach (var __KeyValue in this.Monuments) other.Monuments.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.MonumentProgress) null);
            }
            if (this.Effects != null) {
                other.Effects = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.EffectProgress> ();
                foreach (var __KeyValue in this.Effects) other.Effects.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.EffectProgress) null);
            }
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// State for one monument statue, looked up through Progress.GetMonumentStatueProgress.
    /// UnlockTime starts null, while CooldownEndTime and ChargedUntil start as new ProtoDateTime
    /// instances.
    /// </summary>
    [ProtoContract]
    public class MonumentStatueProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public bool IsUnlocked;
        [YuzuMember, ProtoMember (2)]
        public bool WasSeen;
        [YuzuMember, ProtoMember (3)]
        public ProtoDateTime UnlockTime;
        [YuzuMember, ProtoMember (4)]
        public ProtoDateTime CooldownEndTime = new ProtoDateTime ();
        /// <summary>
        /// Obsolete and null by default. DeepClone still copies its items when it is set, so data
        /// in it survives cloning.
        /// </summary>
        [YuzuMember, ProtoMember (5), Obsolete]
        public List<ChestBonus> CurrentPeriodicRewards;
        [YuzuMember, ProtoMember (6)]
        public int UseCount;
        [YuzuMember, ProtoMember (7)]
        public int ChargedUses;
        [YuzuMember, ProtoMember (8)]
        public ProtoDateTime ChargedUntil = new ProtoDateTime ();
        /// <summary>
        /// A long, so the memberwise copy in DeepClone carries it over without any extra step.
        /// </summary>
        [YuzuMember, ProtoMember (9)]
        public long ChargeSecondsDuration;

        #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public MonumentStatueProgress DeepClone ()
        {
            // UnlockTime, CooldownEndTime and ChargedUntil are each cloned only when non-null. The
            // ints, bools and long come from MemberwiseClone.
            MonumentStatueProgress other = (MonumentStatueProgress) this.MemberwiseClone ();
            if (this.UnlockTime != null) {
                other.UnlockTime = (global::Lime.ProtoDateTime) this.UnlockTime.Clone();
            }
            if (this.CooldownEndTime != null) {
                other.CooldownEndTime = (global::Lime.ProtoDateTime) this.CooldownEndTime.Clone();
            }
            if (this.CurrentPeriodicRewards != null) {
                other.CurrentPeriodicRewards = new global::System.Collections.Generic.List<global::Match.ChestBonus> (this.CurrentPeriodicRewards.Count);
                foreach (global::Match.ChestBonus __item in this.CurrentPeriodicRewards) other.CurrentPeriodicRewards.Add (__item != null ? __item.DeepClone() : (global::Match.ChestBonus) null);
            }
            if (this.ChargedUntil != null) {
                other.ChargedUntil = (global::Lime.ProtoDateTime) this.ChargedUntil.Clone();
            }
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }

    /// <summary>
    /// Four flags for one upgrade. IsActive starts true and the rest start false.
    /// </summary>
    [ProtoContract]
    public class UpgradeProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public bool IsBuilt;
        [YuzuMember, ProtoMember (2)]
        public bool IsActive = true;
        [YuzuMember, ProtoMember (3)]
        public bool WasSeen;
        [YuzuMember, ProtoMember (4)]
        public bool WasNewSeen;

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public UpgradeProgress DeepClone ()
        {
            // All fields are bools, so MemberwiseClone is a complete copy.
            return (UpgradeProgress) this.MemberwiseClone ();
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
    }

    /// <summary>
    /// Has the same four flags and defaults as UpgradeProgress, but is stored in
    /// AreaProgress.Effects.
    /// </summary>
    [ProtoContract]
    public class EffectProgress : ICloneable
    {
        [YuzuMember, ProtoMember (1)]
        public bool IsBuilt;
        [YuzuMember, ProtoMember (2)]
        public bool IsActive = true;
        [YuzuMember, ProtoMember (3)]
        public bool WasSeen;
        [YuzuMember, ProtoMember (4)]
        public bool WasNewSeen;

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public EffectProgress DeepClone ()
        {
            return (EffectProgress) this.MemberwiseClone ();
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
    }

    /// <summary>
    /// State for one spot: the chosen SkinId, per-skin progress and two timestamps that start null.
    /// </summary>
    [ProtoContract]
    public class SpotProgress : ICloneable
    {
        /// <summary>
        /// A plain string. Nothing in this class ties it to a key in Skins.
        /// </summary>
        [YuzuMember, ProtoMember (1)]
        public string SkinId;
        [YuzuMember, ProtoMember (2)]
        public SortedDictionary<string, SpotSkinProgress> Skins = new SortedDictionary<string, SpotSkinProgress> ();
        [YuzuMember, ProtoMember (3)]
        public ProtoDateTime UnlockTime;
        [YuzuMember, ProtoMember (4)]
        public ProtoDateTime BuildTime;

        /// <summary>
        /// Get-or-create by skin id. For example, GetSkinProgress("k") on a spot with no skins adds
        /// a new SpotSkinProgress under "k", and a repeated call returns it. This does not change
        /// SkinId.
        /// </summary>
        public SpotSkinProgress GetSkinProgress (string id)
        {
            if (!Skins.TryGetValue (id, out var skinProgress)) {
                Skins[id] = skinProgress = new SpotSkinProgress ();
            }
            return skinProgress;
        }

        #region Generated Cloner
#pragma warning disable CS1587
        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        public SpotProgress DeepClone ()
        {
            // SkinId is shared from MemberwiseClone, since it is an immutable string. Skins is
            // rebuilt with cloned values, and each timestamp is cloned only when set.
            SpotProgress other = (SpotProgress) this.MemberwiseClone ();
            if (this.Skins != null) {
                other.Skins = new global::System.Collections.Generic.SortedDictionary<string, global::Match.BuildYourIsland.SpotSkinProgress> ();
                foreach (var __KeyValue in this.Skins) other.Skins.Add (__KeyValue.Key, __KeyValue.Value != null ? __KeyValue.Value.DeepClone() : (global::Match.BuildYourIsland.SpotSkinProgress) null);
            }
            if (this.UnlockTime != null) {
                other.UnlockTime = (global::Lime.ProtoDateTime) this.UnlockTime.Clone();
            }
            if (this.BuildTime != null) {
                other.BuildTime = (global::Lime.ProtoDateTime) this.BuildTime.Clone();
            }
            return other;
        }

        [global::System.CodeDom.Compiler.GeneratedCode ("DeepCloneGenerator", "0.0.1")]
        object global::System.ICloneable.Clone ()
        {
            return this.DeepClone ();
        }
#pragma warning restore CS1587
        #endregion
    }
}
