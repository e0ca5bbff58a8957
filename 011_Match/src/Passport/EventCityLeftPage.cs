/*
 * Builds the left passport page for a time-limited event city. It shows the objective text or a
 * completion badge, an optional city decoration, a countdown to the end of the city's promo unlock
 * window, and the same four reward boxes and play button as the regular city page. The constructor
 * fixes the promo animations, calls Update once so the timer shows at once, then starts a
 * per-frame task. When the window ends, the page switches to the locked animations, hides the play
 * group and rechecks completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match.Passport
{
	class EventCityLeftPage : Page
    {
        private RewardBox RewardBox100Percent { set { rewardBoxes[3] = value; } }

        public override int UnclaimedRewardCount
        {
            get { return rewardBoxes.Count(box => box.CanClaim); }
        }

        private bool HaveSomethingToClaim { get { return rewardBoxes.Any(box => box.CanClaim); }  }

        public bool ClaimingSomething { get { return rewardBoxes.Any(box => box.IsClaiming); } }

        private RewardBox[] rewardBoxes = new RewardBox[4];
        public City City { get; private set; }

        public EventCityLeftPage(City city, PassportController passport) : base(passport, "EventLeftPage") {
			City = city;
            Root.RunAnimation("Shown");
            ((IText) Root["CityName"]).OverflowMode = TextOverflowMode.Ellipsis;
            Root["CityName"].Text = city.GetLocalizationName();
            // Only these three event cities play a decoration animation, named by the city id.
            if(city == City.Transilvania || city == City.NorthPole || city == City.Cancun)
                Root["EventCityDecor"].RunAnimation(city.Id());
            Root["Complete"].RunAnimation(city.Id());

            Root["CityNameGroup"].RunAnimation("TemporraryUnlocked");
            Root["BtnPlayGroup"].RunAnimation("Promo");
            Root["GoalsText"].Text = city.GetEventCityObjectiveForPassport();
            ((IText)Root["GoalsText"]).OverflowMode = TextOverflowMode.Ellipsis;
            // Plain assignment replaces any handler already set on the button.
            Root["BtnPlay"].Clicked = () => TryLoadCity(City);

            RefreshCompletionState();

			SetupClaims();
			Update();
			Root.Tasks.Add(UpdateTask());
        }

	    private void RefreshCompletionState()
	    {
	        // The completion badge replaces the goals text only for Transilvania; other completed
	        // event cities keep showing their objective.
	        var isCompleted = City.IsCompleted() && City == City.Transilvania;
	        Root["GoalsText"].Visible = !isCompleted;
	        Root["Complete"].Visible = isCompleted;
	    }

	    /// <summary>
	    /// Ends as soon as Update reports the window closed. Unlike the regular city page, it does
	    /// not refresh the passport afterwards.
	    /// </summary>
	    IEnumerator<object> UpdateTask() {
			while (Update ()) {
				yield return null;				
			} 
		}
		
        /// <summary>
        /// Returns true while the promo window is open and writes the remaining whole seconds to
        /// the timer. After the end, it applies the locked state and returns false.
        /// </summary>
        bool Update()
        {
            var expiryDate = City.PromoUnlock().End;
            var now = TimeServer.GetTime();
            if (now < expiryDate)
            {
                Root["Timer"].Text = Toolbox.GetFormattedTime((long)(expiryDate - now).TotalSeconds);
                return true;
            }
            else
            {
                Root["CityNameGroup"].RunAnimation("Locked");
                Root["BtnPlayGroup"].RunAnimation("Hidden");

	            RefreshCompletionState();
                
                return false;
            }

        }


        private void TryLoadCity(City city)
        {
            new ScreenCrossfade(() => {
                Passport.Close.SafeInvoke();
                if (city == City.Dessert || TryAttachBundle(city))
                    new MapLoader(city);
                else
                {
                    var gm = GlobalMap.Create(false);
                    gm.SelectCity(gm.GetCityInfo(city), true);
                }
            }, true);
        }

        public void SetupClaims()
        {
            // Same binding as the regular page: Tier01Btn to Tier03Btn go to slots 0–2, and the
            // full-completion box goes to slot 3.
            for (int i = 0; i < 3; i++)
                rewardBoxes[i] = new TierReward(Root["Tier0{0}Btn", i + 1], City, i, Passport);
			RewardBox100Percent = new Reward100Percent(Root["100PercentBtn"], City, Passport);

			Root.Tasks.Add(ReorderRewardsTask(Root["100PercentBtn"].Parent)).Advance(0);
		}


        /// <summary>
        /// Each frame, unclaimed boxes are moved to the front of their parent's nodes, which leaves
        /// them in reverse array order.
        /// </summary>
        IEnumerator<object> ReorderRewardsTask(Node root) {
			while (true) {
				var nodes = root.Nodes;
				foreach (var rewardBox in rewardBoxes.Where(rewardBox => !rewardBox.IsClaimed)) {
					rewardBox.Root.Unlink ();
					nodes.Insert (0, rewardBox.Root);
				}
				yield return 0;
			}
		}

        private static bool TryAttachBundle(City city)
        {
            var bundle = city.GetBundle();
            // A missing bundle counts as failure; otherwise the result of Attach decides.
            return bundle != null && bundle.Attach();
        }
    }
}
