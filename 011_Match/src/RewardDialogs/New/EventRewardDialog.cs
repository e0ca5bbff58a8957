/*
 * Picks the scene paths and texts for reward dialogs tied to events. The extension methods map an
 * event to a gift box scene and a background scene. They check that the scene exists only for
 * marble-event boxes and decorative-event shades, and otherwise fall back to shared default
 * scenes. EventRewardDialog passes those paths into the universal reward dialog and keeps the
 * event. The marathon dialog derives a gift box tier from the medal reached and uses it to set the
 * title, the description and the character skin. It also loads a medal scene and swaps it into the
 * title area after the base initialization.
 */
using System;
using System.Collections.Generic;
using Match.DecorativeEvents;
using Match.DecorativeEventsLite;
using Lime;
using TravelMatch.Types;

namespace Match.RewardDialogs.New
{
	public static class EventRewardExtension
	{
		/// <summary>
		/// Marathon and both decorative event kinds get their folder's box without a check, e.g.
		/// Tier2 gives "&lt;folder&gt;/GiftBoxTier2". Marble events first check that the scene
		/// resolves, and fall back with a warning if it does not. Every other event type gets the
		/// default red box.
		/// </summary>
		public static string GetGiftBoxPath(this Event @event, GiftBoxType boxType)
		{
			switch(@event)
			{
				case Marathon _:
				case DecorativeEvent _:
				case DecorativeEventLite _:
					return $"{@event.GetFolderPath()}/GiftBox{boxType}";
				case MarbleEvent marbleEvent:
				{
					var giftBoxPath = $"{@event.GetFolderPath()}/GiftBox{boxType}";
					if (Node.ResolveScenePath(giftBoxPath) != null)
						return giftBoxPath;
					
					Logger.Warn("Can't find custom giftbox '{0}' for marble event '{1}', using default", boxType, marbleEvent.GetBaseEventNameUncut());
					break;
				}
			}

			// Same path as UniversalRewardDialog.DefaultGiftBoxPath.
			return "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxRed";
		}

		public static string GetBackgroundPath(this Event @event)
		{
			if (@event is DecorativeEvent decorativeEvent)
			{
				var path = $"{@event.GetFolderPath()}/Shade";
				if (Node.ResolveScenePath(path) != null)
					return path;
				
				Logger.Warn("Can't find custom shade for decorative event '{0}', using default", 
					decorativeEvent.GetBaseEventName());
			}

			// Only decorative events can have a custom shade; this default matches
			// UniversalRewardDialog.DefaultBackgroundPath.
			return "Shell/UiScenes/CoolShadeLess";
		}
	}
	
	public class EventRewardDialog : UniversalRewardDialog
	{
		public Event Event { get; private set; }

		public EventRewardDialog(Event @event, IEnumerable<ChestBonus> rewards, GiftBoxType boxType = GiftBoxType.Tier0, bool loadOnConstruct = true)
			: base(@event.GetGiftBoxPath(boxType), @event.GetBackgroundPath(), rewards, loadOnConstruct)
		{
			Event = @event;
		}
	}
	
	public class MarathonRewardDialog : EventRewardDialog
	{
		private NodeAssetLoader<Widget> iconLoader;
		
		public MarathonRewardDialog(Marathon marathon, MarathonType marathonType, int marathonTarget, IEnumerable<ChestBonus> rewards, bool loadOnConstruct = true)
			: base(marathon, rewards, MarathonTargetToBoxTier(marathon, marathonTarget, marathonType), false)
		{
			SamSkin = marathon.GetSamSkin(marathonType);
			SetTitleAndDescription(marathon, marathonType, marathonTarget);

			var sceneName = marathonType == MarathonType.Long
				? "TitleMedalLongMarathon"
				: "TitleMedalMarathon";
			iconLoader = new NodeAssetLoader<Widget>(marathon.GetFolderPath() + "/" + sceneName);
			
			if (loadOnConstruct)
				StartLoading();
		}

		public override AsyncDialog StartLoading()
		{
			// The icon load is started alongside the base loads; InitializeTask later waits for
			// it.
			if (!IsLoaded)
				iconLoader.LoadAsync();

			return base.StartLoading();
		}
		
		protected override IEnumerator<object> InitializeTask()
		{
			yield return base.InitializeTask();
			yield return iconLoader.LoadAsyncTask();
			using (var content = iconLoader.Asset)
			{
				// The loader is dropped after use, so this initialization expects to run only once
				// per dialog.
				iconLoader = null;
				var groups = Root["TitleGroup/MedalGroup"];
				groups.ReplaceContent(content);
				groups.RunAnimation("Show");
			}
		}

		private void SetTitleAndDescription(Marathon marathon, MarathonType marathonType, int marathonTarget)
		{
			// Title and description follow the same tier as the gift box shown; Tier0 and Tier1
			// share one description, and Tier3 to Tier5 share another.
			switch (MarathonTargetToBoxTier(marathon, marathonTarget, marathonType))
			{
				case GiftBoxType.Tier0:
					Title = "[12013]Bronze Reward!";
					Description = "[12016]Marathon Bronze and Silver PLACEHOLDER: Keep going!";
					break;
				
				case GiftBoxType.Tier1:
					Title = "[12014]Silver Reward!";
					Description = "[12016]Marathon Bronze and Silver PLACEHOLDER: Keep going!";
					break;
				
				case GiftBoxType.Tier2:
					Title = "[12015]Golden Reward!";
					Description = "[12017]Marathon Final PLACEHOLDER: You did it!";
					break;

				case GiftBoxType.Tier3:
					Title = "[16863]First Reward!";
					Description = "[16871]You?re almost fully packed!";
					break;
				
				case GiftBoxType.Tier4:
					Title = "[16864]Second Reward!";
					Description = "[16871]You?re almost fully packed!";
					break;
				
				case GiftBoxType.Tier5:
					Title = "[16862] Third";
					Description = "[16871]You?re almost fully packed!";
					break;
				
				case GiftBoxType.Tier6:
					Title = "[16865]Golden Reward!";
					Description = "[16873]Great job!";
					break;
			}
		}

		private static GiftBoxType MarathonTargetToBoxTier(Marathon marathon, int marathonTarget, MarathonType marathonType)
		{
			// Any medal name not listed throws, which also aborts the constructor that calls this.
			var marathonMedalName = marathon.GetMarathonMedalName(marathonTarget, marathonType);
			switch (marathonMedalName)
			{
				case "Bronze":
					return GiftBoxType.Tier0;
				case "Silver":
					return GiftBoxType.Tier1;
				case "Golden":
					return GiftBoxType.Tier2;
				case "RewardBag1":
					return GiftBoxType.Tier3;
				case "RewardBag2":
					return GiftBoxType.Tier4;
				case "RewardBag3":
					return GiftBoxType.Tier5;
				case "RewardBag4":
					return GiftBoxType.Tier6;
				default:
					throw new Exception($"Invalid marathon medal name {marathonMedalName}");
			}
		}
	}
}
