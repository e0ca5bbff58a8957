using ProtoBuf;
using Yuzu;

namespace Match
{
	public partial class GameProgress
	{
		/// <summary>What the last upload to the server carried (checksum, time, client); compared with the server's copy.</summary>
		[YuzuMember, ProtoMember(396)]
		public ServerSynchronizationInfo ServerSynchronizationInfo;

		public ulong CalcCheckSumXXHash64() =>
			System.IO.Hashing.XxHash64.HashToUInt64(System.Text.Encoding.UTF8.GetBytes(CalcCheckSumXXHash64Debug()));

		/// <summary>The text that the XXHash64 checksum is taken of: the progress as JSON, with the per-save fields reset as for the brainCloud checksum.</summary>
		public string CalcCheckSumXXHash64Debug()
		{
			lock (CityDataLockObject) {
				CalculatingCheckSum = true;
				var checkSumResets = new WELRARIOBrainCloudWrapper.GameProgressResetValues(this);
				var json = The.Persistence.WriteToJsonString(this);
				checkSumResets.Restore();
				CalculatingCheckSum = false;
				return json;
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

		[ProtoMember(399)]
		public Match.LVKB01.Model.ProgressData LVKB01Data = new Match.LVKB01.Model.ProgressData();
	}
}
