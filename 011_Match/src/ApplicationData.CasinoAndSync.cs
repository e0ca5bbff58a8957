using System;
using System.IO;
using ProtoBuf;
using Yuzu;

namespace Match
{
	/// <summary>Casino (LVKB01) mission data, profile switching and the last-synced copy kept by the server synchronization.</summary>
	public partial class ApplicationData
	{
		[YuzuMember, ProtoMember(75)]
		public Match.LVKB01.Model.AppData LVKB01Data = new Match.LVKB01.Model.AppData();

		[YuzuMember, ProtoMember(76)]
		public Match.LVKB00.Model.AppData LVKB00Data = new Match.LVKB00.Model.AppData();

		[YuzuMember, ProtoMember(77)]
		public Match.ScreensAndDialogs.Map.LasVegas.LasVegasData LasVegasData = new Match.ScreensAndDialogs.Map.LasVegas.LasVegasData();

		/// <summary>Like SwitchProgress, but the new owner's progress is given (local replacement, server copy or fresh).</summary>
		public void SwitchProgressTo(string owner, GameProgress progress)
		{
			if (ProgressOwner != owner) {
				SaveProfile(ProgressOwner, Progress);
				KnownProfiles[ProgressOwner] = new ProfileInfo() { UpdatedTimeStamp = (DateTime)Progress.UptimeDateTime };
				ProgressOwner = owner;
			}
			KnownProfiles.Remove(owner);
			Progress = progress;
			MarbleEvent.SavedLastTimeSeen = Progress.LastTimeSeen;
			Progress.Upgrade(ProgressOwner);
			if (!SelectFriends.IsStuck(TimeServer.GetTime(), Progress)) {
				Progress.StuckProgress.Unstuck();
			}
			Progress.LevelAttemptsStatistics.ResetCurrentSessionStatistics();
			Logger.Write("Switched progress to user {0}", owner);
		}

		static string GetLastSyncedProfilePath(string owner) =>
			Path.Combine(Toolbox.GetDataDirectory(DataDirectoryType.Documents), GetOrCreateProfileFolderPath(owner), "LastSynced");

		public void SaveLastSyncedProfile(string owner, GameProgress progress) =>
			The.Persistence.WriteToFile(GetLastSyncedProfilePath(owner), progress, Lime.Persistence.Format.Yuzu);

		/// <returns>false when no readable copy was saved for the owner</returns>
		public bool TryLoadLastSyncedProfile(string owner, out GameProgress profile)
		{
			var path = GetLastSyncedProfilePath(owner);
			try {
				profile = File.Exists(path) ? The.Persistence.ReadFromFile<GameProgress>(path) : null;
			} catch (Exception) {
				profile = null;
			}
			return profile != null;
		}
	}
}
