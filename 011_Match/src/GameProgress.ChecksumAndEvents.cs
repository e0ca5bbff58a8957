using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Yuzu;

namespace Match
{
	public partial class GameProgress
	{
		/// <summary>What the last upload to the server carried (checksum, time, client); compared with the server's copy.</summary>
		[YuzuMember, ProtoMember(396)]
		public ServerSynchronizationInfo ServerSynchronizationInfo;

		public ulong CalcCheckSumXXHash64() => System.IO.Hashing.XxHash64.HashToUInt64(
			System.Text.Encoding.UTF8.GetBytes(string.Concat(CalcCheckSumXXHash64Debug().Select(f => f.Item1 + f.Item2))));

		/// <summary>
		/// What the XXHash64 checksum is taken of: the progress as JSON, with the per-save fields reset as for the brainCloud
		/// checksum, as (field, value) pairs.
		/// </summary>
		public List<(string, string)> CalcCheckSumXXHash64Debug()
		{
			lock (CityDataLockObject) {
				CalculatingCheckSum = true;
				var checkSumResets = new WELRARIOBrainCloudWrapper.GameProgressResetValues(this);
				var json = The.Persistence.WriteToJsonString(this);
				checkSumResets.Restore();
				CalculatingCheckSum = false;
				return Newtonsoft.Json.Linq.JObject.Parse(json).Properties().Select(f => (f.Name, f.Value.ToString(Newtonsoft.Json.Formatting.None))).ToList();
			}
		}

		[YuzuMember, ProtoMember(397)]
		public MagicHatProgress MagicHatProgress = new MagicHatProgress();

		[YuzuMember, ProtoMember(398)]
		public Match.Events.TravelPass.Progress TravelPassProgress = new Match.Events.TravelPass.Progress();

		[YuzuMember, ProtoMember(400)]
		public string LVCasinoBookUserName;

		/// <summary>Cheat switch of the global map; nothing else reads it.</summary>
		public bool IsTutorial;

		[YuzuMember, ProtoMember(399)]
		public Match.LVKB01.Model.ProgressData LVKB01Data = new Match.LVKB01.Model.ProgressData();

		[YuzuMember, ProtoMember(401)]
		public Match.LVKB00.Model.ProgressData LVKB00Data = new Match.LVKB00.Model.ProgressData();

		/// <summary>When the player last ticked "hide" on the casino bet reminder.</summary>
		[YuzuMember, ProtoMember(402)]
		public System.DateTime LasVegasBetReminderHideCheckmarkChecked;

		/// <summary>When the last Las Vegas cinema video was watched to the end.</summary>
		[YuzuMember, ProtoMember(403)]
		public System.DateTime LasVegasCinemaLastTime;

		/// <summary>One a casino: 1 once the map has announced it (the limousine drove to it).</summary>
		[YuzuMember, ProtoMember(423, OverwriteList = true)]
		public List<int> LVKBAnnouncementState = Enumerable.Repeat(0, 18).ToList();

		/// <summary>016's balloon race: the race's own scores, and its client of the publisher's score table (not saved).</summary>
		[YuzuMember, ProtoMember(424)]
		public TournamentState TournamentState;
		public BFG.TournamentInfo TournamentInfo;
	}
}
