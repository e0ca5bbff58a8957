/*
 * Fills a secondary level card widget with cost texts, card number, name, image and rewards. Gold
 * is always shown, plus at most one other cost. Rewards come from desc, then from what data has
 * collected, and finally from levelInfo's resource levels shown as multipliers.
 * IsResourcesDependsOnLevelCompletion records whether desc had no fixed rewards.
 */
using System;
using Lime;

namespace Match
{
	public class SecondaryLevelCardControl
	{
		public bool IsResourcesDependsOnLevelCompletion { get; private set; }
		
		public SecondaryLevelCardControl(Widget root, City city, int id, ExtraLevelDesc desc, SecondaryLevel data, LevelInfo levelInfo = null)
		{
			(root["CardNameTitle"] as IText).OverflowMode = TextOverflowMode.Minify;

			// goldString ends up holding the other resource's raw amount, not gold. It is only
			// used in the font-size check.
			var goldString = String.Empty;
			var goldCost = desc.NeedGold.Localize();
			var needOtherResource = false;
			
			root["PayMoneyTxt"].Text = string.Format("<G/>  <def>{0}</def>", desc.NeedGold.Localize());
			// Only the first positive cost in the order science, tech, art, gems is shown. Any
			// later ones are ignored.
			if (desc.NeedScience > 0) {
				root["Resource"].RunAnimation("Def");
				goldString = desc.NeedScience.ToString();
				root["PayResourceTxt"].Text = string.Format("<Sci/> <def>{0}</def>", desc.NeedScience.Localize());
				needOtherResource = true;
			} else if (desc.NeedTech > 0) {
				root["Resource"].RunAnimation("Def");
				goldString = desc.NeedTech.ToString();
				root["PayResourceTxt"].Text = string.Format("<Tech/> <def>{0}</def>", desc.NeedTech.Localize());
				needOtherResource = true;
			} else if (desc.NeedArt > 0) {
				root["Resource"].RunAnimation("Def");
				goldString = desc.NeedArt.ToString();
				root["PayResourceTxt"].Text = string.Format("<Art/> <def>{0}</def>", desc.NeedArt.Localize());
				needOtherResource = true;
			} else if (desc.NeedGems > 0) {
				root["Resource"].RunAnimation("Def");
				goldString = desc.NeedGems.ToString();
				root["PayResourceTxt"].Text = string.Format("<Gem/> <def>{0}</def>", desc.NeedGems.Localize());
				needOtherResource = true;
			}
			else {
				root["Resource"].RunAnimation("None");
			}
			
			// Both, OnlyCoins or OnlyRes is chosen from which costs exist. When there is no cost
			// at all, NeedsGold keeps its current animation.
			if (desc.NeedGold > 0 & needOtherResource) {
				root["NeedsGold"].RunAnimation("Both");
			}
			else if (desc.NeedGold > 0) {
				root["NeedsGold"].RunAnimation("OnlyCoins");
			}
			else if (needOtherResource) {
				root["NeedsGold"].RunAnimation("OnlyRes");
			}

			// id is zero-based, so card 0 is shown as "1". The same id also indexes the card
			// configs below.
			root["CardNumber"].Text = (id + 1).ToString();

			if (CityExtensions.UsingNewLVLRotation(city))
			{
				var cardConfigs = CityExtensions.GetSOConfigs(city);
				var card = cardConfigs[id];
				root["CardName"]["CardNameTitle"].Text = card.CardName.Localize();
				(root["Image"] as Image).Sprite = new SerializableSprite(CityExtensions.GetCardsImagesPath(city) + "/" + card.CardImage);
			}
			else
			{
				BuildingInfo.Setup(root["CardName"], city, id);
			}
			
			// Both cost fonts shrink to 50 when either string is longer than 5 characters. For
			// example, a raw amount of "123456" triggers it.
			if (goldString.Length > 5 || goldCost.Length > 5) {
				(root["PayMoneyTxt"].FindNode("def") as TextStyle).Size = 50;
				(root["PayResourceTxt"].FindNode("def") as TextStyle).Size = 50;
			}

			// Rewards
			bool multiplyResources = false;
			var rewards = desc.GetRewardResources();
			// When desc lists rewards, they are shown as fixed amounts and the flag stays false.
			IsResourcesDependsOnLevelCompletion = rewards.Count == 0;
			if (IsResourcesDependsOnLevelCompletion)
			{
				// На Секретных уровнях количество ресурсов впродолжении набивций, определяется сколько всего выполнено заданий
				rewards = data.GetCollectedResources();
				// Each multiplier is the cost at the resource's level divided by the level-1 cost,
				// using integer division. For example, with costs 100, 200 and 400 and
				// scienceLevel 2, the result is 400 / 100 = 4, shown as "x4". The level indices
				// must be 0 to 2.
				if (rewards.Count == 0 && levelInfo != null)
				{
					// на Столице количество ресурсов за прохождение Дополнительной карточки - определяется в LevelInfo
					int[] level_costs = new int[3] {
						The.Config.ResourceLevel1Cost, The.Config.ResourceLevel2Cost, The.Config.ResourceLevel3Cost
					};
					rewards = Toolbox.MakeResourcePairs(
						/* scienceProgressCost	*/ levelInfo.HasScienceResource ? level_costs[levelInfo.scienceLevel] / level_costs[0] : 0,
						/* techProgressCost		*/ levelInfo.HasTechResource ? level_costs[levelInfo.engineeringLevel] / level_costs[0] : 0,
						/* aestheticsProgressCost */ levelInfo.HasArtResource ? level_costs[levelInfo.aestheticsLevel] / level_costs[0] : 0,
						/* villagesProgressCost	*/ 0,
						/* elfProgressCost		*/ 0);
					multiplyResources = true;
				}
			}
			if (rewards.Count > 0)
			{
				// Reward i goes into GetResourceN with N = i + 1 and plays the animation named by
				// its resource. The count animation then picks the layout.
				for (int i = 0; i < rewards.Count; ++i) {
					var reward = rewards[i];
					var rewardRoot = root["GetResource{0}", i+1];
					var amountGetter = (IText)rewardRoot["GetResourceTxt"];
					amountGetter.Text = (multiplyResources ? "x" : "" ) + reward.Item2.Localize();
					amountGetter.OverflowMode = TextOverflowMode.Minify;
					rewardRoot.RunAnimation(reward.Item1);
				}
				root["GetResource"].RunAnimation(rewards.Count.ToString());
			}
		}
	}
}
