/*
 * Runs a passport slot for a city through a state machine whose first state is worked out from
 * progress and unlock data. Each state plays its own animation on entry. The two timed states
 * store an expiry date and, through the per-frame UpdateTask, redraw the timer and fire Lock when
 * it runs out. Locked moves to a temporary or permanent unlock when the voucher dialog fires
 * Unlock, and a promo unlock that expires goes to Closing and reloads the globe. The constructor
 * also sets up the arrival stamp, tip, preview image, progress bar and event badges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.Map;
using Match.StateMachine;
using TravelMatch.Types.Sam;

namespace Match.Passport.Slots
{
	public class CitySlot : PassportSlot
	{
		public enum State
		{
			Unlocked,
			TemporallyUnlocked,			
			PromoUnlocked,
			Locked,
			Closing
		}
		
		public enum Commands
		{
			Unlock,
			Lock,
		}

		public ArrivalStamp ArrivalStamp { get; private set; }

		readonly City city;
		readonly StateMachine<State, Commands> stateMachine;
		private DateTime expiryDate;
		/// <summary>
		/// Tag for the per-frame task, so that Dispose stops only that task.
		/// </summary>
		private object updateTaskTag = new object();

		public CitySlot(City city, Widget root, PassportController passport) : base(root, passport)
		{
			this.city = city;
			StateMachineBuilder<State, Commands> builder = new StateMachineBuilder<State, Commands>();
			builder.Configure(State.Unlocked)
				.OnEntry(() => Root.RunAnimation(The.Progress.GetCurrentCity() == city ? "CurrentCity" : "Def"));
			builder.Configure(State.Locked)
				.OnEntry(() =>
				{
					// When the Lock transition has just started "Lock", entering Locked lets it
					// play on instead of jumping to the final "Locked" pose.
					if (Root.CurrentAnimation != "Lock")
					{
						Root.RunAnimation("Locked");
					}
				})
				.ConfigureTransition(Commands.Unlock, State.TemporallyUnlocked, () => Root.RunAnimation("Start", "UnlockAni"), () => GetCurrentStateFromCity() == State.TemporallyUnlocked)
				.ConfigureTransition(Commands.Unlock, State.Unlocked, () => Root.RunAnimation("Start", "UnlockAni"), () => GetCurrentStateFromCity() == State.Unlocked);
			builder.Configure(State.TemporallyUnlocked)
				.OnEntry(() =>
				{
					Root.RunAnimation("TemporraryUnlocked");
					Root["PlayGroup/IcoGroup"].RunAnimation("Def");
					expiryDate = city.Data(The.Progress).UnlockedUntil;
				})
				.ConfigureTransition(Commands.Lock, State.Locked, () =>
				{
					// Falls back to the final pose when the scene has no "Lock" animation.
					if (!Root.TryRunAnimation("Lock"))
					{
						Root.RunAnimation("Locked");
					}
				})
				.OnUpdate(() => UnlockTimerTask());
			
			builder.Configure(State.PromoUnlocked)
				.OnEntry(() =>
				{
					Root.RunAnimation("PromoUnlock");
					Root["PlayGroup/IcoGroup"].RunAnimation("Promo");
					expiryDate = city.PromoUnlock().End;
				})
				.ConfigureTransition(Commands.Lock, State.Closing, LoadGlobe)
				.OnUpdate(UnlockTimerTask);
			builder.Configure(State.Closing);
			
			// Starts in whatever state the city data describes right now.
			stateMachine = builder.Build(GetCurrentStateFromCity());
			
			ArrivalStamp = new ArrivalStamp(Root["ArrivalStampGroup"], Root["CitySpotGradient"], city);
			Root["Tip"]["Tip"].Text = city.CompletePreviousCityToUnlockMessage();
			Root["Tip/BtnUseTravelVouchers"].Clicked = BtnUseTravelVouchers_Clicked;
			// Uses a preview image named after the city when the current asset bundle has one, and
			// the generic preview otherwise.
			string spotPlaceholderPath = $"Shell/Passport/PreviewSpots/{city}PreviewSpot";
			if (!Toolbox.ImageExistsInCurrentAssetBundle(spotPlaceholderPath))
			{
				spotPlaceholderPath = "Shell/Passport/PreviewSpots/CityPreviewSpot";
			}
			Root["ImagePlaceholder/Image"].Sprite = new SerializableSprite(spotPlaceholderPath);
			Toolbox.SetProgressBar(Root["StateProgress"], "Start", "End", Reward100Percent.GetProgressFraction(city));
			SetupEventsIcons(Root["EventsBadges"]);
			Root.Tasks.Add(UpdateTask, updateTaskTag);
		}

		private IEnumerator<object> UpdateTask()
		{
			// Loops until Dispose stops it by tag; each tick runs the OnUpdate of the current
			// state, if that state has one.
			while (true)
			{
				stateMachine.Update();
				yield return null;
			}
			// ReSharper disable once IteratorNeverReturns
		}
		
		private State GetCurrentStateFromCity()
		{
			bool isUnlocked = PassportDialog.IsCityUnlocked(city);
			var expiryDate = city.Data(The.Progress).UnlockedUntil;
			// Temporary means unlocked, but not all cities are unlocked, the city is not unlocked
			// in the flow, and the expiry is not permanent. Promo only counts inside that case, so
			// a promo city that is unlocked some other way reports Unlocked.
			bool isTemporallyUnlocked = isUnlocked && !GlobalMap.AllCitiesAreUnlocked && !city.IsUnlockedInFlow(The.Progress) && !expiryDate.Permanently();
			bool isPromoUnlocked = GlobalMap.IsUnlockedByPromo(city);
			if (isTemporallyUnlocked)
			{
				if (!isPromoUnlocked)
				{
					return State.TemporallyUnlocked;
				}
				return State.PromoUnlocked;
			}
			if (!isUnlocked)
			{
				return State.Locked;
			}
			return State.Unlocked;
		}

		private void LoadGlobe()
		{
			TransitionScreen.Transit(LoadGlobeTask());
		}

		private IEnumerator<object> LoadGlobeTask()
		{
			Passport.Close?.SafeInvoke();
			GlobalMap gm = GlobalMap.Create(false, true, false);
			yield return gm.WaitTillLoaded();
			gm.SelectCity(new ActualCityInfo(The.Progress.GetCurrentCity()), true, false, true, true);
		}

		private void BtnUseTravelVouchers_Clicked()
		{
			Root.Tasks.Add(OpenVoucherDialogTask());
		}

		/// <summary>
		/// Fires Lock once the timer has run out: TemporallyUnlocked goes to Locked, and
		/// PromoUnlocked goes to Closing and reloads the globe.
		/// </summary>
		private void UnlockTimerTask()
		{
			if (!UpdateUnlockTimer(expiryDate))
			{
				stateMachine.Fire(Commands.Lock);
			}
		}
		
		private bool UpdateUnlockTimer(DateTime expiryDate)
		{
			var current = TimeServer.GetTime();
			var remain = expiryDate - current;
			// The remaining time is cut to whole seconds, so 90.7 s shows as 90.
			if (current < expiryDate)
			{
				Root["Timer"].Text = Toolbox.GetFormattedTime((long)remain.TotalSeconds,true,false,false);
				return true;
			}
			else
			{
				return false;
			}
		}

		private IEnumerator<object> OpenVoucherDialogTask()
		{
			if (Toolbox.IsTravellingEnabled())
			{
				// The callback fires Unlock whatever its bool argument is; the guards on Locked
				// then pick the target state.
				var dialog = new SpendVouchersDialog(city, SpendVouchersDialog.Mode.Default, (b) => stateMachine.Fire(Commands.Unlock));
				yield return dialog.WaitForDisappear();
			}
		}

		private void SetupEventsIcons(Widget widget)
		{
			Backpack backpack = Backpack.GetSuitableBackpack(city);
			if (backpack.IsActiveInCity(city, The.Progress))
			{
				backpack.SetupGlobalMapIcon(widget);
			}
			var firstEventIcon = widget["Icon01"];
			const int maxIconCount = 3;
			var eventButtons = GetActualEventsIconsNames(city);
			// Walks backwards so that RemoveAt does not skip items. Names with no marker in
			// Icon01's default animation are dropped.
			for (int i = eventButtons.Count - 1; i >= 0; i--)
			{
				if (firstEventIcon.DefaultAnimation.Markers.TryFind(eventButtons[i]) == null)
				{
					Logger.Warn($"Failed to set up {eventButtons[i]} icon in {widget.Id} widget!");
					eventButtons.RemoveAt(i);
				}
			}
			if (eventButtons.Count > maxIconCount)
			{
				Logger.Write($"[Warning]: Skipping {eventButtons.Count - maxIconCount} icons on city {city} slot!");
			}
			// For example, 5 valid names show 3 icons and log 2 skipped; animation "3" picks the
			// layout, and with no names the "Def" layout is used.
			int actualEventButtons = Math.Min(eventButtons.Count, maxIconCount);
			if (actualEventButtons > 0)
			{
				widget.DefaultAnimation.Run(actualEventButtons.ToString());
			}
			else
			{
				widget.DefaultAnimation.Run("Def");
			}

			for (int i = 0; i < actualEventButtons; i++)
			{
				string eventButtonName = eventButtons[i];
				// Icons fill Event01, Event02 and Event03 in list order.
				var button = widget["Event0" + (i + 1)]["Icon01"];
				button.RunAnimation(eventButtonName);
				if (eventButtonName == "DailyEvent" && The.Progress.GetCityData(city).DailyEvent.IsGoldFever)
				{
					button["IsGoldFever"].Visible = true;
				}
			}
		}

		private List<string> GetActualEventsIconsNames(City city)
		{
			// List order sets which icons win the three places. Null providers and providers that
			// decline this city are filtered out.
			var events = new List<IGlobalMapIconProvider>()
			{
				The.EventManager.Marathon,
				The.EventManager.BuildingRush,
				Backpack.GetSuitableBackpack(city),
				The.EventManager.TimeTrialEvent,
				The.Progress.GetCityData(city).DailyEvent
			}.Where(@event => @event != null && @event.ShouldShowGlobalMapIcon(new ActualCityInfo(city)));
			return events.Select(@event => @event.GetGlobalMapIconName()).ToList();
		}

		public override void Dispose()
		{
			Root.Tasks.StopByTag(updateTaskTag);
			base.Dispose();
		}
	}
}
