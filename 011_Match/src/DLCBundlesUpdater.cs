/*
 * Applies pending bundle version changes in two steps: RequestForUpdate raises a flag, and a later
 * TryUpdate acts on it only once no non-language bundle is downloading. Each non-language bundle
 * that is not cheat-forced and whose version differs from BundleSettings is detached and
 * reinitialized. If any changed, the base bundle is made current, old versions are deleted and a
 * fixed list of bundles is attached again. The flag stays set when a download blocks the update,
 * so a later call retries; otherwise it is cleared.
 */
using System;
using System.Linq;

namespace Match
{
	public static class DLCBundlesUpdater
	{
		public static void RequestForUpdate()
		{
			requestForUpdate = true;
		}

		public static bool TryUpdate()
		{
			if (!requestForUpdate) {
				return false;
			}

			// The three language bundles are left out of both the downloading check and the
			// version comparison.
			var dlcBundlesForUpdate = DLCBundles.All.Where(b => b != DLCBundles.Korean && b != DLCBundles.Chinese && b != DLCBundles.Japanese);

			foreach (var dlcBundle in dlcBundlesForUpdate) {
				if (dlcBundle.Downloading) {
					return false;
				}
			}

			bool anyBundleUpdated = false;

			foreach (var dlcBundle in dlcBundlesForUpdate) {
				if (!dlcBundle.VersionForcedByCheat) {
					var backgroundVersion = BundleSettings.Instance.GetBundleVersion(dlcBundle.Name);
					var backgroundSize = BundleSettings.Instance.GetBundleSize(dlcBundle.Name);
					if (backgroundVersion != dlcBundle.Version) {
						var oldVersion = dlcBundle.Version;
						dlcBundle.Detach();
						dlcBundle.Init(dlcBundle.Name, backgroundVersion, backgroundSize, true);
						Logger.Write($"[DLCBundleUpdater]: {dlcBundle.Name} reintialized from {oldVersion} to {dlcBundle.Version}");

						anyBundleUpdated = true;
					}
				}
			}

			if (anyBundleUpdated) {
				Lime.AssetBundle.SetCurrent(The.Application.BaseBundle);

				DLCBundles.DeletePreviousVersions();
				
				DLCBundles.VO.Attach();
				DLCBundles.Skins.Attach();
				DLCBundles.Passport.Attach();
				DLCBundles.Marathon.Attach();
				DLCBundles.Backpack.Attach();
				DLCBundles.CityList.Attach();
				DLCBundles.MarbleEvents.Attach();
				DLCBundles.TravelJar.Attach();
				DLCBundles.LiveOpsLite.Attach();
				DLCBundles.Tournament.Attach();
				DLCBundles.TrialLifeLifter.Attach();
				DLCBundles.Bingo.Attach();
				DLCBundles.TeamTournament.Attach();
				DLCBundles.TimeTrial.Attach();
				DLCBundles.VipAccount.Attach();
				DLCBundles.GummyOlympics.Attach();
				DLCBundles.CityResourceOfferPack.Attach();
			}

			requestForUpdate = false;

			return anyBundleUpdated;
		}

		private static bool requestForUpdate;
	}
}
