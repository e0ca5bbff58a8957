/*
 * Builds the confirmation dialog for building a key building in a city. It compares the city's
 * tech, science and art balances and the global gem balance with the building's costs, then fills
 * the price slots and the not-enough label. It also wires the build, ask-friends and exit buttons.
 * After Closed fires, the caller reads Build() to learn whether the player confirmed. Every
 * balance is read once in the constructor, so later changes do not update isBuildingAllowed or the
 * slots.
 */
using System;
using System.Collections.Generic;
using Lime;

namespace Match
{
	public class KeyBuildDialog : Dialog
	{
		/// <summary>
		/// Raised from Close, so it fires on every close path: exit, back button, confirmed build,
		/// and the end of a friend request.
		/// </summary>
		public Action Closed;

		private City city;
		/// <summary>
		/// Becomes true only when Build is pressed with enough resources; any other close leaves it
		/// false.
		/// </summary>
		private bool result = false;
		private bool isBuildingAllowed = false;
		private KeyBuildingDesc description;
		private static Func<string, string> ded;
		/// <summary>
		/// Price slots whose cost is above the current balance; BtnBuildClick plays their NotEnough
		/// animation.
		/// </summary>
		private List<Widget> flashWhenNotEnough = new List<Widget>();

		public KeyBuildDialog(City city, int id, KeyBuildingDesc desc) : base("Shell/BuildThisBuilding", "Show")
		{
			this.city = city;
			this.description = desc;
			(Root["Name"] as SimpleText).LocalizationHandler = Toolbox.LocalizeAndStripBracketsWithText;
			(Root["NotEnoughLabel"] as SimpleText).OverflowMode = TextOverflowMode.Wrap;

			KeyBuildDescription.SetupKeyBuildingInfo(Root["BluePrint"], city, id);

			// Each short resource appends an icon tag, so an empty string means everything is
			// affordable. For example, lacking tech and gems gives two tags and blocks building.
			string notEnough = string.Empty;
			if (The.Progress.GetCityData(city).TechResources < desc.CostTech)
			{
				notEnough += "<IconTech> </IconTech>";
			}
			if (The.Progress.GetCityData(city).ScienceResources < desc.CostScience)
			{
				notEnough += "<IconSci> </IconSci>";
			}
			if (The.Progress.GetCityData(city).ArtResources < desc.CostArt)
			{
				notEnough += "<IconArt> </IconArt>";
			}
			if (The.Progress.GemsResources < desc.CostGems)
			{
				notEnough += "<IconGem> </IconGem>";
			}
			isBuildingAllowed = string.IsNullOrEmpty(notEnough);
			Root["NotEnoughResources"].Text = notEnough;

			// Slots are filled in the fixed order tech, science, art, gems, and zero costs are
			// skipped, so filled slots pack into Res1..ResN. Costs of tech 5 and art 3 fill Res1
			// and Res2 and run the Need2Res animation.
			int resCount = 0;
			if (desc.CostTech > 0)
			{
				++resCount;
				SetupResourceSlot(Root["Res" + resCount], "Tech", desc.CostTech, desc.CostTech <= The.Progress.GetCityData(city).TechResources);
			}
			if (desc.CostScience > 0)
			{
				++resCount;
				SetupResourceSlot(Root["Res" + resCount], "Science", desc.CostScience, desc.CostScience <= The.Progress.GetCityData(city).ScienceResources);
			}
			if (desc.CostArt > 0)
			{
				++resCount;
				SetupResourceSlot(Root["Res" + resCount], "Art", desc.CostArt, desc.CostArt <= The.Progress.GetCityData(city).ArtResources);
			}
			if (desc.CostGems > 0)
			{
				++resCount;
				SetupResourceSlot(Root["Res" + resCount], "GreenGem", desc.CostGems, desc.CostGems <= The.Progress.GemsResources);
			}

			if (resCount > 0)
			{
				Root["PriceGroup"].RunAnimation(string.Format("Need{0}Res", resCount));
			}
			else
			{
				Root["PriceGroup"].Visible = false;
			}

			if (!isBuildingAllowed)
			{
				Root["Window"].RunAnimation("NotEnoughResources");
			}


			// usersCanSpendGems is true only when tech, science and art are all covered and gems
			// alone are short; in that case the ask-friends button is disabled.
			var havEnoughResources = The.Progress.GetCityData(city).TechResources >= desc.CostTech
				&& The.Progress.GetCityData(city).ScienceResources >= desc.CostScience
				&& The.Progress.GetCityData(city).ArtResources >= desc.CostArt;
			var havEnoughGems = The.Progress.GemsResources >= desc.CostGems;
			var usersCanSpendGems = havEnoughResources && !havEnoughGems;

			// Ask for resources section
			bool canAsk = (TimeServer.GetTime() - The.Progress.LatestAskFriendsForResourcesTimeStamp).TotalHours >= 24.0f;
			bool alwaysAskMode = The.Application.CommandLineFlags[CommandLineFlag.AllowToAskForResourcesAnyTime];

			// Enabled when at least 24 hours have passed since the last recorded request, or the
			// any-time command-line flag is set, and the gem-only shortage case does not apply.
			Root.SafeEnabled("BtnAskFriends", (canAsk || alwaysAskMode) && !usersCanSpendGems);

			Root.SafeClicked("BtnAskFriends", BtnAskFriendsClick);

			Root["BtnBuild"].Clicked = BtnBuildClick;

			Root["BtnExit"].Clicked = () =>
			{
				Close();
			};

			Toolbox.LogCustomPlacement("Building_site");
		}

		/// <summary>
		/// Returns whether the player confirmed building; it is false until BtnBuildClick succeeds.
		/// </summary>
		public bool Build()
		{
			return this.result;
		}

		public bool IsEnoughResources()
		{
			return isBuildingAllowed;
		}

		/// <summary>
		/// Plays the resource's icon animation, shows the localized cost, and keeps the slot for
		/// flashing when the balance is short.
		/// </summary>
		private void SetupResourceSlot(Widget slot, string res, int value, bool enough)
		{
			slot["IconGroup"].RunAnimation(res);
			slot["Score"].Text = value.Localize();

			if (!enough)
			{
				flashWhenNotEnough.Add(slot);
			}
		}

		protected override bool HandleAndroidBackButton()
		{
			Close();
			return true;
		}

		/// <summary>
		/// Closed is invoked before the base close runs.
		/// </summary>
		public override void Close()
		{
			Closed.SafeInvoke();
			base.Close();
		}

		/// <summary>
		/// With enough resources it records the confirmation and closes. Otherwise it flashes each
		/// short price slot and leaves the dialog open.
		/// </summary>
		private void BtnBuildClick()
		{
			if (isBuildingAllowed)
			{
				result = true;
				Close();
			}
			else
			{
				foreach (var item in flashWhenNotEnough)
				{
					item.RunAnimation("NotEnough");
				}
			}
		}

		/// <summary>
		/// Without an access token it only starts a social login request; no resource request is
		/// sent on that click.
		/// </summary>
		private void BtnAskFriendsClick()
		{
			if (The.SocialDatabase.AccessToken != null)
			{
				Root.Tasks.Add(AskFriendsForResourceTask());
			}
			else
			{
				The.SocialManager.RequestFacebookConnection(SocialManager.LoginPlacement.KBBuild);
			}
		}

		/// <summary>
		/// Picks the request type by checking tech, then science, then art, with later checks
		/// overwriting earlier ones. If tech and art are both short, it asks for art; if none is
		/// short, it asks for coins. The timestamp is set only in the send's completion callback,
		/// and the dialog closes once the yielded request finishes.
		/// </summary>
		private IEnumerator<object> AskFriendsForResourceTask()
		{
			Social.SocialRequestType request = Social.SocialRequestType.AskForCoins;

			if (The.Progress.GetCityData(city).TechResources < description.CostTech)
			{
				request = Social.SocialRequestType.AskForTech;
			}
			if (The.Progress.GetCityData(city).ScienceResources < description.CostScience)
			{
				request = Social.SocialRequestType.AskForScience;
			}
			if (The.Progress.GetCityData(city).ArtResources < description.CostArt)
			{
				request = Social.SocialRequestType.AskForArt;
			}

			yield return The.SocialManager.SendRequest(request, 10, null, () =>
			{
				The.Progress.LatestAskFriendsForResourcesTimeStamp = TimeServer.GetTime();
			});
			this.Close();
		}
	}
}
