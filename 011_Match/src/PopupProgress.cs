/*
 * Persisted per-popup display state, serialized with both Yuzu and protobuf.
 */
using System;
using ProtoBuf;
using TravelMatch;
using Yuzu;

namespace Match
{
    /// <summary>
    /// Groups the states of popups that are not tied to a city.
    /// </summary>
    [ProtoContract]
    public class CommonPopupsProgress : ICloneable
	{
	
        /// <summary>
        /// ProtoMember numbers are wire tags in saved data, so existing numbers must stay attached
        /// to their fields.
        /// </summary>
        [YuzuMember]
        [ProtoMember(1)]
        public PopupProgress AnniversaryPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(2)]
        public PopupProgress KingPackPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(3)]
        public PopupProgress MarathonPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(4)]
        public PopupProgress BuildingRushPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(5)]
        public PopupProgress GiftPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(6)]
        public PopupProgress EoCTournamentPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(7)]
        public PopupProgress GameroomDeprecationPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(8)]
        public int GameroomDeprecationPopupResetIndex;

        [YuzuMember]
        [ProtoMember(9)]
        public PopupProgress TeamTournamentPopupProgress = new PopupProgress();
		
        [YuzuMember]
        [ProtoMember(10)]
        public PopupProgress TournamentPopupProgress = new PopupProgress();

		object ICloneable.Clone() { return DeepClone(); }
		/// <summary>
		/// MemberwiseClone copies the int reset index. Each PopupProgress is then cloned separately
		/// so the copy shares none of them, and a null field stays null. Any new PopupProgress
		/// field must be added here, or the clone will share it with the original.
		/// </summary>
		public CommonPopupsProgress DeepClone()
		{
			var to = (CommonPopupsProgress)this.MemberwiseClone();
			to.AnniversaryPopupProgress = AnniversaryPopupProgress != null ? AnniversaryPopupProgress.DeepClone() : null;
			to.KingPackPopupProgress = KingPackPopupProgress != null ? KingPackPopupProgress.DeepClone() : null;
			to.MarathonPopupProgress = MarathonPopupProgress != null ? MarathonPopupProgress.DeepClone() : null;
			to.BuildingRushPopupProgress = BuildingRushPopupProgress != null ? BuildingRushPopupProgress.DeepClone() : null;
			to.GiftPopupProgress = GiftPopupProgress != null ? GiftPopupProgress.DeepClone() : null;
			to.EoCTournamentPopupProgress = EoCTournamentPopupProgress != null ? EoCTournamentPopupProgress.DeepClone() : null;
			to.GameroomDeprecationPopupProgress = GameroomDeprecationPopupProgress != null ? GameroomDeprecationPopupProgress.DeepClone() : null;
			to.TeamTournamentPopupProgress = TeamTournamentPopupProgress != null ? TeamTournamentPopupProgress.DeepClone() : null;
			to.TournamentPopupProgress = TournamentPopupProgress != null ? TournamentPopupProgress.DeepClone() : null;
			return to;
		}
	}
	
    /// <summary>
    /// Tracks how often and when a popup was shown, and when the player chose to hide it.
    /// </summary>
    [ProtoContract]
    public class PopupProgress : ICloneable, IDeepEquals<PopupProgress>
	{
		[YuzuMember]
        [ProtoMember(1)]
        public int ShownCount;

		[YuzuMember]
        [ProtoMember(2)]
        public DateTime LastTimeShown;

		/// <summary>
		/// Compared against promo unlock ranges by the city popups; DateTime.MinValue means no hide
		/// is recorded.
		/// </summary>
		[YuzuMember]
        [ProtoMember(3)]
        public DateTime OmissionDate;

		/// <summary>
		/// Rewrites both dates on this live object before Yuzu writes them; protobuf serialization
		/// has no such hook here.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			this.LastTimeShown = DateTimeConverter.ConvertUtcDateTimeToUnspecified(this.LastTimeShown);
			this.OmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(this.OmissionDate);
		}

		object ICloneable.Clone() { return DeepClone(); }
		/// <summary>
		/// A shallow copy is a full copy because every field is a value type.
		/// </summary>
		public PopupProgress DeepClone()
		{
			return (PopupProgress)this.MemberwiseClone();
		}
		public bool DeepEquals(PopupProgress other)
		{
			// A null argument gives false. DateTime equality compares ticks only, so two dates
			// with different Kind but the same ticks count as equal.
			return other != null && ShownCount == other.ShownCount && LastTimeShown == other.LastTimeShown && OmissionDate == other.OmissionDate;
		}
	}
}
