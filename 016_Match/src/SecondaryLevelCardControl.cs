/*
 * Fills a level card widget with its unlock costs, title, image and rewards. The cost panel shows
 * gold plus at most one other resource, chosen as the first positive amount of science, tech, art
 * and gems, in that order. NeedsGold then picks an animation for coins only, resource only or
 * both. Rewards come from the level description. If it has none, they come from the resources
 * collected in the level, or, when those are empty and level info is given, from multipliers of
 * resource tier costs. IsResourcesDependsOnLevelCompletion marks that the description has no
 * rewards.
 */
using Lime;
using Match.ScreensAndDialogs.Map;

namespace Match
{
	public class SecondaryLevelCardControl
	{
		public bool IsResourcesDependsOnLevelCompletion { get; private set; }

		public SecondaryLevelCardControl (Widget root, City city, int id, ExtraLevelDesc desc, SecondaryLevel data, LevelInfo levelInfo = null)
		{
			(root["CardNameTitle"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

			string costRes = "";
			string costGold = desc.NeedGold.Localize ();

			bool isRes = false;

			root["PayMoneyTxt"].Text = $"<G/><def>{desc.NeedGold.Localize()}</def>";

			if (desc.NeedScience > 0) {
				root["Resource"].RunAnimation ("Def");
				costRes = desc.NeedScience.ToString ();
				root["PayResourceTxt"].Text = $"<Sci/><def>{desc.NeedScience.Localize()}</def>";

				isRes = true;
				root ["ResourceIco"].RunAnimation ("Sci");
			} else if (desc.NeedTech > 0) {
				root["Resource"].RunAnimation ("Def");
				costRes = desc.NeedTech.ToString ();
				root["PayResourceTxt"].Text = $"<Tech/><def>{desc.NeedTech.Localize()}</def>";

				isRes = true;
				root ["ResourceIco"].RunAnimation ("Tech");
			} else if (desc.NeedArt > 0) {
				root["Resource"].RunAnimation ("Def");
				costRes = desc.NeedArt.ToString ();
				root["PayResourceTxt"].Text = $"<Art/><def>{desc.NeedArt.Localize()}</def>";

				isRes = true;
				root ["ResourceIco"].RunAnimation ("Art");
			} else if (desc.NeedGems > 0) {
				root["Resource"].RunAnimation ("Def");
				costRes = desc.NeedGems.ToString ();
				root["PayResourceTxt"].Text = $"<Gem/><def>{desc.NeedGems.Localize()}</def>";

				isRes = true;
				root ["ResourceIco"].RunAnimation ("Gem");
			} else {
				root["Resource"].RunAnimation ("None");
			}

			// When neither gold nor any resource is needed, NeedsGold gets no animation and keeps
			// whatever state it had.
			if (desc.NeedGold > 0 & isRes) {
				root ["NeedsGold"].RunAnimation ("Both");
			} else if (desc.NeedGold > 0) {
				root ["NeedsGold"].RunAnimation ("OnlyCoins");
			} else if (isRes) {
				root ["NeedsGold"].RunAnimation ("OnlyRes");
			}

			root["CardNumber"].Text = (id + 1).ToString ();

			// With the new rotation, the title and image come from the config entry at index id;
			// otherwise BuildingInfo fills the name node.
			if (city.UsingNewLVLRotation())
			{
				var so = city.GetSOConfigs()[id];
				root ["CardName"] ["CardNameTitle"].Text = so.CardName.Localize();
				(root ["Image"] as Image).Texture = new SerializableTexture(city.GetCardsImagesPath() + '/' + so.CardImage);
			}
			else
			{
				BuildingInfo.Setup (root ["CardName"], city, id);
			}

			// costRes is the raw ToString value, so a science cost of 123456 has six characters
			// and shrinks both price styles to size 50.
			if (costRes.Length > 5 || costGold.Length > 5)
			{
				(root["PayMoneyTxt"].FindNode("def") as TextStyle).Size = 50;
				(root["PayResourceTxt"].FindNode("def") as TextStyle).Size = 50;
			}

			var isLocalized = false;
			var rewardsList = desc.GetRewardResources();
			IsResourcesDependsOnLevelCompletion = rewardsList.Count == 0;
			if (IsResourcesDependsOnLevelCompletion)
			{
				rewardsList = data.GetCollectedResources();
				if (rewardsList.Count == 0 && levelInfo != null)
				{
					var tmpResourceLevels = new[] { The.Config.ResourceLevel1Cost, The.Config.ResourceLevel2Cost, The.Config.ResourceLevel3Cost };
					// Each value is the cost of the level's tier divided by the tier-1 cost. With
					// tier costs 10, 20 and 40 and a science level of 2, science gets 40 / 10 = 4.
					// Resources the level lacks get 0. These values are shown with an "x" prefix
					// as multipliers.
					rewardsList = Toolbox.MakeResourcePairs(levelInfo.HasScienceResource ? tmpResourceLevels[levelInfo.scienceLevel] / tmpResourceLevels[0] : 0
						, levelInfo.HasTechResource ? tmpResourceLevels[levelInfo.engineeringLevel] / tmpResourceLevels[0] : 0, levelInfo.HasArtResource ? tmpResourceLevels[levelInfo.aestheticsLevel] / tmpResourceLevels[0] : 0, 0, 0);
					isLocalized = true;
				}
			}
			if (rewardsList.Count > 0)
			{
				// Reward i fills the node GetResource{i+1}, so the widget is expected to have one
				// such node per reward; the reward count then selects the GetResource animation.
				for (int i = 0; i < rewardsList.Count; i++)
				{
					var reward = rewardsList[i];
					var rewardNode = root[$"GetResource{i + 1}"];
					var rewardNodeText = (IText) rewardNode["GetResourceTxt"];
					rewardNodeText.Text = (isLocalized ? "x" : "") +  reward.Value.Localize();
					rewardNodeText.OverflowMode = TextOverflowMode.Ellipsis;
					rewardNode.RunAnimation(reward.Name);
				}

				root["GetResource"].RunAnimation(rewardsList.Count.ToString());
			}
		}
	}
}
