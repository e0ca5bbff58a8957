/*
 * Models an in-app purchase for one monument statue as a child of the island event, with badges
 * that advertise it on the map. The event is active only while the island event is enabled,
 * progressed and has assets, the statue's purchase window covers server time, and the statue is
 * neither unlocked nor bought. The statue's economy model is found through the island event's map
 * model by statue id. The badge classes either follow that active state or a manually set flag,
 * and the map badge opens the purchase dialog and reports a purchase back to its owner.
 */
using System;
using System.Collections.Generic;
using Lime;
using static Match.BuildYourIsland.Progress;
using Match.BuildYourIsland.SpecialOffer;
using static Match.Source.Game.CompoundEvent;
using RainbowDash;
using TravelMatch.Types.Components;
using EconomyManager = Match.BuildYourIsland.EconomyManager;

#pragma warning disable 612

namespace Match.BuildYourIsland.MonumentStatueIAP
{
	public sealed class MonumentStatueIAP : CompoundChildEvent
	{
		public readonly BuildYourIsland IslandEvent;

		public readonly string StatueId;

		/// <summary>
		/// Throws UninitializedModelAccessException when the island event has no map model yet; use
		/// TryGetModel where that can happen.
		/// </summary>
		public EconomyManager.MonumentStatueModel StatueModel
		{
			get
			{
				if(!TryGetModel(out var result))
					throw new UninitializedModelAccessException();

				return result;
			}
		}

		public MonumentStatueIAP(BuildYourIsland rootEvent, string statueId) : base(rootEvent)
		{
			IslandEvent = rootEvent;
			StatueId = statueId;
		}

		/// <summary>
		/// Read from the island config on every access, so a cheat or config change to the statue's
		/// window takes effect immediately.
		/// </summary>
		public override UnlockRange UnlockRange
		{
			get
			{ 
				return IslandEvent.Config.GetMonumentStatueConfig(StatueId).IapUnlockRange;
			}
		}
		
		public override bool IsEnabled()
		{
			return IslandEvent.IsEnabled();
		}

		/// <summary>
		/// Every check must pass. Completion by unlock or purchase ends activity even inside the
		/// window, and a missing model makes the event inactive.
		/// </summary>
		public override bool IsActive()
		{
			if(IsEnabled() && IslandEvent.IsActiveByProgress() && IsAssetsAvailable())
			{
				if(UnlockRange.IsEffective(TimeServer.GetTime()))
				{
					if(TryGetModel(out var model))
						return !IslandEvent.EconomyManager.IsMonumentStatueUnlockedOrPurchased(model);
				}
			}
			return false;
		}

		/// <summary>
		/// Without a model the statue counts as not completed.
		/// </summary>
		public override bool IsCompleted()
		{
			if(TryGetModel(out var model))
				return IslandEvent.EconomyManager.IsMonumentStatueUnlockedOrPurchased(model);
			return false;
		}

		public override bool NeedToShowExitConfirmation(
			City city,
			int level = -1,
			int subLevel = -1,
			int tier = -1,
			bool turnMade = true)
		{
			return false;
		}

		public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data) { }

		protected override void Disable() { }

		protected override void UndoDisabling() { }

		public override TimeSpan GetTimeLeft()
		{
			return UnlockRange.TimeRemaining(TimeServer.GetTime());
		}

		protected override void FillDebugOverlay(Action<string> writeLine) { }

		/// <summary>
		/// The cheat rewrites the config window to ten days either side of the device's local
		/// clock, while IsActive tests it against server time.
		/// </summary>
		public override void AddCheats(Section menu)
		{
			var monumentIap = menu.SubSection("MonumentIAP_" + StatueId);
			monumentIap.Item(
				"Activate",
				() =>
				{
					var config = IslandEvent.Config.GetMonumentStatueConfig(StatueId);

					config.IapUnlockRange = new UnlockRange
					{
						Begin = DateTime.Now - TimeSpan.FromDays(10),
						End = DateTime.Now + TimeSpan.FromDays(10)
					};
				}
			);
		}

		protected override string InternalPath => "Data/MonumentStatues/" + StatueId;

		public override Match.Badge GetBadge(IMapInternals map)
		{
			return null;
		}

		/// <summary>
		/// The statue model is looked up by StatueId in the map model's monument statue collection.
		/// </summary>
		public bool TryGetModel(out EconomyManager.MonumentStatueModel model)
		{
			if(IslandEvent.TryGetModel(out var mapModel))
			{
				model = mapModel.MonumentStatues[StatueId];
				return true;
			}
			model = null;
			return false;
		}

		public override IEnumerator<object> Init()
		{
			yield break;
		}
	}

	/// <summary>
	/// Map badge with a countdown timer. In manual mode its visibility follows the flag given to
	/// SetShown; otherwise it follows the event's IsActive.
	/// </summary>
	public class MonumentStatueIAPBadge : EventBadge<MonumentStatueIAP>, IManualControlBadge
	{
		public System.Action Clicked;

		Widget timerText;

		bool isManualControl;
		bool manualState;

		/// <summary>
		/// RefreshShown seeds the manual flag from the event's current state, so a manual badge
		/// starts matching the event.
		/// </summary>
		public MonumentStatueIAPBadge(MonumentStatueIAP @event, bool isManualControl) : base(@event)
		{
			InitOnce = false;
			this.isManualControl = isManualControl;
			RefreshShown();
		}

		public override TimeSpan GetTimeLeft()
		{
			return @event.GetTimeLeft();
		}

		/// <summary>
		/// Relies on InitInternal having set timerText; the timer shows the statue's remaining
		/// purchase window.
		/// </summary>
		public override void Update(float delta)
		{
			TimeSpan timeLeft = GetTimeLeft();
			timerText.Text = Toolbox.GetFormattedTime(timeLeft, true);
		}

		protected override void InitInternal()
		{
			Root = (Widget)Node.Load(@event.GetFolderPath() + "/Badge");
			timerText = Root["Timer"];
		}

		protected override void OnClick()
		{
			Clicked?.Invoke();
		}

		/// <summary>
		/// A badge that is not shown never asks to hide, and a shown one never asks to show, so the
		/// two checks cannot both be true at once.
		/// </summary>
		public override bool ShouldHide()
		{
			return Shown ? 
				(isManualControl ? !manualState : (!IsEventWantShow())) : false;
		}

		public override bool ShouldShow()
		{
			return !Shown ?
				(isManualControl ? manualState : (IsEventWantShow())) : false;
		}

        /// <summary>
        /// Two badges are equal only if the base comparison holds and they wrap the same statue
        /// event, so badges for different statues are kept apart.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj) && ((MonumentStatueIAPBadge)obj).@event == @event;
        }

        public void SetShown(bool isShown)
		{
			manualState = isShown;
		}

		public void RefreshShown()
		{
			SetShown(IsEventWantShow());
		}

		bool IsEventWantShow()
		{
			return @event.IsActive();
		}
	}

	/// <summary>
	/// Non-manual badge whose click hides the map UI and opens the purchase dialog. When that
	/// dialog closes it hides this badge, restores the UI and raises Purchased if the dialog
	/// reports a purchase.
	/// </summary>
	public class MapBadge : MonumentStatueIAPBadge
	{
		public System.Action Purchased;

		public MapBadge(MonumentStatueIAP @event, IMapInternals map) : base(@event, false)
		{
			Clicked = () =>
			{
				map.HideUI();
				var dialog = new MonumentStatueIAPDialog(@event);
				dialog.Closed += () =>
				{
					map.BadgeManager.TryHideBadge(this, true);
					map.ShowUI();
					if(dialog.IsPurchased)
						Purchased?.Invoke();
				};
			};
		}
	}
}
