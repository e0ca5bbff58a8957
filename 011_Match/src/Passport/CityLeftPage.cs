/*
 * Builds the left passport page for one city: a resource bar, a city slot and four reward boxes,
 * three tier rewards plus a 100 percent reward. The play button closes the passport and, behind a
 * transition screen, loads the city map when the city is Dessert or its bundle attaches. Otherwise
 * it opens the global map with that city selected. Claiming grants every claimable box at once and
 * flies a random number of coins and boosters from the SpawnBox widget.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.DecorativeEventsLite;
using Match.DecorativeEvents;
using Match.Passport;
using Match.Passport.Slots;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;

namespace Match.Passport
{
	public class CityLeftPage : Page
	{
		protected ResounceBarSlot ResounceBarSlot { get; }

		public CitySlot CitySlot { get; }

		public City City { get; private set; }

		/// <summary>
		/// Slots 0 to 2 hold the tier rewards and slot 3 the 100 percent reward; SetupClaims fills
		/// all four.
		/// </summary>
		protected RewardBox[] rewardBoxes = new RewardBox[4];

		protected RewardBox RewardBox100Percent { set => rewardBoxes[3] = value; }

		public override int UnclaimedRewardCount => rewardBoxes.Count(box => box.CanClaim);

		public bool ClaimingSomething => rewardBoxes.Any(box => box.CurrentState == RewardBox.State.ClaimInProgress);

		public ArrivalStamp ArrivalStamp => CitySlot.ArrivalStamp;

		public CityLeftPage(City city, PassportController passport) : base(passport, "ProgressionCityLeftPage")
		{
			City = city;

			ResounceBarSlot = new ResounceBarSlot(city, Root["ResourceBar"], passport);
			CitySlot = new CitySlot(city, Root["CitySlotGroup"], passport);
			// SetupUI and SetupContols are virtual, so a derived override runs from inside this
			// base constructor, before the derived constructor's own body.
			SetupUI();
			SetupContols();
		}

		protected virtual void SetupUI()
		{
			Root.RunAnimation(PredefinedAnimationNames.Shown);
			Root["CityName"].Text = City.GetLocalizationName();
		}

		protected virtual void SetupContols()
		{
			Root["BtnPlay"].Clicked = () => TryLoadCity(City);
			SetupClaims();
		}

		public void SetupClaims()
		{
			for (var i = 0; i < 3; ++i) {
				// i + 1 fills the {0} placeholder, so the tier buttons are looked up as Tier01Btn
				// to Tier03Btn.
				rewardBoxes[i] = new TierReward(Root["Tier0{0}Btn", i + 1], City, i, Passport);
			}

			RewardBox100Percent = new Reward100Percent(Root["100PercentBtn"], City, Passport);
		}

		protected void TryLoadCity(City city)
		{
			TransitionScreen.Transit(LoadCityRoutine());
			IEnumerator<object> LoadCityRoutine()
			{
				Passport.Close.SafeInvoke();
				if (city == City.Dessert || TryAttachBundle(city)) {
					var mapLoader = new MapLoader(city);
					yield return mapLoader.WaitLoad();
				} else {
					// Bundle is not downloaded, so try to open the globalmap
					var gm = GlobalMap.Create();
					yield return gm.WaitTillLoaded();
					var ci = gm.GetCityInfo(city);
					gm.SelectCity(ci);
				}
			}
		}

		private static bool TryAttachBundle(City city)
		{
			var bundle = city.GetBundle();
			return bundle != null && bundle.Attach();
		}
		
		public override void RunClaimRewardAnimation(float speed, ClaimRewardCutScene cutScene)
		{
			if (rewardBoxes != null) {
				// The query is lazy: Any and the foreach each re-check CanClaim against the boxes.
				var cityRewards = rewardBoxes.Where(rb => rb.CanClaim);
				if (!cityRewards.Any()) {
					return;
				}
				int coins = Mathf.RandomInt(15, 35);
				int boosters = Mathf.RandomInt(1, 3);
				var spawnBox = Root["SpawnBox"];
				foreach (var rb in cityRewards)
				{
					rb.Claim();
				}
				cutScene.FlyCoins(spawnBox, coins, cutScene.CoinsPerCity);
				cutScene.FlyBoosters(spawnBox, boosters, cutScene.BoostersPerCity);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			ResounceBarSlot.Dispose();
			CitySlot.Dispose();
			foreach (var rb in rewardBoxes) {
				rb.Dispose();
			}
		}
	}
}
