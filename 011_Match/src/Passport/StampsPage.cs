/*
 * Builds a passport page of a city's stamps. The constructor pads the claimed flags for key
 * building stamps to the length in the config, creates one Stamp per "PostageNN" widget and picks
 * a layout animation from stamp count and orientation. Claiming runs as a task that claims each
 * claimable stamp after a short delay and picks a random subset of them to spawn vouchers.
 * IsClaiming is set in RunClaimRewardAnimation and cleared when the claim loop ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Match.Passport.Slots;
using Lime;

namespace Match.Passport
{
	public class StampsPage : Page
	{
		bool isClaiming;
		readonly int stampCountMarker;
		public Stamp[] Stamps { get; private set; }

		public override bool IsClaiming
		{
			get { return isClaiming; }
		}

		public StampsPage(City city, PassportController passport, int stampCount) : this(city, passport, "PostagesRightPage", stampCount) { }

		public StampsPage(City city, PassportController passport, string scene, int stampCount) : base(passport, scene)
		{
			Root.RunAnimation("Shown");
			CityConfig config = CityTools.GetConfig(city);
			List<bool> kbstampsclaimed = The.Progress.GetCityData(city).KeyBuildingStampsClaimed;
			int diff = config.KeyBuildings.Count - kbstampsclaimed.Count;
			if (diff < 0)
			{
				Logger.Write("configKB: {0}, kbstampsClaimed: {1}", config.KeyBuildings.Count, kbstampsclaimed.Count);
			}
			// For example, 5 config buildings and 3 flags append two false values; a longer list
			// is only logged, not cut.
			kbstampsclaimed.AddRange(Enumerable.Repeat(false, Math.Max(0, diff)));
			
			// Sydney skips the first stamp: with stampCount 6, Postage01 to Postage05 are bound to
			// indices 1 to 5, and the marker is 5.
			int kbOffset = city == City.Sydney ? 1 : 0;
			stampCountMarker = stampCount - kbOffset;
			Stamps = Enumerable.Range(0, stampCount - kbOffset).Select(index => new Stamp(Root["Postage{0:00}", index + 1] as Widget, city, index + kbOffset, passport)).ToArray();
			OrientationChanged();
		}

		public override void OrientationChanged()
		{
			bool isPortrait = The.Application.IsPortraitOrientation;
			ApplyOrientation(isPortrait);
			base.OrientationChanged();
		}

		public void ApplyOrientation(bool isPortrait)
		{
			string orientation = isPortrait ? "Portrait" : "Landscape";
			// The animation name joins count and orientation, for example "5Portrait".
			Root.TryRunAnimation(stampCountMarker + orientation, "PostagesQuantity");
		}

		public override int UnclaimedRewardCount
		{
			get { return Stamps == null ? 0 : Stamps.Count(stamp => stamp.CanClaim); }
		}

		public IEnumerator<object> ClaimEverythingTask(float speed, ClaimRewardCutScene cutScene)
		{
			if (Stamps != null)
			{
				List<Stamp> claimableStamps = Stamps.Where(stamp => stamp.CanClaim).ToList();
				int voucherSpawnerCount = Mathf.RandomInt(7, 12);
				// If fewer stamps are claimable than voucherSpawnerCount, the subsequence can be
				// shorter, so the per-spawner amount divides by the subsequence length.
				List<Stamp> voucherSpawners = claimableStamps.GetRandomSubsequence(voucherSpawnerCount).ToList();
				foreach (Stamp claimableStamp in claimableStamps)
				{
					// The division runs only inside the loop, so an empty claimable list never
					// reaches it.
					claimableStamp.Claim(voucherSpawners.Contains(claimableStamp), cutScene.VouchersPerCity / voucherSpawners.Count, cutScene);
					// The delay shrinks with the square of speed: speed 2 gives 0.05 / 4 = 0.0125
					// s.
					yield return 0.05f / speed.Sqr();
				}
				isClaiming = false;
			}
		}

		public override void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
		{
			isClaiming = true;
			Root.Tasks.Add(ClaimEverythingTask(speed, cutScene));
		}
	}
}
