/*
 * Each Spot ties a numbered button and a visual in the event dialog to one decoration slot. When
 * stage progress already records a choice for the slot, the spot is restored as built. A chosen
 * type is held as pendingType until ApplyChanges commits it or RevertChanges drops it. Glow tasks
 * run on the dialog root under one shared tag. MultiplierBadge loads its own scene, and on each
 * Update refreshes the timer and replays the active or inactive animation. UI keeps a list of
 * elements for each UIType and switches between them by hiding the current list and then showing
 * the next one, while remembering the previous type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lime;
using Match.Analytics;
using TravelMatch;
using TravelMatch.Types.Components;
using Yuzu;

namespace Match.DecorativeEvents
{
	public partial class DecorativeEvent : Event, IClaimRewardsEvent
	{
		public partial class Spot
		{
			/// <summary>
			/// Divisor in OnCameraScaleUpdated: with camera value 3 and AspectRatio 1.5, the button
			/// scale is 3 * 1.5 / 4.5 = 1.0.
			/// </summary>
			public static readonly float ButtonScaleMultiplier = 4.5f;

			/// <summary>
			/// Because the tag is static, every Spot uses the same one, so StopByTag on a dialog
			/// root stops glow tasks started by any Spot on that root.
			/// </summary>
			private static object WaitVisualAniAndRunGlowTaskTag = new object();

			/// <summary>
			/// Widget names turn the zero-based Stage and Num into one-based, two-digit numbers:
			/// Stage 0 and Num 2 give "Button_01-03" and "Spot_01-03". Stage, Num and Dialog must
			/// already be set, which With does first.
			/// </summary>
			private void Initialize()
			{
				Button = Dialog.SpotButtonsContainer.Find<Lime.Widget>($"Button_{Stage + 1:00}-{Num + 1:00}");
				Visual = Dialog.SpotsContainer.Find<Lime.Widget>($"Spot_{Stage + 1:00}-{Num + 1:00}");
				Visual.RunAnimation("Def");
				// If the visual has no "FocusTarget" child, its "Decs" widget is used as the
				// default focus.
				defaultFocusTarget = Visual.TryFind<Lime.Widget>("FocusTarget") ?? Visual["Decs"];
				portraitFocusTarget = Visual.TryFind<Lime.Widget>("PortraitFocusTarget");
				landscapeFocusTarget = Visual.TryFind<Lime.Widget>("LandscapeFocusTarget");
				Button["ValueGroup"].Components.Get<CounterComponent>().SetCount(price);
				// A recorded value means this slot was already decorated. The spot is shown as
				// built with that variant, its buy button is hidden and clicks go to the visual
				// instead.
				if (StageProgress.TryGetValue(Stage, out Dictionary<int, int> dictionary) && dictionary != null && dictionary.TryGetValue(Num, out int value))
				{
					Visual.RunAnimation("Shown");
					Visual["Decs"].TryRunAnimation($"{value + 1}");
					// Each time the Decs animation stops, it falls back to an idle loop on marker
					// "Dec{Type + 1}Ani", preferring "IdleNoSound". Type is read when the handler
					// runs, so it follows later type changes.
					Visual["Decs"].AnimationStopped += delegate
					{
						var node = (Lime.Node)Visual["Decs"];
						if (!node.TryRunAnimation("IdleNoSound", $"Dec{Type + 1}Ani"))
						{
							node.TryRunAnimation("Idle", $"Dec{Type + 1}Ani");
						}
					};
					Type = value;
					Button.Visible = false;
					EnableClickOnVisual();
				}
				Button["SpotBtn"].Clicked += delegate
				{
					SpotButtonClicked();
				};
				Visual["Decs"].Clicked += delegate
				{
					VisualClicked?.Invoke();
				};
				// When there is no active progress, the completed progress gives the asset folder.
				string eventFolder = ((Dialog.Progress == null) ? DecorativeEvent.GetFolderPath(Dialog.CompletedProgress) : DecorativeEvent.GetFolderPath(Dialog.Progress));

				Button["DecIcon"].Sprite = new SerializableSprite($"{eventFolder}/" + $"Assets/Spot/{Stage + 1:00}-{Num + 1:00}");
				// The first spot of the first stage has its price group hidden.
				if (Stage == 0 && Num == 0)
				{
					HideValueGroup();
				}
			}

			/// <summary>
			/// The action must set the fields that Initialize reads before Initialize runs; this
			/// returns the same Spot so calls can be chained.
			/// </summary>
			public Spot With(Action<Spot> parameters)
			{
				parameters(this);
				Initialize();
				return this;
			}

			public int GetCost(DecorativeEvent @event, DecorativeEventProgress progress)
			{
				return @event.GetSpotCost(progress, Stage, Num);
			}

			/// <summary>
			/// Stops all tagged glow tasks, then resets the three variant markers. Only the current
			/// Type goes back to idle; the rest go to "Def". With Type 1, Dec2Ani idles while
			/// Dec1Ani and Dec3Ani go to Def. With Type -1, all three go to Def.
			/// </summary>
			public void HideBlinking()
			{
				Lime.Widget widget = Visual["Decs"];
				Dialog.Root.Tasks.StopByTag((object)WaitVisualAniAndRunGlowTaskTag);
				for (int i = 0; i < 3; i++)
				{
					bool idleStarted = false;
					if (i == Type)
					{
						idleStarted = widget.TrySwitchAnimation("IdleNoSound", $"Dec{Type + 1}Ani", true) || widget.TrySwitchAnimation("Idle", $"Dec{Type + 1}Ani", true);
					}
					if (!idleStarted)
					{
						widget.SwitchAnimation("Def", $"Dec{i + 1}Ani", true);
					}
				}
			}

			public void HideValueGroup()
			{
				Button["ValueGroup"].Visible = false;
				Button["ButtonBox_2"].Visible = false;
			}

			/// <summary>
			/// An unbuilt spot previews variant 0 and glows after its show animation. A built spot
			/// glows its current Type. Setting pendingType makes a later UpdateType call with the
			/// same value do nothing.
			/// </summary>
			public void TryShowVisual()
			{
				if (!IsBuilt)
				{
					Visual.SwitchAnimation("Show", null, false);
					pendingType = 0;
					((Lime.Node)Visual["Decs"]).RunAnimation($"{pendingType + 1}");
					((Lime.Node)Dialog.Root).Tasks.Add(WaitVisualAniAndRunGlowTask(pendingType), WaitVisualAniAndRunGlowTaskTag);
					return;
				}
				pendingType = Type;
				Visual["Decs"].SwitchAnimation("Glow", $"Dec{pendingType + 1}Ani", true);
			}

			/// <summary>
			/// The fully-on-screen check requires the whole box inside the world. Otherwise any
			/// overlap is enough: in a world 1000 wide, a button spanning -10..50 passes the
			/// overlap check but fails the full check.
			/// </summary>
			public bool IsButtonOnScreen(bool checkFullyOnScreen)
			{
				Rectangle bounds = Button.CalcAABBInSpaceOf(The.World);
				Vector2 Size = The.World.Size;
				if (checkFullyOnScreen)
				{
					return bounds.Left >= 0f && bounds.Top >= 0f && bounds.Right <= Size.X && bounds.Bottom <= Size.Y;
				}
				return bounds.Right > 0f && bounds.Bottom > 0f && bounds.Left < Size.X && bounds.Top < Size.Y;
			}

			/// <summary>
			/// Does nothing when the type is already pending. Unbuilt spots, and built spots
			/// without a "ChangeRedecor" animation, replay "Change" and restart the glow task for
			/// the new type. Built spots with that animation switch straight to the glow. Either
			/// way the Decs animation for type + 1 runs.
			/// </summary>
			public void UpdateType(int type)
			{
				if (type == pendingType)
				{
					return;
				}
				pendingType = type;
				// Short-circuit: the "ChangeRedecor" animation is only tried when the spot is
				// built.
				if (!IsBuilt || !Visual.TryRunAnimation("ChangeRedecor"))
				{
					Visual.RunAnimation("Change");
					Dialog.Root.Tasks.StopByTag((object)WaitVisualAniAndRunGlowTaskTag);
					Dialog.Root.Tasks.Add(WaitVisualAniAndRunGlowTask(type), WaitVisualAniAndRunGlowTaskTag);
				}
				else
				{
					Visual["Decs"].SwitchAnimation("Glow", $"Dec{type + 1}Ani", true);
				}
				((Lime.Node)Visual["Decs"]).RunAnimation($"{type + 1}");
			}

			public void EnableClickOnVisual()
			{
				((Lime.Widget)Visual["Decs"]).HitTestTarget = true;
			}

			public void DisableClickOnVisual()
			{
				((Lime.Widget)Visual["Decs"]).HitTestTarget = false;
			}

			/// <summary>
			/// Skipped when the base is already not visible. Particles are cleared after the Hide
			/// animation, so none are left on the hidden button.
			/// </summary>
			public IEnumerator<object> TryHideButton()
			{
				if (!Button["SpotBase"].GloballyVisible)
				{
					yield break;
				}
				yield return Button.RunAnimation("Hide");
				Button.Find<ParticleEmitter>("ParticleEmitter").ClearParticles();
				Button.Visible = false;
			}

			/// <summary>
			/// Skipped when already visible. The redecoration flow uses "ShowDecor"; otherwise
			/// "ShowDelay" is used if the scene has it, and "Show" if it does not.
			/// </summary>
			public IEnumerator<object> TryShowButton(bool redecorate = false)
			{
				if (Button["SpotBase"].GloballyVisible)
				{
					yield break;
				}
				Button.Visible = true;
				if (redecorate)
				{
					yield return Button.RunAnimation("ShowDecor");
				}
				else if (Button.TryRunAnimation("ShowDelay"))
				{
					yield return Button;
				}
				else
				{
					yield return Button.RunAnimation("Show");
				}
			}

			public void TryShowButtonImmediately()
			{
				if (!Button["SpotBase"].GloballyVisible)
				{
					Button.Visible = true;
					Button.RunAnimation("Shown");
				}
			}

			public void OnCameraScaleUpdated(float value)
			{
				float scale = value * AspectRatio / ButtonScaleMultiplier;
				Button.Scale = new Lime.Vector2(scale, scale);
			}

			/// <summary>
			/// An orientation-specific target is used when the scene provides one; otherwise the
			/// default target is used.
			/// </summary>
			public Lime.Widget GetFocusTarget()
			{
				if (Dialog.IsPortrait)
				{
					return portraitFocusTarget ?? defaultFocusTarget;
				}
				return landscapeFocusTarget ?? defaultFocusTarget;
			}

			public void RunEnoughResourcesAnimation()
			{
				Button["ValueGroup"].SwitchAnimation("Ready", null, false);
				Button["SpotBase"].SwitchAnimation("Ready", null, false);
			}

			public void StopEnoughResourcesAnimation()
			{
				Button["ValueGroup"].SwitchAnimation("Def", null, false);
				Button["SpotBase"].SwitchAnimation("Def", null, false);
			}

			/// <summary>
			/// Commits the pending choice; -1 marks that nothing is pending.
			/// </summary>
			public void ApplyChanges()
			{
				Type = pendingType;
				pendingType = -1;
			}

			/// <summary>
			/// An unbuilt spot (Type -1) hides its visual. A built spot replays its committed type
			/// through UpdateType, which sets pendingType back to Type, and then its glow is
			/// stopped.
			/// </summary>
			public void RevertChanges()
			{
				pendingType = -1;
				if (Type == -1)
				{
					Visual.RunAnimation("Hide");
				}
				else
				{
					UpdateType(Type);
				}
				HideBlinking();
			}
		}

		public class MultiplierBadge : EventBadge<DecorativeEvent>
		{
			private Lime.Widget timerText;

			private DecorativeEventProgress progress;

			private bool isMultiplierActive;

			public bool ShowAllowed { get; set; }

			/// <summary>
			/// Badge scene path inside the event folder of the given progress.
			/// </summary>
			public static string GetBadgeScenePath(DecorativeEventProgress progress)
			{
				return DecorativeEvent.GetFolderPath(progress) + "/MultiplierBadge";
			}

			public MultiplierBadge(DecorativeEvent @event)
				: base(@event)
			{
				base.InitOnce = false;
			}

			protected override BadgeProgress BadgeProgress
			{
				get
				{
					return @event.CurrentProgress?.BadgeProgress;
				}
			}

			/// <summary>
			/// Can run more than once, so any earlier root is unlinked before a fresh scene is
			/// loaded for the current progress. The badge starts hidden, and its multiplier state
			/// is set from the server time.
			/// </summary>
			protected override void InitInternal()
			{
				if (Root != null)
				{
					Root.Unlink();
				}
				progress = The.Progress.DecorativeEventData.CurrentProgress;
				Root = Lime.Node.Load<Lime.Widget>(GetBadgeScenePath(progress));
				Toolbox.LocalizeWidget(Root);
				// Fixes the min and max size to the loaded size so layout keeps it as loaded.
				Root.MinMaxSize = Root.Size;
				Root.Visible = false;
				timerText = Root["Timer"];
				onClick = delegate
				{
					new DecorativeEvent.DecorativeEventMultiplierPromoDialog(progress, @event, null, false);
				};
				isMultiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
				Root.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
			}

			protected override void OnClick()
			{
				onClick();
			}

			/// <summary>
			/// Reports false while the root is not globally visible. While visible, it asks to hide
			/// unless the event is enabled, active and not completed, and a multiplier, paid unlock
			/// window or cheat is in effect. Even then it hides when the multiplier is disabled.
			/// </summary>
			public override bool ShouldHide()
			{
				DateTime time = TimeServer.GetTime();
				if (!Root.GloballyVisible)
				{
					return false;
				}
				if (@event.IsEnabled() && @event.IsActive() && !@event.IsCompleted() && (@event.IsMultiplierActive(time) || @event.config.MultiplierPaidUnlockRange.IsEffective(time) || @event.IsPaidMultiplierForcedByCheat()))
				{
					return !@event.IsMultiplierEnabled();
				}
				return true;
			}

			/// <summary>
			/// Needs the same event and time conditions as ShouldHide, plus an enabled multiplier.
			/// The ShowAllowed flag has the final say.
			/// </summary>
			public override bool ShouldShow()
			{
				if (!@event.IsEnabled())
				{
					return false;
				}
				if (!@event.IsMultiplierEnabled())
				{
					return false;
				}
				DateTime time = TimeServer.GetTime();
				if (@event.IsActive() && !@event.IsCompleted() && (@event.IsMultiplierActive(time) || @event.config.MultiplierPaidUnlockRange.IsEffective(time) || @event.IsPaidMultiplierForcedByCheat()))
				{
					return ShowAllowed;
				}
				return false;
			}

			public override TimeSpan GetTimeLeft()
			{
				return @event.GetMultiplierTimeLeft();
			}

			/// <summary>
			/// The timer text updates every frame. The animation replays only when the active state
			/// flips, so it is not restarted on every frame.
			/// </summary>
			public override void Update(float delta)
			{
				TimeSpan timeLeft = GetTimeLeft();
				timerText.Text = timeLeft.GetFormattedTime();
				bool multiplierActive = @event.IsMultiplierActive(TimeServer.GetTime());
				if (isMultiplierActive != multiplierActive)
				{
					isMultiplierActive = multiplierActive;
					Root.RunAnimation(isMultiplierActive ? "Active" : "Inactive", "Multiplier");
				}
			}
		}

		public class UI
		{
			public enum UIType
			{
				Full,
				Completed,
				Redecoration,
				Infographic,
				Photo
			}

			public enum ShowHideState
			{
				Shown,
				Showing,
				Hidden,
				Hiding
			}

			/// <summary>
			/// Lets only one infographics task run on the root at a time.
			/// </summary>
			private static readonly object showInfographicsTaskTag = new object();

			private readonly DecorativeEvent.DecorativeEventDialog dialog;

			private List<DecorativeEvent.IUIElement> uiChoosingElements;

			/// <summary>
			/// For each UIType, the elements shown while that type is current.
			/// </summary>
			private Dictionary<UIType, List<DecorativeEvent.IUIElement>> UIElementTypes;

			private UIType type;

			private UIType previousType;

			private Button giftBoxButton;

			private Button photoButton;

			private Button redecorateButton;

			private Button backButton;

			private Button okButton;

			private Widget progressBarWidget;

			/// <summary>
			/// Tracks the choice buttons apart from State, which covers only the current type's
			/// elements.
			/// </summary>
			private ShowHideState choiceButtonsState = ShowHideState.Hidden;

			public Func<bool> IsRedecorationAllowed;

			private Lime.Widget Root => dialog.Root;

			public bool IsRunningAnimation { get; private set; }

			public ShowHideState State { get; private set; } = ShowHideState.Hidden;


			public bool IsChoiceButtonsShown => choiceButtonsState == ShowHideState.Shown;

			public bool IsRedecorating => type == UIType.Redecoration;

			/// <summary>
			/// Closing needs the OK button enabled and visible, and no UI animation running.
			/// </summary>
			public bool IsClosingAllowed
			{
				get
				{
					if (((Lime.Widget)okButton).Enabled && ((Lime.Widget)okButton).GloballyVisible)
					{
						return !IsRunningAnimation;
					}
					return false;
				}
			}

			/// <summary>
			/// True while the buttons are Shown or Showing.
			/// </summary>
			public bool CanClickChoiceButtons
			{
				get
				{
					if (choiceButtonsState != ShowHideState.Hidden)
					{
						return choiceButtonsState != ShowHideState.Hiding;
					}
					return false;
				}
			}

			public DecorativeEvent.UIProgressBar ProgressBar { get; private set; }

			public DecorativeEvent.UIChoiceButtons ChoiceButtons { get; private set; }

			public DecorativeEvent.UIBadge Badge { get; private set; }

			public DecorativeEvent.UISpotHelper SpotHelper { get; private set; }

			public event Action StartRedecoration;

			public event Action StopRedecoration;

			/// <summary>
			/// The field type starts at Full, so the SwitchType branch runs only for another type.
			/// With hideFromStart, the requested type is stored without being shown.
			/// </summary>
			public UI(DecorativeEvent.DecorativeEventDialog dialog, UIType type, bool hideFromStart)
			{
				this.dialog = dialog;
				SetupUIElements();
				if (hideFromStart)
				{
					Root.Tasks.Add(Hide(immediately: true));
					this.type = type;
				}
				else if (this.type != type)
				{
					Root.Tasks.Add(SwitchType(type, immediately: true));
				}
				else
				{
					Root.Tasks.Add(Show());
				}
				previousType = this.type;
			}

			/// <summary>
			/// Full shows the badge, photo button, progress bar, OK group, redecorate group and, if
			/// present, the spot helper. Completed shows only the OK and redecorate groups, and
			/// Redecoration only the back group. Infographic and Photo are empty, so switching to
			/// them just hides everything.
			/// </summary>
			private void SetupUIElements()
			{
				Lime.Widget widgetUI = Root["UI"];
				progressBarWidget = widgetUI["ProgressBar"];
				List<DecorativeEvent.IUIElement> list = new List<DecorativeEvent.IUIElement>
				{
					new DecorativeEvent.UIWidget(widgetUI["BadgeGroup"]),
					new DecorativeEvent.UIWidget(widgetUI["BtnPhotoGroup"]),
					new DecorativeEvent.UIWidget(progressBarWidget),
					new DecorativeEvent.UIWidget(widgetUI["OutputGroup"]),
					new DecorativeEvent.UIWidget(widgetUI["BtnRedecorateGroup"])
				};
				// The spot helper is optional; its task starts only when it exists, because that
				// task uses SpotHelper.
				if (((Node)widgetUI).TryFind<Lime.Widget>("SpotHelperGroup", out var widget))
				{
					SpotHelper = new DecorativeEvent.UISpotHelper(widget, dialog);
					list.Add(SpotHelper);
					Root.Tasks.Add(UpdateSpotHelperTask);
				}
				List<DecorativeEvent.IUIElement> uiBasicElements = new List<DecorativeEvent.IUIElement>
				{
					new DecorativeEvent.UIWidget(widgetUI["OutputGroup"]),
					new DecorativeEvent.UIWidget(widgetUI["BtnRedecorateGroup"])
				};
				uiChoosingElements = new List<DecorativeEvent.IUIElement>
				{
					new DecorativeEvent.UIWidget(widgetUI["ChoiceButtons"])
				};
				List<DecorativeEvent.IUIElement> uiBackElements = new List<DecorativeEvent.IUIElement>
				{
					new DecorativeEvent.UIWidget(widgetUI["BtnBackGroup"])
				};
				UIElementTypes = new Dictionary<UIType, List<DecorativeEvent.IUIElement>>
				{
					{
						UIType.Full,
						list
					},
					{
						UIType.Completed,
						uiBasicElements
					},
					{
						UIType.Redecoration,
						uiBackElements
					},
					{
						UIType.Infographic,
						new List<DecorativeEvent.IUIElement>()
					},
					{
						UIType.Photo,
						new List<DecorativeEvent.IUIElement>()
					}
				};
				okButton = ((Node)widgetUI).Find<Button>("OutputGroup/BtnOk");
				photoButton = ((Node)widgetUI).Find<Button>("BtnPhoto");
				photoButton.Clicked += delegate
				{
					Root.Tasks.Add(ShowPictureDialog);
				};
				okButton.Clicked += dialog.Close;
				redecorateButton = ((Node)widgetUI).Find<Button>("BtnRedecorateGroup/BtnRedecorate");
				// Ignored while the choice buttons are shown. A missing IsRedecorationAllowed
				// delegate yields null and counts as not allowed.
				redecorateButton.Clicked += delegate
				{
					if (!IsChoiceButtonsShown)
					{
						bool? redecorationAllowed = IsRedecorationAllowed?.Invoke();
						if (redecorationAllowed.HasValue && redecorationAllowed.GetValueOrDefault())
						{
							this.StartRedecoration?.Invoke();
							((Node)this.Root).Tasks.Add(this.SwitchType(UIType.Redecoration, immediately: false));
						}
					}
				};
				backButton = ((Node)widgetUI).Find<Button>("BtnBackGroup/BtnBack");
				// Goes back only when there is a different previous type, no UI animation is
				// running and no spot-selection task is active.
				backButton.Clicked += delegate
				{
					if (previousType != type && !IsRunningAnimation && !Root.Tasks.AnyTagged(DecorativeEvent.DecorativeEventDialog.SelectSpotTaskTag))
					{
						this.StopRedecoration?.Invoke();
						((Node)this.Root).Tasks.Add(this.SwitchType(previousType, immediately: false));
					}
				};
				((Node)widgetUI["BtnBackGroup"]).RunAnimation("Hidden");
				if (dialog.Progress == null)
				{
					ChoiceButtons = new DecorativeEvent.UIChoiceButtons(Root["ChoiceButtons"], DecorativeEvent.GetFolderPath(dialog.CompletedProgress));
				}
				else
				{
					ChoiceButtons = new DecorativeEvent.UIChoiceButtons(Root["ChoiceButtons"], DecorativeEvent.GetFolderPath(dialog.Progress));
				}
				// The lock taken by LockingFrame is released once the infographics dialog appears.
				// If a task is already running the call returns null, so the lock is released at
				// once.
				Badge = new DecorativeEvent.UIBadge(dialog, Root["Badge"], delegate
				{
					LockingFrame frame = new LockingFrame(Root);
					if (TryShowInfographicsDialog(frame.Dispose) == null)
					{
						frame.Dispose();
					}
				});
				SetupGiftBox();
				SetupProgressBar();
			}

			/// <summary>
			/// ProgressBar stays null when there is no active progress.
			/// </summary>
			private void SetupProgressBar()
			{
				if (dialog.Progress != null)
				{
					int spotProgress = dialog.Event.GetSpotProgress(dialog.Progress);
					int spotCount = dialog.Event.GetSpotCount(dialog.Progress);
					ProgressBar = new DecorativeEvent.UIProgressBar(Root["ProgressBar/Value1Group"], Root["SplineGroup"], spotProgress, spotCount);
				}
			}

			private void SetupGiftBox()
			{
				if (!Root.TryFind("GiftBag1", out giftBoxButton))
				{
					return;
				}
				((Lime.Widget)giftBoxButton).Clicked = delegate
				{
					RewardList rewards = dialog.Progress?.Rewards;
					if (rewards != null && rewards.Value.Any())
					{
						new Match.RewardDialogs.New.RewardInfo(dialog.Progress.Rewards.Value, true, null)
						{
							Title = "[20841]Decorative event reward info title",
							EnableShade = true
						};
					}
				};
			}

			/// <summary>
			/// Polls each frame until none of the animations are running; an empty set finishes at
			/// once.
			/// </summary>
			private IEnumerator<object> WaitForAnimations(IEnumerable<Lime.Animation> animations)
			{
				yield return Task.WaitWhile(() => animations.Any((Lime.Animation animation) => animation.IsRunning));
			}

			/// <summary>
			/// Anything other than UIAnimation.Show.Value hides. Unavailable elements are skipped,
			/// and null animations are not waited on. IsRunningAnimation is true only while
			/// non-null animations are being waited on.
			/// </summary>
			private IEnumerator<object> SwitchUIAnimation(UIAnimation uiAnimation, bool immediately, IEnumerable<DecorativeEvent.IUIElement> uiElements)
			{
				List<Lime.Animation> animations = new List<Lime.Animation>();
				foreach (DecorativeEvent.IUIElement uiElement in uiElements)
				{
					if (uiElement.isAvailable)
					{
						Lime.Animation animation = ((uiAnimation == UIAnimation.Show.Value) ? uiElement.Show(immediately) : uiElement.Hide(immediately));
						if (animation != null)
						{
							animations.Add(animation);
						}
					}
				}
				IsRunningAnimation = animations.Any();
				yield return WaitForAnimations(animations);
				IsRunningAnimation = false;
			}

			private IEnumerator<object> SwitchUIAnimation(UIAnimation uiAnimation, bool immediately, DecorativeEvent.IUIElement element)
			{
				yield return SwitchUIAnimation(uiAnimation, immediately, new DecorativeEvent.IUIElement[1] { element });
			}

			/// <summary>
			/// Dragging stays locked for the whole flow. SwitchType sets previousType to the type
			/// before Photo, so the last step returns there.
			/// </summary>
			private IEnumerator<object> ShowPictureDialog()
			{
				dialog.LockDragging();
				yield return SwitchType(UIType.Photo, immediately: false);
				DecorativeEventCompletePromoDialog promoDialog = new DecorativeEventCompletePromoDialog();
				yield return promoDialog.WaitForDisappear();
				yield return SwitchType(previousType, immediately: false);
				this.dialog.UnlockDragging();
			}

			/// <summary>
			/// The returned predicate waits until the task finishes. It is null when an
			/// infographics task is already running.
			/// </summary>
			public WaitPredicate TryShowInfographicsDialog(Action dialogShown = null)
			{
				if (!Root.Tasks.AnyTagged(showInfographicsTaskTag))
				{
					Task task = Root.Tasks.Add(ShowInfographicsDialogTask(dialogShown), showInfographicsTaskTag);
					return Task.WaitWhile(() => !task.Completed);
				}
				return null;
			}

			/// <summary>
			/// The "Multiplier" page is used while the multiplier is active, and "Infographics"
			/// otherwise.
			/// </summary>
			private IEnumerator<object> ShowInfographicsDialogTask(Action dialogShown = null)
			{
				string infographicsTag = "Infographics";
				if (dialog.Event.IsMultiplierActive(TimeServer.GetTime()))
				{
					infographicsTag = "Multiplier";
				}
				dialog.LockDragging();
				yield return SwitchType(UIType.Infographic, immediately: false);
				DecorativeEventInfographicsDialog infographicsDialog = new DecorativeEventInfographicsDialog(infographicsTag);
				// Called after the dialog is created but before waiting, so the caller can release
				// its lock as soon as the dialog is up.
				dialogShown?.Invoke();
				yield return infographicsDialog.WaitForDisappear();
				yield return SwitchType(previousType, immediately: false);
				this.dialog.UnlockDragging();
			}

			public IEnumerator<object> Show(bool immediately = false)
			{
				State = ShowHideState.Showing;
				yield return SwitchUIAnimation(UIAnimation.Show.Value, immediately, UIElementTypes[type]);
				State = ShowHideState.Shown;
			}

			public IEnumerator<object> Hide(bool immediately = false)
			{
				State = ShowHideState.Hiding;
				yield return SwitchUIAnimation(UIAnimation.Hide.Value, immediately, UIElementTypes[type]);
				State = ShowHideState.Hidden;
			}

			public IEnumerator<object> ShowProgressBar(bool immediately = false)
			{
				yield return SwitchUIAnimation(UIAnimation.Show.Value, immediately, new DecorativeEvent.UIWidget(progressBarWidget));
			}

			/// <summary>
			/// previousType changes between the hide and the show. Going from Full to Redecoration
			/// sets it to Full, and going back then sets it to Redecoration.
			/// </summary>
			public IEnumerator<object> SwitchType(UIType newType, bool immediately)
			{
				yield return Hide(immediately);
				previousType = type;
				type = newType;
				yield return Show(immediately);
			}

			/// <summary>
			/// A spot with Type -1 or 0 preselects choice 0; a higher Type preselects itself.
			/// </summary>
			public IEnumerator<object> ShowChoiceButtons(DecorativeEvent.Spot spot)
			{
				ChoiceButtons.UpdateButtonsStyle(spot);
				int value = ((spot.Type > 0) ? spot.Type : 0);
				ChoiceButtons.SelectChoiceButton(value);
				choiceButtonsState = ShowHideState.Showing;
				yield return SwitchUIAnimation(UIAnimation.Show.Value, immediately: false, uiChoosingElements);
				choiceButtonsState = ShowHideState.Shown;
			}

			public IEnumerator<object> HideChoiceButtons()
			{
				choiceButtonsState = ShowHideState.Hiding;
				yield return SwitchUIAnimation(UIAnimation.Hide.Value, immediately: false, uiChoosingElements);
				choiceButtonsState = ShowHideState.Hidden;
			}

			/// <summary>
			/// The gift box is optional and may be null.
			/// </summary>
			private void SetButtonsEnabled(bool enabled)
			{
				Badge.SetButtonEnabled(enabled);
				if (giftBoxButton != null)
				{
					((Lime.Widget)giftBoxButton).Enabled = enabled;
				}
				((Lime.Widget)photoButton).Enabled = enabled;
				((Lime.Widget)redecorateButton).Enabled = enabled;
				((Lime.Widget)backButton).Enabled = enabled;
				((Lime.Widget)okButton).Enabled = enabled;
			}

			public void EnableButtons()
			{
				SetButtonsEnabled(enabled: true);
			}

			public void DisableButtons()
			{
				SetButtonsEnabled(enabled: false);
			}

			/// <summary>
			/// Runs for the dialog's lifetime. It counts down only in Full type, while nothing
			/// animates and State is Shown; when paused, the timer keeps its value. The helper
			/// appears once the timer goes negative, about 2 seconds of availability with a 2
			/// second delay. When the helper is unavailable it is hidden and the timer resets.
			/// </summary>
			private IEnumerator<object> UpdateSpotHelperTask()
			{
				float timeToShowSpotHelper = dialog.Event.SpotHelperDelay;
				while (true)
				{
					if (type != UIType.Full || IsRunningAnimation || State != ShowHideState.Shown)
					{
						yield return null;
						continue;
					}
					if (SpotHelper.isAvailable)
					{
						if (timeToShowSpotHelper < 0f)
						{
							SpotHelper.Show(false);
						}
						timeToShowSpotHelper -= Task.Current.Delta;
					}
					else
					{
						SpotHelper.Hide(false);
						timeToShowSpotHelper = dialog.Event.SpotHelperDelay;
					}
					yield return null;
				}
			}
		}

		public partial class UIBadge
		{
			private readonly Lime.Widget badgeWidget;

			private readonly Lime.Widget badgeTimeWidget;

			private readonly Lime.Widget badgeBalanceWidget;

			private readonly ScoreUpdater collectedScoreUpdater;

			private readonly DecorativeEvent.DecorativeEventDialog dialog;

			private System.Action clicked;

			private bool isEnoughRes;

			private bool isMultiplierActive;

			private bool shouldShowMultiplierBadge;

			private Lime.Button button;

			private Lime.Button multiplierButton;

			private Lime.Widget multiplierBadge;

			private Lime.Widget multiplierTimerText;

			/// <summary>
			/// Reads the event from the dialog on each access.
			/// </summary>
			private DecorativeEvent @event => dialog.Event;
		}
	}
}
