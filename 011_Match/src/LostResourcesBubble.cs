/*
 * Fills a bubble with up to nine icons for what a player stands to lose, one template per
 * applicable item. Setup walks the fixed handler list in order; each handler tests its own
 * condition against SetupSettings and shared game state and, if it applies, dresses the next free
 * template (ResTemplate1, ResTemplate2, ...) and returns true. The bubble then plays the animation
 * named after the filled count. The bingo handler also hands coroutines back through the settings
 * callbacks for the caller to run later.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.Advertisement;
using Match.BuildYourIsland.TicketMania;
using Match.Tournament;
using Match.Tutorial;

namespace Match
{
	public static class LostResourcesBubble
	{
		/// <summary>
		/// A handler returns true only when it has filled the template; every handler returns false
		/// before touching it, so a declined template is passed on clean.
		/// </summary>
		private delegate bool SetupHandler(Widget template, SetupSettings settings);
		
		/// <summary>
		/// Order sets both icon order and priority: once nine templates are filled the rest are not
		/// called, so later entries drop first.
		/// </summary>
		private static readonly SetupHandler[] handlers = new SetupHandler[]
		{
			TrySetupLoseStreak,
			TrySetupHealth,
			TrySetupEoC,
			TrySetupRewardVideo,
			TrySetupBuildingRush,
			TrySetupBackpack,
			TrySetupTeamTournament,
			TrySetupTournament,			
			TrySetupDecorativeEvent,
			TrySetupDecorativeEventLite,
			TrySetupTicketMania,
			TrySetupCascadeEvent,
			TrySetupMarbleEvent,
			TrySetupSurpriseWinReward,
			TrySetupBingo,
			TrySetupTech,
			TrySetupScience,
			TrySetupArt
		};
		
		public class SetupSettings
		{
			public bool IsEoCTournament;
			public int Level;
			public int SubLevel;
			/// <summary>
			/// Null means no city. The streak, building rush, backpack, decorative and ticket
			/// handlers then skip their icon, while the tournament, team tournament, cascade and
			/// marble handlers show theirs without the exit-confirmation check.
			/// </summary>
			public City? City;
			public int Tech;
			public int Art;
			public int Science;
			public bool RewardVideoWatched;
			public int BingoBalls;
			public bool IsExitConfirmation;
			/// <summary>
			/// Defaults to true, so the lives icon appears unless the caller clears this or lives
			/// are infinite.
			/// </summary>
			public bool ShowLoseLife = true;
			/// <summary>
			/// Both callbacks are invoked by the bingo handler without a null check, so they must
			/// be set whenever BingoBalls is positive and bingo assets are available.
			/// </summary>
			public Action<Func<IEnumerator<object>>> RegisterLoseAnimation;
			public Action<Func<IEnumerator<object>>> RegisterAfterShowingAnimation;
		}

		/// <summary>
		/// Caps the filled templates, so Setup reads at most ResTemplate1 through ResTemplate9.
		/// </summary>
		private const int maxBubbleTemplates = 9;

		public static bool Setup(Widget bubble, SetupSettings settings)
		{
			var activeTemplateCount = 0;
			
			foreach (var handler in handlers)
			{
				// The template is looked up before each call, so a declining handler leaves the
				// same template for the next one; e.g. if only Health and Tech apply, Health fills
				// ResTemplate1 and Tech fills ResTemplate2.
				var template = bubble[$"ResTemplate{activeTemplateCount + 1}/ResTemplate"];
				if (handler(template, settings)) 
					activeTemplateCount++;

				if (activeTemplateCount >= maxBubbleTemplates)
					break;
			}
			
			if (activeTemplateCount > 0)
			{
				// Animation names are the count as text, "1" through "9".
				bubble.RunAnimation(activeTemplateCount.ToString());
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Only LineBomb and Level goals set a sprite; any other goal leaves the icon unchanged,
		/// though the caller still sets the counter.
		/// </summary>
		private static void ApplySprite(Widget template, TournamentGoalType goal)
		{
			switch (goal)
			{
				case TournamentGoalType.LineBomb:
					ApplySprite(template, "Shell/Ui/Resources/TournamentLine");
					break;
				case TournamentGoalType.Level:
					ApplySprite(template, "Shell/Ui/Resources/TournamentLevels");
					break;
			}
		}

		private static void ApplySprite(Widget template, string path)
		{
			// Both sprite overloads first switch the template to its Def animation, then set the
			// icon sprite.
			template.RunAnimation("Def");
			template["Icon/Marble10"].Sprite = new SerializableSprite(path);
		}

		private static void ApplySprite(Widget template, ISprite sprite)
		{
			template.RunAnimation("Def");
			template["Icon/Marble10"].Sprite = sprite;
		}

		private static void SetCount(Widget template, string countText)
		{
			template["Counter"].Text = countText;
		}

		private static void SetCount(Widget template, int count)
		{
			// Passes the N0 numeric format to Localize, which means no decimals.
			SetCount(template, count.Localize("N0"));
		}

		private static bool TrySetupLoseStreak(Widget template, SetupSettings settings)
		{
			// Needs a level of at least 1 in a streak-event city; the top label shows the next
			// level number, e.g. level 3 shows 4.
			if (settings.Level < 1 || !settings.City.HasValue || !settings.City.Value.IsStreakEventCity())
				return false;
			
			((IText)template["StreakEvent/Top"])
				.Text = $"{settings.Level + 1}";
			
			template.RunAnimation("StreakEvent");
			
			return true;
		}

		private static bool TrySetupHealth(Widget template, SetupSettings settings)
		{
			if (!settings.ShowLoseLife || The.Progress.InfiniteLives())
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/Lives");
			// The lives icon has no counter, so NoCounter is played after the sprite is set.
			template.RunAnimation("NoCounter");
			
			return true;
		}

		private static bool TrySetupEoC(Widget template, SetupSettings settings)
		{
			int? eoCCurrentAttempt = The.EventManager.EoCTournament.Progress?.TournamentData?.EoCCurrentAttempt;
			if (!eoCCurrentAttempt.HasValue)
				return false;

			// Turns the attempt number into a star count from 1 to 3: attempt 1 gives 3, attempt 2
			// gives 2, attempt 3 or later gives 1, and 0 or below clamps to 3. The icon shows only
			// for 2 or 3 stars in an EoC tournament.
			int itemsToBeRepaired = Math.Clamp(Math.Max(3 - eoCCurrentAttempt.Value + 1, 1), 1, 3);
			
			if (!settings.IsEoCTournament || itemsToBeRepaired <= 1)
				return false;

			ApplySprite(template, $"Shell/Ui/Resources/EoC{itemsToBeRepaired}Stars");
			template.RunAnimation("NoCounter");
			
			return true;
		}

		private static bool TrySetupBuildingRush(Widget template, SetupSettings settings)
		{
			// The multiplier is read only when SubLevel is -1; any other SubLevel forces 1, which
			// fails the check below, so the icon never shows for sublevels.
			var buildingRushMultiplier = settings.SubLevel != -1
				? 1
				: The.Progress.BuildingRushState.GetMultiplier(settings.Level);
			
			// Also requires an active building rush in this city with Level as its last level; the
			// counter shows x and the multiplier, e.g. x2.
			if (!settings.City.HasValue 
			    || !The.EventManager.BuildingRush.IsActive(The.Progress, settings.City.Value) 
			    || !The.EventManager.BuildingRush.IsLastLevel(The.Progress, settings.City.Value, settings.Level) 
			    || buildingRushMultiplier <= 1f) return false;
			
			ApplySprite(template, "Shell/Ui/Resources/BuildingRush");
			SetCount(template, $"x{buildingRushMultiplier}");
			
			return true;
		}

		private static bool TrySetupBackpack(Widget template, SetupSettings settings)
		{
			var backpack = settings.City.HasValue ? Backpack.GetSuitableBackpack(settings.City.Value) : null;
			// City.Value is read only once backpack is non-null, which requires a city.
			if (backpack == null || 
			    !backpack.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;

			template.RunAnimation("Backpack");
			// The backpack sets up its own child widget for its current stage.
			backpack.SetupExitConfirmationIcon(template["Backpack"], backpack.GetStage());
			
			return true;
		}

		private static bool TrySetupTournament(Widget template, SetupSettings settings)
		{
			// Without a city the check is skipped and the icon always shows, with the goal sprite
			// and the current game-screen score.
			if (settings.City.HasValue && !The.EventManager.ActualTournament.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.ActualTournament.Progress.TournamentData.GoalType);
			SetCount(template, The.EventManager.ActualTournament.CurrentGameScreenScore);
			
			return true;
		}

		private static bool TrySetupTeamTournament(Widget template, SetupSettings settings)
		{
			// Same rule as the solo tournament, reading the team tournament's goal and score.
			if (settings.City.HasValue && !The.EventManager.TeamTournament.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.TeamTournament.Progress.TournamentData.GoalType);
			SetCount(template, The.EventManager.TeamTournament.CurrentGameScreenScore);
			
			return true;
		}

		private static bool TrySetupDecorativeEvent(Widget template, SetupSettings settings)
		{
			// With no city this icon is skipped.
			if (!settings.City.HasValue || !The.EventManager.DecorativeEvent.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.DecorativeEvent.GetMarbleDecorativeIconSprite());
			// Shrinks the decorative icon to about 85% of its size.
			template["Icon"].Scale = new Vector2(0.84794736f, 0.84794736f);
			SetCount(template, The.EventManager.DecorativeEvent.CurrentCollectedItems);
			
			return true;
		}

		private static bool TrySetupDecorativeEventLite(Widget template, SetupSettings settings)
		{
			if (!settings.City.HasValue || !The.EventManager.DecorativeEventLite.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.DecorativeEventLite.GetMarbleDecorativeIconSprite());
			template["Icon"].Scale = new Vector2(0.84794736f, 0.84794736f);
			SetCount(template, The.EventManager.DecorativeEventLite.CurrentCollectedItems);
			
			return true;
		}
		
		private static bool TrySetupTicketMania(Widget template, SetupSettings settings)
		{
			TicketMania ticketMania = The.EventManager.TicketMania;
			
			if (!settings.City.HasValue || !ticketMania.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			// Uses its own template animation instead of a sprite, with the items collected on
			// this level as the count.
			template.RunAnimation("TicketMania");
			SetCount(template, ticketMania.CollectedItemsOnLevel);
			
			return true;
		}

		private static bool TrySetupCascadeEvent(Widget template, SetupSettings settings)
		{
			// Same no-city rule as the tournaments, with the event's item sprite and collected
			// count.
			if (settings.City.HasValue && !The.EventManager.ActualCascadeEvent.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.ActualCascadeEvent.GetItemSprite());
			SetCount(template, The.EventManager.ActualCascadeEvent.CurrentCollectedItems);
			
			return true;
		}

		private static bool TrySetupMarbleEvent(Widget template, SetupSettings settings)
		{
			// Same no-city rule, with the marble sprite and collected marble count.
			if (settings.City.HasValue && !The.EventManager.MarbleEvent.NeedToShowExitConfirmation(settings.City.Value, settings.Level, settings.SubLevel))
				return false;
			
			ApplySprite(template, The.EventManager.MarbleEvent.GetMarbleSprite());
			SetCount(template, The.EventManager.MarbleEvent.CurrentCollectedMarbles);
			
			return true;
		}

		private static bool TrySetupSurpriseWinReward(Widget template, SetupSettings settings)
		{
			// Depends only on the surprise reward state, and always shows a count of 1.
			if (!SurpriseReward.IsNeedToShowExitConfirmation())
				return false;
			
			ApplySprite(template, "Shell/Ui/SurpriseWinReward/BoxSmall");
			SetCount(template, 1);
			
			return true;
		}

		private static bool TrySetupBingo(Widget template, SetupSettings settings)
		{
			// Shows only with a positive ball count when bingo assets are reported available.
			if (settings.BingoBalls <= 0 || !The.EventManager.ActualBingo.IsAssetsAvailable())
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/BingoBall");
			SetCount(template, settings.BingoBalls);
			
			// Both coroutines capture this template and settings, so they act on this bubble slot
			// whenever the caller runs them.
			settings.RegisterLoseAnimation(LoseAnimation);
			settings.RegisterAfterShowingAnimation(AfterShowingAnimation);
			
			return true;

			IEnumerator<object> LoseAnimation()
			{
				yield return template.RunAnimation("Start", "Ani");
			}

			IEnumerator<object> AfterShowingAnimation()
			{
				if (!TutorialTypeExtensions.IsShown(TutorialType.BingoLoseBall))
				{
					// The tutorial is marked shown before it plays, so later runs skip it even if
					// this one is cut short.
					TutorialTypeExtensions.SetAsShown(TutorialType.BingoLoseBall);
					
					// An exit-confirmation bubble uses a separate tutorial layer.
					Layer layer = settings.IsExitConfirmation 
						? Layer.ExitConfirmationBubbleBingoTutorial 
						: Layer.BingoTutorial;
					
					yield return The.EventManager.ActualBingo.ShowLoseBingoBallTutorial(template, settings.City, layer);
				}
				
				yield return null;
			}
		}

		private static bool TrySetupTech(Widget template, SetupSettings settings)
		{
			// Tech, Science and Art each show their marble sprite with the count when it is
			// positive; the handler list puts Science before Art.
			if (settings.Tech <= 0)
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/Marble01");
			SetCount(template, settings.Tech);
			
			return true;
		}

		private static bool TrySetupArt(Widget template, SetupSettings settings)
		{
			if (settings.Art <= 0)
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/Marble04");
			SetCount(template, settings.Art);
			
			return true;
		}

		private static bool TrySetupScience(Widget template, SetupSettings settings)
		{
			if (settings.Science <= 0)
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/Marble07");
			SetCount(template, settings.Science);
			
			return true;
		}

		private static bool TrySetupRewardVideo(Widget template, SetupSettings settings)
		{
			// Shown only after a reward video was watched; the counter holds the advertisement's
			// reward text instead of a number.
			if (!settings.RewardVideoWatched)
				return false;
			
			ApplySprite(template, "Shell/Ui/Resources/AdCoins");
			SetCount(template, StartOfLevelMultiplierAdvertisement.GetRewardText(false));
			
			return true;
		}
	}
}
