/*
 * Controls the overlay of the lite decorative event dialog. Each UIType has a group of widgets
 * that is shown or hidden with paired animations; SwitchType hides the current group before
 * showing the next and remembers the old type for the back button. The constructor wires the
 * buttons, the timer, the choice buttons, the score bar, the gift box and the progress bar, then
 * queues the start state on the dialog root's tasks. IsRunningAnimation is set while group
 * animations play, and both the back button and IsClosingAllowed read it.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.RewardDialogs.New;
using System.Linq;
using Match.Tutorial;
using JetBrains.Annotations;


namespace Match.DecorativeEventsLite
{
	public partial class DecorativeEventLite
	{
		public partial class UI
		{
			private readonly Widget UIWidget;
			private readonly DecorativeEventLiteDialog dialog;

			private UIType Type { get; set; }
			internal Widget Root => dialog.Root;

			private UIType previousType;
			private List<Widget> fullUIElements;
			private List<Widget> completedUIElements;
			/// <summary>
			/// Choice buttons are not in UIElementTypes and are shown only through
			/// ShowChoiceButtons.
			/// </summary>
			private List<Widget> uiChoosingElements;
			private List<Widget> redecorationUIElements;
			/// <summary>
			/// Widgets that Show(false) leaves out; the constructor hides them when the balance
			/// covers the current spot's cost.
			/// </summary>
			private List<Widget> uiElementsToShowLater;
			private Dictionary<UIType, List<Widget>> UIElementTypes;
			/// <summary>
			/// Type must be a key of UIElementTypes, or the dictionary indexer throws.
			/// </summary>
			private List<Widget> UIElements => UIElementTypes[Type];

			private Button giftBoxButton;
			private Button photoButton;
			private Button backButton;
			private Button okButton;
			private IText timeLeftText;

			public Func<bool> IsRedecorationAllowed;

			public bool IsRunningAnimation { get; private set; }


			public bool IsChoiceButtonsShown { get; private set; }
			public bool HintInside => Root["Main/HintGroup"].Visible;
			public UIProgressBar ProgressBar { get; private set; }
			public UIChoiceButtons ChoiceButtons { get; private set; }
			public UIScoreBar ScoreBar { get; private set; }


			void SetupUIElements()
			{
				fullUIElements = new List<Widget>
				{
					UIWidget["BtnPhotoGroup"],
					UIWidget["ProgressBar"],
					UIWidget["OutputGroup"]
				};
				completedUIElements = new List<Widget> { UIWidget["OutputGroup"] };

				uiChoosingElements = new List<Widget> { UIWidget["ChoiceButtons"] };
				redecorationUIElements = new List<Widget> { UIWidget["BtnBackGroup"] };

				UIElementTypes = new Dictionary<UIType, List<Widget>>
				{
					{ UIType.Full, fullUIElements },
					{ UIType.Completed, completedUIElements },
					{ UIType.Redecoration, redecorationUIElements }
				};

				okButton = UIWidget.Find<Button>("OutputGroup/BtnOk");


				// widgets to show after
				uiElementsToShowLater = new List<Widget>
				{
					UIWidget["OutputGroup"],
					UIWidget["BtnPhotoGroup"]
				};

				photoButton = UIWidget.Find<Button>("BtnPhoto");
				photoButton.Clicked += () =>
				{
					if (dialog.Event.IsActive())
					{
						var locker = new LockingFrame(Root, "God abandoned us", 75);
						// The locking frame is disposed when the infographics dialog appears, or
						// at once when one is already running and null comes back.
						if (TryShowInfographicsDialog(() => locker.Dispose())==null)
							locker.Dispose();
					}
				};

				okButton.Clicked += dialog.Close;

				backButton = UIWidget.Find<Button>("BtnBackGroup/BtnBack");
				backButton.Clicked += () =>
				{
					// Back returns to previousType only when that type differs, no group animation
					// runs and no spot selection task is tagged on the root.
					if (previousType != Type && !IsRunningAnimation && !Root.Tasks.AnyTagged(DecorativeEventLiteDialog.SelectSpotTaskTag))
					{
						Root.Tasks.Add(SwitchType(previousType, false));
					}
				};


				timeLeftText = (IText)Root["TimeLeftToGet"];
				// Completed dialogs get no countdown.
				if (!(dialog is CompletedDecorativeEventLiteDialog))
				{
					Root.Tasks.Add(UpdateTimerTask);
				}

				UIWidget["BtnBackGroup"].RunAnimation("Hidden");

				// Completed dialogs have no Progress, so CompletedProgress supplies the asset
				// folder.
				if (dialog.Progress == null)
				{
					ChoiceButtons = new UIChoiceButtons(Root["ChoiceButtons"], GetFolderPath(dialog.CompletedProgress));
					ScoreBar = new UIScoreBar(Root["ScoreBarGroup"], dialog.Event.GetFlyItemIconSprite());
				}
				else
				{
					ChoiceButtons = new UIChoiceButtons(Root["ChoiceButtons"], GetFolderPath(dialog.Progress));
					ScoreBar = new UIScoreBar(Root["ScoreBarGroup"], dialog.Event.GetFlyItemIconSprite());
				}
				SetupGiftBox();
				SetupProgressBar();
				ScoreBar.Hide(true);
			}

			IEnumerator<object> UpdateTimerTask()
			{
				while (true)
				{
					var timeLeft = dialog.Event.GetTimeLeft();
					// Once time runs out the text stops updating and keeps its last value.
					if (timeLeft.TotalSeconds > 0)
						timeLeftText.Text = Toolbox.GetFormattedTime(timeLeft, true, false, false);
					yield return null;
				}
			}

			void SetupProgressBar()
			{
				// Without Progress no bar is created, and ProgressBar stays null.
				if (dialog.Progress == null)
				{
					return;
				}

				var currentSpotIndex = dialog.Event.GetCurrentSpotIndex(dialog.Progress);
				var spotCount = dialog.Event.GetSpotCount(dialog.Progress);

				ProgressBar = new UIProgressBar(Root["ProgressBar/Value1Group"], Root["SplineGroup"], currentSpotIndex, spotCount);
			}

			void SetupGiftBox()
			{
				if (Root.TryFind("GiftBag1", out giftBoxButton))
				{
					giftBoxButton.Clicked = () =>
					{
						// Builds the reward info only when rewards exist; a completed dialog has
						// no Progress and so shows none.
						if (dialog.Progress?.Rewards != null && dialog.Progress.Rewards.Value.Any())
						{
							var info = new RewardInfo(dialog.Progress.Rewards.Value, true, null)
							{
								Title = "[24867]Decorative event lite reward info title",
								EnableShade = true
							};
						}
					};
				}
			}

			IEnumerator<object> WaitForAnimations(IEnumerable<Animation> task)
			{
				yield return Task.WaitWhile(() => task.Any(t => t.IsRunning));
			}

			IEnumerator<object> SwitchUIAnimation(UIAnimation uiAnimation, bool immediately, List<Widget> uiElements)
			{
				var animations = new List<Animation>();
				foreach (var widget in uiElements)
				{
					// Widgets already on either target animation are skipped, so repeated calls do
					// not restart them, and IsRunningAnimation is set only if an animation starts.
					if (widget.CurrentAnimation != uiAnimation.Animation && widget.CurrentAnimation != uiAnimation.ImmediateAnimation)
					{
						widget.RunAnimation(immediately ? uiAnimation.ImmediateAnimation : uiAnimation.Animation);
						animations.Add(widget.DefaultAnimation);
						IsRunningAnimation = true;
					}
				}

				yield return WaitForAnimations(animations);
				IsRunningAnimation = false;
			}

			public WaitPredicate TryShowInfographicsDialog(Action dialogShown = null)
			{
				// Only one infographics task runs at a time; a second call returns null instead of
				// a wait predicate.
				if (!Root.Tasks.AnyTagged(showInfographicsTaskTag))
				{
					var task = Root.Tasks.Add(ShowInfographicsTask, showInfographicsTaskTag);
                    return Task.WaitWhile(() => !task.Completed);
				}
                return null;
                
				IEnumerator<object> ShowInfographicsTask()
				{
					var dialog = new DecorativeEventLiteInfographicsDialog();
					dialogShown?.Invoke();
					yield return dialog.WaitForDisappear();
				}
			}

			public UI(DecorativeEventLiteDialog dialog, UIType type, bool hideFromStart)
			{
				this.dialog = dialog;
				UIWidget = Root["UI"];

				SetupUIElements();


				// With hideFromStart the current group is hidden at once and Type is set directly,
				// with no show animation.
				if (hideFromStart)
				{
					Root.Tasks.Add(Hide(true));
					Type = type; // Just to init field. Hide hides all elements.
				}
				else if (Type != type)
				{
					Root.Tasks.Add(SwitchType(type, true));
				}
				else
				{
					var canRedecorate = true;
					// Outside Completed, and while spots remain, balance 120 against cost 100
					// makes canRedecorate false: the later widgets are hidden and Show leaves them
					// out.
					if (type != UIType.Completed && dialog.Event.GetCurrentSpotIndex(dialog.Progress) < dialog.Progress.Thresholds.Length)
					{
						var cost = dialog.Event.GetSpotCost(dialog.Progress, dialog.Event.GetCurrentSpotIndex(dialog.Progress));

						canRedecorate = dialog.Event.GetCurrentBalance(dialog.Progress) < cost;
						if (!canRedecorate)
						{
							foreach (var element in uiElementsToShowLater)
							{
								element.RunAnimation("Hidden");
							}
						}
					}
					Root.Tasks.Add(Show(canRedecorate));
				}
				// previousType equals Type here, so back does nothing until a SwitchType has run.
				previousType = Type;

				Root.Tasks.Add(HighlightOkButtonTask);
			}

			public IEnumerator<object> Show(bool showAllElements = true, bool immediately = false)
			{
				var elements = UIElements.ToList();
				if (!showAllElements)
				{
					elements.RemoveAll(w => uiElementsToShowLater.Contains(w));
				}

				yield return SwitchUIAnimation(UIAnimation.Show.Value, immediately, elements);
			}

			public IEnumerator<object> Hide(bool immediately = false)
			{
				return SwitchUIAnimation(UIAnimation.Hide.Value, immediately, UIElements);
			}

			public IEnumerator<object> SwitchType(UIType newType, bool immediately)
			{
				yield return Hide(immediately);

				// previousType changes only after the hide animation has finished.
				previousType = Type;
				Type = newType;

				yield return Show(true, immediately);
			}

			public IEnumerator<object> ShowChoiceButtons(Spot spot)
			{
				ChoiceButtons.UpdateButtonsStyle(spot);
				ChoiceButtons.SelectChoiceButton(spot.Type);

				yield return SwitchUIAnimation(UIAnimation.Show.Value, false, uiChoosingElements);

				IsChoiceButtonsShown = true;
			}

			public IEnumerator<object> HideChoiceButtons()
			{
				yield return SwitchUIAnimation(UIAnimation.Hide.Value, false, uiChoosingElements);

				IsChoiceButtonsShown = false;
			}

			void SetButtonsEnabled(bool enabled)
			{
				giftBoxButton.Enabled = enabled;
				photoButton.Enabled = enabled;
				backButton.Enabled = enabled;
				okButton.Enabled = enabled;
			}

			/// <summary>
			/// Closing needs a visible, enabled OK button, no running group animation and no
			/// running tutorial.
			/// </summary>
			public bool IsClosingAllowed => okButton.Enabled && okButton.GloballyVisible && !IsRunningAnimation && !dialog.IsRunningTutorial;


			public void EnableButtons()
			{
				SetButtonsEnabled(true);
			}

			public void DisableButtons()
			{
				SetButtonsEnabled(false);
			}
		}
	}
}
