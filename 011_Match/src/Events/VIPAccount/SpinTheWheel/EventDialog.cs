/*
 * Runs the VIP spin-the-wheel dialog. Initialization builds the SlotMachine, wires the buttons and
 * starts two per-frame tasks, each under its own tag object. One task tracks spin readiness and
 * cooldown; the other tracks event time left, shows the repurchase button near the end and closes
 * the dialog when time runs out. A spin locks input, hides the buttons, stops the readiness task
 * and hands the next reward to SlotMachine. When the wheel stops, ClaimRewardTask applies and
 * saves the reward, shows a reward dialog, then restores the buttons and restarts the readiness
 * task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lime;
using Match.Events.VIPAccount.SpinTheWheelEvent;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.Map;
using Match.Source.ScreensAndDialogs.RewardDialogs.New;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.Events.VIPAccount.SpinTheWheel
{
	public class EventDialog : AsyncDialog
	{
		public SlotMachine SlotMachine;
		/// <summary>
		/// Separate tag objects let StopByTag stop exactly one of the two monitoring tasks;
		/// SpinClicked and ClaimRewardTask stop and re-add the readiness task under the same tag.
		/// </summary>
		private readonly object timeLeftMonitoringTaskTag = new object();
		private readonly object timeRemainingMonitoringTaskTag = new object();
		private readonly Event @event;
		private readonly IMapInternals map;
		private SimpleText nextSpinTimerText;
		private SimpleText eventTimeLeftText;
		/// <summary>
		/// True while the cooldown visuals are showing, so the readiness task applies the Active
		/// visuals once, on the first ready frame, rather than every frame.
		/// </summary>
		private bool wasInactive;
		private Button rechargeBtn;
		private Widget eventTimeLeftGroup;
		private Widget instantRewards;
		private Widget btnExitHighlight;
		private TipToggle tip;
		/// <summary>
		/// Non-null exactly while the exit-button highlight loop is in Root.Tasks;
		/// SwitchIdleAnimation uses it as the running flag.
		/// </summary>
		private Task highlightTask;
		/// <summary>
		/// Held from the start of a spin until the reward dialog has appeared; any earlier lock is
		/// disposed before being replaced.
		/// </summary>
		private LockingFrame inputLock;

		public EventDialog(Event @event, IMapInternals map) : base(
			Path.Combine(@event.GetFolderPath(), "Dialog"), layer: Layer.Dialog,
			purchaseLocation: DataTracking.PurchaseLocation.None) {
			this.@event = @event;
			this.map = map;
			StartLoading();
		}

		/// <summary>
		/// The map is shown again here because AfterShow hid it.
		/// </summary>
		public override void Close(string animation) {
			SlotMachine.OnClose();
			map.ShowHiddenMap();
			base.Close(animation);
		}

		protected override void AfterShow() {
			base.AfterShow();
			map.HideMap();
		}

		protected override IEnumerator<object> InitializeTask() {
			SlotMachine = new SlotMachine(@event, Root.Find<Frame>("ListView"), Root["Arrow"], OnWheelStopped);
			instantRewards = Root["InstantRewardInfo"];
			InstantRewardInfo.ApplyToWidget(instantRewards, Root["InstantRewards"],
				@event.Config.ResourceBoostPercent, @event.Config.ExtraLives);
			nextSpinTimerText = Root.Find<SimpleText>("BtnSpin/Caption/TimeToNextSpinText");
			eventTimeLeftText = Root.Find<SimpleText>("EventTimeLeftText");
			eventTimeLeftGroup = Root["EventTimeLeftGroup"];
			rechargeBtn = eventTimeLeftGroup.Find<Button>("BtnRecharge");
			eventTimeLeftGroup.RunAnimation("OffBtn");
			rechargeBtn.Clicked += RechargeButtonClicked;
			Root["BtnExtend"].Clicked += RechargeButtonClicked;
			Root["BtnInfo"].Clicked += () => new InfographicsDialog(@event.RootEvent);
			Root["BtnExit"].Clicked += Close;
			Root["BtnSpin"].Clicked += SpinClicked;
			Root["BtnOdds"].Clicked += () => new SpinTheWheelOddsDialog(@event);

			btnExitHighlight = Root["BtnExitHighlight"];
			// The Status animation and wasInactive are both set from the same readiness check
			// before the readiness task starts, so that task sees a consistent state on its first
			// frame.
			Root.RunAnimation(@event.IsReadyToSpin ? "Active" : "Inactive", "Status");
			wasInactive = !@event.IsReadyToSpin;
			Root.Tasks.Add(SpinTimeLeftMonitoringTask, timeRemainingMonitoringTaskTag);
			Root.Tasks.Add(EventTimeLeftMonitoringTask, timeLeftMonitoringTaskTag);
			ShowSpinTutorialIfNecessary();
			tip = new TipToggle(Root["Bubble"]);
			yield break;
		}

		/// <summary>
		/// This dialog's root is hidden while the repurchase dialog is on screen and made visible
		/// again when it closes.
		/// </summary>
		private void RechargeButtonClicked() {
			var dialog = new RepurchaseDialog(@event);
			dialog.OnAfterShow += () => Root.Visible = false;
			dialog.Closed += () => { Root.Visible = true; };
		}

		private void SpinClicked() {
			if (!@event.IsReadyToSpin) {
				// Player is tapping "Next spin in XX:XX" button right before it becomes available
				tip.Switch();
				return;
			}
			inputLock?.Dispose();
			inputLock = new LockingFrame();
			Root["BtnSpin"].Visible = false;
			Root["BtnExitGroup"].Visible = false;
			@event.RefreshNextReward();
			SlotMachine.StartScroll(@event.NextReward);
			// The readiness task stays stopped while the wheel rolls; ClaimRewardTask adds it back
			// after the reward dialog appears.
			Root.Tasks.StopByTag(timeRemainingMonitoringTaskTag);
		}

		private void ShowSpinTutorialIfNecessary() {
			if (TutorialType.VIPAccountSpin.IsShown() || !@event.IsReadyToSpin) {
				return;
			}
			using (new LockingFrame(Root)) {
				Root.Tasks.Add(TutorialTask());
			}
		}

		private IEnumerator<object> TutorialTask() {
			// The tutorial waits until the wheel is idle before pointing at the spin button.
			yield return Task.WaitWhile(() => SlotMachine.RollingStage != SlotMachineListView.Stage.Idle);
			var button = Root["BtnSpin"];
			var layer = button.Layer;
			using var _ = button.RestrictInputScope();
			// Layer 26 draws the button above the tutorial, whose root layer is set to 25 below;
			// the saved layer is restored when the button is clicked.
			button.Layer = 26;
			var tutorial = ShowTutorialScene(
				new TutorialInfo {
					Text = "[27760]Tap the Spin button to win the reward!",
					Highlight = TutorialHighlight.Arrow,
					Accent = TutorialAccent.Fade,
					DimMode = TutorialBackgroundDim.ExtraDark,
					CalcHighlightRotationAngle = () => -90,
					CalcTargetPoint = () => button.GlobalCenter,
					CalcHighlightOffset = () => new Vector2(-button.Size.X / 2 + 30, 0),
					CalcHighlightScale = () => Vector2.One * 0.7f,
					UpdateHighlightEveryFrame = true,
					CloseMode = TutorialCloseMode.ClickThrough,
				}
			);
			button.Clicked += () => {
				tutorial.Close(true);
				button.Layer = layer;
				TutorialType.VIPAccountSpin.SetAsShown();
			};
			tutorial.Dialog.RootLayer = 25;
			yield return tutorial.WaitForDisappear();
		}

		private IEnumerator<object> EventTimeLeftMonitoringTask() {
			while (true) {
				var timeLeft = @event.GetTimeLeft();
				// At zero, the dialog closes only if the wheel is Idle, Scrolling or Stopping, and
				// the task stops itself.
				if (timeLeft.TotalSeconds <= 0) {
					timeLeft = TimeSpan.Zero;
					if (SlotMachine.RollingStage is SlotMachineListView.Stage.Idle
						or SlotMachineListView.Stage.Scrolling or SlotMachineListView.Stage.Stopping) {
						Close();
					}
					Root.Tasks.StopByTag(timeLeftMonitoringTaskTag);
				}
				// With a window of 3600 seconds, 1800 seconds left shows the button and 4000 left
				// hides it; a window of 0 or less never shows it.
				var needShowRepurchaseButton = @event.Config.RepurchaseBeforeEventEndTimeSpan > 0
					&& timeLeft.TotalSeconds <= @event.Config.RepurchaseBeforeEventEndTimeSpan;
				eventTimeLeftGroup.RunAnimation(needShowRepurchaseButton ? "OnBtn" : "OffBtn");
				// The exit-button highlight loop runs only when there is no repurchase button and
				// no spin is ready.
				SwitchIdleAnimation(!needShowRepurchaseButton && !@event.IsReadyToSpin);
				eventTimeLeftText.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));
				eventTimeLeftGroup.SwitchAnimation(needShowRepurchaseButton ? "Flash" : "Def", "TimerAnimations");
				// ShowRepurchaseTutorial marks the tutorial as shown before queuing it, so later
				// frames skip it.
				if (IsShown && needShowRepurchaseButton && !TutorialType.VIPRepurchase.IsShown()) {
					ShowRepurchaseTutorial();
				}
				yield return null;
			}
		}

		/// <summary>
		/// Idempotent: starts the loop only if it is not running and stops it only if it is.
		/// </summary>
		private void SwitchIdleAnimation(bool idle) {
			if (idle && highlightTask != null) {
				return;
			}
			if (!idle && highlightTask == null) {
				return;
			}
			if (idle) {
				StartIdleAnimation();
			} else {
				StopIdleAnimation();
			}
		}

		private void ShowRepurchaseTutorial() {
			TutorialType.VIPRepurchase.SetAsShown();
			Root.Tasks.Add(ShowRepurchaseTutorialTask);
		}

		/// <summary>
		/// Tapping the circled area sets the flag, locks input and plays Press then Release on the
		/// recharge button before closing the scene. Only after the scene disappears is the lock
		/// released and the repurchase dialog opened. Tapping elsewhere just closes the tutorial.
		/// </summary>
		private IEnumerator<object> ShowRepurchaseTutorialTask() {
			var shouldOpenRepurchaseDialog = false;
			LockingFrame lockingFrame = null;
			var tutorialInfo = new TutorialInfo {
				Text = "[27761]VIP account is expiring. Tap the icon to increase the duration of the VIP account.",
				Accent = TutorialAccent.Circle,
				CalcTargetPoints = () => new[] {
					rechargeBtn["PlusGroup"].CalcPositionInWorldSpace()
				},
				Highlight = TutorialHighlight.None,
				CalcCircleAccentRadius = () => rechargeBtn["PlusGroup"].CalcAABBInSpaceOf(The.World).Width,
				UpdateHighlightEveryFrame = true,
				CloseMode = TutorialCloseMode.TapAnywhere,
				AccentAreaHitCallback = OpenDialog,
			};
			var tutorialScene = ShowTutorialScene(tutorialInfo);
			yield return tutorialScene.WaitForDisappear();
			lockingFrame?.Dispose();
			if (shouldOpenRepurchaseDialog) {
				RechargeButtonClicked();
			}

			void OpenDialog(TutorialScene scene) {
				shouldOpenRepurchaseDialog = true;
				lockingFrame = new LockingFrame(Root);
				ShowRepurchaseDialogAnimation(scene);
			}

			void ShowRepurchaseDialogAnimation(TutorialScene scene) {
				rechargeBtn.RunAnimation("Press").Stopped += () => {
					rechargeBtn.RunAnimation("Release").Stopped += () => scene.Close(true);
				};
			}
		}
		private void OnWheelStopped(ChestBonus bonus, Widget slot) {
			// The claim task goes on The.World's task list, not Root's.
			The.World.Tasks.Add(ClaimRewardTask(bonus,slot));
		}

		private IEnumerator<object> ClaimRewardTask(ChestBonus bonus, Widget slot) {
			// Progress is updated and saved before the reward dialog appears.
			@event.NextCheatReward = null;
			yield return slot.RunAnimation("ApplyReward");
			yield return 0.3f;
			bonus.Apply(The.Progress);
			@event.Progress.RewardsClaimedCount++;
			@event.Progress.LastRewardClaimDate = (ProtoDateTime)TimeServer.GetLocalTime();
			@event.Progress.ReceivedRewards.Add(bonus);
			DataTracking.FireEventCollectChestBonus(new [] { bonus }, @event.DataTrackingName + "_wheel");
			The.ApplicationData.Save();
			var rewardDialog = new BoxlessRewardDialog(new[] { bonus }) {
				Description = "[27787]VIP reward dialog description placeholder text"
			};
			// Once the reward dialog is up, the lock is released. If activation is in progress,
			// this dialog closes. Otherwise the buttons return and the readiness task restarts
			// with wasInactive true, so the next ready frame reapplies the Active visuals.
			rewardDialog.OnAfterShow += () => {
				inputLock?.Dispose();
				if (@event.IsActivationInProgress) {
					Close();
					return;
				}
				Root["BtnSpin"].Visible = true;
				Root["BtnExitGroup"].Visible = true;
				Root.Tasks.Add(SpinTimeLeftMonitoringTask, timeRemainingMonitoringTaskTag);
				wasInactive = true;
			};
			using (new LockingFrame()) {
				yield return rewardDialog.WaitTillShown();
			}
			yield return rewardDialog.WaitForDisappear();
			// Applies only when the map is a concrete Map: a resource reward earned while the
			// current city differs from the map's city shows that city's resource alert.
			if (map is Map map2) {
				var currentCity = (City) The.Progress.GetCurrentCity();
				if (bonus.IsResource && currentCity != map.City) {
					PopupTip.Show(currentCity.GetResourcesAlertMessage());
				}
				map2.RefreshMoneyAndResourcesAnimated();
			}
		}

		/// <summary>
		/// With 100 seconds of event left and 300 until the next spin, the spin would come after
		/// the end. The Status then becomes Extend inside the repurchase window, or
		/// AllRewardsClaimed otherwise.
		/// </summary>
		private void HandleCooldown() {
			var eventTimeLeft = @event.GetTimeLeft().TotalSeconds;
			var spinTimeLeft = @event.GetTimeLeftToNextSpin();
			var eventWillEndSoon = @event.Config.RepurchaseBeforeEventEndTimeSpan > 0
				&& eventTimeLeft < @event.Config.RepurchaseBeforeEventEndTimeSpan;
			if (@event.IsAllRewardsClaimed || spinTimeLeft > eventTimeLeft) {
				Root.SwitchAnimation(eventWillEndSoon ? "Extend" : "AllRewardsClaimed", "Status");
				return;
			}
			Root.SwitchAnimation("Inactive", "Status");
			if (eventTimeLeft < spinTimeLeft) {
				nextSpinTimerText.Text = "[27759]Spin!".Localize();
				return;
			}
			// Otherwise the spin button shows a countdown to the next spin.
			nextSpinTimerText.Text = Toolbox.GetFormattedTime(spinTimeLeft).Localize();
		}

		/// <summary>
		/// When the instant-reward info's button is visible, the first back press hides that info;
		/// otherwise back closes the dialog.
		/// </summary>
		protected override bool HandleAndroidBackButton() {
			if (instantRewards["Button"].Visible) {
				instantRewards["Button"].Visible = false;
				instantRewards.RunAnimation("Hide");
				return base.HandleAndroidBackButton();
			}
			Close();
			return base.HandleAndroidBackButton();
		}

		private void ResetSpinVisualsAndActivateSlotMachine() {
			nextSpinTimerText.Text = "[27759]Spin!".Localize();
			Root.RunAnimation("Active", "Status");
			SlotMachine.SetActive();
			wasInactive = false;
		}

		private IEnumerator<object> SpinTimeLeftMonitoringTask() {
			while (true) {
				if (!@event.IsReadyToSpin) {
					HandleCooldown();
					yield return null;
					continue;
				}
				// The bubble is hidden first so a tip opened during cooldown does not stay up once
				// spinning is allowed.
				if (wasInactive) {
					tip.Hide();
					ResetSpinVisualsAndActivateSlotMachine();
				}
				yield return null;
			}
		}
		private void StartIdleAnimation() {
			highlightTask = new Task(HighlightExitButton());
			Root.Tasks.Add(highlightTask);
		}

		private void StopIdleAnimation() {
			Root.Tasks.Remove(highlightTask);
			highlightTask = null;
			btnExitHighlight.RunAnimation("Def");
		}

		/// <summary>
		/// Replays the exit-button highlight every 5 seconds until StopIdleAnimation removes the
		/// task.
		/// </summary>
		private IEnumerator<object> HighlightExitButton() {
			while (true) {
				yield return 5f;
				btnExitHighlight.RunAnimation("Highlight");
			}
		}
	}

	/// <summary>
	/// Keeps its own visibility flag to choose the Show or Hide animation; Hide does nothing when
	/// already hidden.
	/// </summary>
	public class TipToggle {
		private readonly Widget tip;
		private bool visible;

		public TipToggle(Widget tip, bool visible = false) {
			this.tip = tip;
			this.visible = visible;
		}

		public void Switch() {
			tip.RunAnimation(visible ? "Hide" : "Show");
			visible = !visible;
		}

		public void Hide() {
			if (!visible) {
				return;
			}
			tip.RunAnimation("Hide");
			visible = false;
		}
	}
}
