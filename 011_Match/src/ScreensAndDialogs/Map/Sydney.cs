/*
 * Runs the Sydney city map on top of the shared Map base: it sets the look of each level's road,
 * plays bonus-unlock cutscenes, runs the Likee dog goal, the scientist resource offer, the
 * first-arrival ship sequence, an optional autoplay loop and the lighthouse keeper collectible
 * tied to levels 1–10. The nested Events class starts the road and offer setup from the city event
 * pipeline. The base class calls the overrides for arrival, controls, collectibles and bullet
 * initialisation. seaManStatus is shared state: it decides how the first ten bullets show gold and
 * whether the lens goal and lighthouse handlers react. LighthouseTouched is a one-shot hook that
 * tutorials and the lens reaction install so they can learn of a keeper click. bulletClicked stops
 * the autoplay task once any level has been started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.Tutorial;

namespace Match.ScreensAndDialogs.Map
{
	public class Sydney : Map
	{
		/// <summary>
		/// Whether the Likee speech bubble is open. BtnLikee toggles it, and the red X and
		/// accepting the reward set it back to false.
		/// </summary>
		private bool likeeBubbleVisible;

		/// <summary>
		/// Becomes true in the BulletClicked override and stays true; AutoPlayLevel checks it to
		/// stop.
		/// </summary>
		private bool bulletClicked;

		/// <summary>
		/// The LightHouseAni node. It is unlinked and set to null when the lighthouse reward was
		/// already collected, and in that case the sea man event handlers are never subscribed.
		/// </summary>
		private Widget seaManRoot;

		/// <summary>
		/// NotShownYet until key building 0 exists, Waving while fewer than ten of levels 1–10 have
		/// all coins, Beam once all ten do, and Done after the treasure is taken.
		/// </summary>
		private SeaManStatus seaManStatus;

		private bool seaManBubbleVisible;

		/// <summary>
		/// Text shown in the keeper bubble. When it is null, the bubble plays the "Progress" state
		/// instead of showing text.
		/// </summary>
		private string seaManText;

		/// <summary>
		/// Called after each keeper click that is not locked. Tutorial steps and the lens reaction
		/// set it to learn of the click, and clear it themselves.
		/// </summary>
		private Action LighthouseTouched;

		/// <summary>
		/// Set while a lens flies after a key tier completes, so keeper clicks are ignored until
		/// LighthouseKeeperReactsToLensUnlockTask clears it.
		/// </summary>
		private bool lockSeaManButton;

		/// <summary>
		/// Road node "n" under Roads belongs to level n, and index i is level i+1. Nodes that are
		/// missing are skipped. The newest road (i == levelCount - 1 when progressAdvancedBranch is
		/// -1), or the cheat index, is the one whose reveal plays.
		/// </summary>
		private void CreateSydneyRoads()
		{
			int levelCount = cityData.Levels.Count;
			Widget widget = Root["Roads"];
			for (int i = 0; i < 120; i++)
			{
				int levelNumber = i + 1;
				Node node = widget.TryFindNode(levelNumber.ToString());
				if (node == null)
				{
					continue;
				}
				// Wrapped in a view culler with a margin of 300.
				WrapInViewCuller(node as Widget, 300f);
				bool animateDefault = true;
				bool passedBySkip = false;
				bool playReveal = (progressAdvancedBranch == -1 && i == levelCount - 1) || i == cheatShowCutscene;
				// Levels 15, 25, 35… follow an extended build plate numbered (n - 5) / 10, so
				// level 15 uses plate 1 and level 25 uses plate 2. The road shows Visible when its
				// plate is Unlocked, or Unwatched otherwise, and the default animation is skipped.
				if (levelNumber >= 15 && (levelNumber - 15) % 10 == 0)
				{
					Node buildPlate = map.TryFindNode($"ExtendedBuildPlate{(levelNumber - 5) / 10}");
					if (buildPlate != null)
					{
						animateDefault = false;
						node.RunAnimation(buildPlate.CurrentAnimation == "Unlocked" ? "Visible" : "Unwatched");
					}
				}
				// Level 5 road. On this first bonus reveal, the first-bonus tutorial also runs
				// when the cutscene ends, and the tap-bullet tutorial is queued after the bonus is
				// collected.
				if (i == 4 && playReveal)
				{
					animateDefault = false;
					StartAnimatedBonusSequence("Level05BonusUnlock", "Energy", "[389]This charger gives you bonus initialy on board", "Nice", delegate
					{
						ShowFirstBonusUnlockTutorial();
						node.RunAnimation("ShowAni");
					}, delegate
					{
						node.RunAnimation("DoneAni");
						Root.Tasks.Add(ShowTapBulletTutorialTask());
					});
				}
				if (i == 6 && playReveal)
				{
					animateDefault = false;
					StartAnimatedBonusSequence("Level07BonusUnlock", "Lightning", "[390]This charger gives you Lightning bonus initialy on board", "RightOn", delegate
					{
						node.RunAnimation("ShowAni");
					}, delegate
					{
						node.RunAnimation("DoneAni");
					});
				}
				if (i == 7 && playReveal)
				{
					animateDefault = false;
					StartAnimatedBonusSequence("Level08BonusUnlock", "Shovel", "[391]New tool just arrived!", "Wahoo", delegate
					{
						node.RunAnimation("ShowAni");
					}, delegate
					{
						node.RunAnimation("DoneAni");
					});
				}
				// Level 11. A stored skip flag cancels the reveal and sets passedBySkip, so the
				// default branch below shows the road as reached even when the level is not yet
				// played.
				if (i == 10)
				{
					if (The.Progress.SydneySkipShufflePresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						// Passport and menu stay disabled until the sequence's completion callback
						// turns them back on.
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						// The reveal is held back until one whole running-worker episode has
						// finished, then it plays between a fade out and a fade in.
						tasks.Add(WaitForRunningWorker(delegate
						{
							StartAnimatedBonusSequence("Level11BonusUnlock", "Shuffle", "[3347]Shuffle boost Sam's text", "Yi-hii", delegate
							{
								node.RunAnimation("ShowAni");
							}, delegate
							{
								node.RunAnimation("DoneAni");
								Root.Button("BtnPassport").Enabled = true;
								Root.Button("BtnMenu").Enabled = true;
							});
						}));
					}
				}
				// Level 12 Likee dog. It is set up only when the dog was never petted and at least
				// 12 levels are done; otherwise the dog animation node is removed. This branch
				// always replaces the default road animation, whether or not the reveal plays.
				if (i == 11)
				{
					if (!The.Progress.SydneyLikeeDogActivated && levelCount >= 12)
					{
						animateDefault = false;
						if (playReveal)
						{
							tasks.Add(ShowLikeeDog(node));
						}
						else
						{
							node.RunAnimation("Visible");
							map["LikeeGroup"].RunAnimation("Normal");
						}
						likeeBubbleVisible = false;
						// The goal is passed to the LikeeButton handler so that it can be removed
						// when the reward is taken.
						Goal LikeeGoal = goals.CreateGoal(0f, "PetDog");
						LikeeGoal.Slot.RunAnimation("Def");
						LikeeGoal.Text = "[369]Pet the Likee dog at level {0}".Localize(12);
						LikeeGoal.Clicked = delegate
						{
							ZoomAndFlyToFromGoal(map["BtnLikee"]);
						};
						map["BtnLikee"].DraggableClicked(delegate
						{
							likeeBubbleVisible = !likeeBubbleVisible;
							map["LikeeGroup"]["Bubble"].RunAnimation(likeeBubbleVisible ? "Show" : "Hide");
						});
						map["LikeeXRed"].Clicked = delegate
						{
							likeeBubbleVisible = false;
							map["LikeeGroup"]["Bubble"].RunAnimation("Hide");
						};
						map["LikeeButton"].Clicked = delegate
						{
							handleLikeeClick(LikeeGoal);
						};
					}
					else
					{
						map["LikeeAni"].Unlink();
					}
				}
				if (i == 13)
				{
					if (The.Progress.SydneySkipKitesPresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level14BonusUnlock", "Kites", "[392]This kites are cute and helpful.", "Yeah", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 17)
				{
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level18BonusUnlock", "Stripes", "[393]This can help us on tough levels.", "Yes", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 22)
				{
					if (The.Progress.SydneySkipEarthquakePresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level23BonusUnlock", "Earthquake", "[502]placeholder earthquake bonus description", "Yes-01", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 31)
				{
					if (The.Progress.SydneySkipWindPresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level32BonusUnlock", "Wind", "[394]We can use the power of wind for our needs!", "Yii-haa", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 38)
				{
					if (The.Progress.SydneySkipWaterfallPresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level39BonusUnlock", "Waterfall", "[395]Waterfall helps to drop conerstones.", "Nice", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 41)
				{
					if (The.Progress.SydneySkipPlasmaBallPresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level42BonusUnlock", "PlasmaBall", "[396]This Wheel is a powerfull tool", "RightOn", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 46)
				{
					if (The.Progress.SydneySkipExtraTimePresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level47BonusUnlock", "ExtraTime", "[503]placeholder extra time bonus description", "Yes-01", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				if (i == 91)
				{
					if (The.Progress.SydneySkipBombFreezePresentation)
					{
						playReveal = false;
						passedBySkip = true;
					}
					if (playReveal)
					{
						Root.Button("BtnPassport").Enabled = false;
						Root.Button("BtnMenu").Enabled = false;
						animateDefault = false;
						StartAnimatedBonusSequence("Level92BonusUnlock", "BombFreeze", "[504]placeholder bombfreeze bonus description", "Wahoo", delegate
						{
							node.RunAnimation("ShowAni");
						}, delegate
						{
							node.RunAnimation("DoneAni");
							Root.Button("BtnPassport").Enabled = true;
							Root.Button("BtnMenu").Enabled = true;
						});
					}
				}
				// Any case above that drove the road itself has cleared animateDefault, so the
				// generic animation must not overwrite it.
				if (!animateDefault)
				{
					continue;
				}
				if (playReveal)
				{
					node.RunAnimation("ShowAni");
				}
				else
				{
					// Roads for reached or skipped levels use "Done" when the road has that
					// marker, else "Visible"; the others are "Unwatched". For example, with
					// levelCount 5, road i=3 shows Done or Visible and road i=7 shows Unwatched.
					node.RunAnimation((i < levelCount || passedBySkip) ? ((node.Markers.TryFind("Done") != null) ? "Done" : "Visible") : "Unwatched");
				}
			}
		}

		/// <summary>
		/// Waits first for handlingRunningWorker to become true and then for it to become false, so
		/// it covers one whole worker episode. If the flag is never raised, the task keeps yielding
		/// and never goes on.
		/// </summary>
		private IEnumerator<object> WaitForRunningWorker(Action onFinish)
		{
			while (!handlingRunningWorker)
			{
				yield return 0;
			}
			while (handlingRunningWorker)
			{
				yield return 0;
			}
			Root.RunAnimation("FadeOut");
			// Yielding Root waits on its FadeOut before the callback swaps in the cutscene
			// content.
			yield return Root;
			onFinish.SafeInvoke();
			Root.RunAnimation("FadeInCutscene");
		}

		/// <summary>
		/// Does nothing if the dog was already petted, and shows the no-connection dialog when
		/// there is no network. Otherwise it removes the goal, stores the activation flag before
		/// dropping the configured dog reward gold, and hides the dog group after 1.5 seconds.
		/// </summary>
		private void handleLikeeClick(Goal likeeGoal)
		{
			if (The.Progress.SydneyLikeeDogActivated)
			{
				return;
			}
			if (!Toolbox.IsNetworkAvailable())
			{
				new NoInternetConnectionDialog(city == City.LasVegas, Layer.Alert);
				return;
			}
			goals.RemoveGoal(likeeGoal);
			The.Progress.SydneyLikeeDogActivated = true;
			DropResources(map["LikeeGoldContainer"], The.Config.DogRewardCoins, 30, FlyResourceType.Gold, true);
			likeeBubbleVisible = false;
			map["LikeeGroup"]["Bubble"].RunAnimation("Hide");
			ZoomAndFlyTo(map["LikeeGoldCameraTarget"], MapScaleMin, false, false);
			tasks.Add(Toolbox.Timer(1.5f, delegate
			{
				map["LikeeGroup"].RunAnimation("Hide");
			}));
			tasks.Add(Toolbox.Timer(3f, delegate
			{
			}));
		}

		/// <summary>
		/// Runs only once, guarded by the tutorial's shown flag. It zooms to the level 5 box
		/// question mark, locks dragging and disables five top buttons. The unlock handler turns
		/// the buttons back on and unsubscribes the per-frame check.
		/// </summary>
		private void ShowFirstBonusUnlockTutorial()
		{
			if (TutorialType.FirstBonusUnlock.IsShown())
			{
				return;
			}
			TutorialType.FirstBonusUnlock.SetAsShown();
			ZoomAndFlyTo(map["Roads"]["5"]["question"], MapScaleMax, false, false);
			lockDragging = true;
			Root.Button("BtnStore").Enabled = false;
			Root.Button("BtnLives").Enabled = false;
			Root.Button("BtnMenu").Enabled = false;
			Root.Button("BtnExchange").Enabled = false;
			Root.Button("BtnPassport").Enabled = false;
			TutorialDialog dialog = null;
			// Checked every frame: once exclusiveButtonData is null, the dialog closes. dialog is
			// captured by reference, so the handler sees it after NewTutorialDialog assigns it.
			UpdateHandler updateHandler = delegate
			{
				if (exclusiveButtonData == null && dialog != null)
				{
					dialog.Close();
				}
			};
			TutorialData data = new TutorialData();
			data.Highlight = Highlight.Arrow;
			data.HighlightPositionFunc = () => map["Roads"]["5"]["question"].CalcPositionInSpaceOf(The.World);
			data.Text = "[86]You win a prize for great progress! Lets look inside the box!";
			data.UnlockHandler = delegate
			{
				Root.Updated -= updateHandler;
				Root.Button("BtnStore").Enabled = true;
				Root.Button("BtnLives").Enabled = true;
				Root.Button("BtnMenu").Enabled = true;
				Root.Button("BtnExchange").Enabled = true;
				Root.Button("BtnPassport").Enabled = true;
			};
			dialog = NewTutorialDialog(data, city);
			Root.Updated += updateHandler;
		}

		/// <summary>
		/// Loads the cutscene scene from Game/Levels/Sydney/{animation}. It places the scene after
		/// a node of the same name, or after TopContainer if there is none, and locks every bullet
		/// except the box's open button under the NewBonus key. When the "Start" sequence ends,
		/// onAnimationFinish runs and the box button is armed. The completion callback fires one
		/// second after the helper dialog closes.
		/// </summary>
		private void StartAnimatedBonusSequence(string animation, string bonus, string helperText, string cheerSound, Action onAnimationFinish, Action sequenceCompleted)
		{
			Widget ani = Node.CreateFromAssetBundle($"Game/Levels/Sydney/{animation}").AsWidget[animation];
			Node toInsertAfter = map.TryFindNode(animation) ?? map.FindNode("TopContainer");
			ani.InsertAfter(toInsertAfter);
			LockBullets(BulletLockKey.NewBonus, (Button)map[animation]["BtnOpenBox"]);
			StartAnimatedSequence(map[animation], delegate
			{
				StopAnimatedSequence();
				onAnimationFinish.SafeInvoke();
				Widget button = ani["BtnOpenBox"];
				button.Clicked = delegate
				{
					// The handler clears itself first, so a second tap cannot start TakeBonus or
					// open a second helper.
					button.Clicked = null;
					ani.RunAnimation("TakeBonus");
					lockDragging = true;
					new MapHelperNewBonus(bonus, helperText, cheerSound, button).Closed = delegate
					{
						tasks.Add(Toolbox.Timer(1f, delegate
						{
							targetViewScale = MapScaleMax;
							sequenceCompleted.SafeInvoke();
						}));
						// Dragging is unlocked as soon as the helper closes. The zoom reset and
						// sequenceCompleted wait for the one-second timer.
						lockDragging = false;
					};
					// Bullets are unlocked as soon as the box is tapped, not when the helper
					// dialog closes.
					UnlockBullets(BulletLockKey.NewBonus);
				};
			}, "Start");
		}

		/// <summary>
		/// Waits one frame and then until no dialog covers the map. It shows the goals-panel
		/// tutorial, then reveals the road, and shows the dog group once the road animation stops.
		/// </summary>
		private IEnumerator<object> ShowLikeeDog(Node road)
		{
			yield return 0;
			while (!IsTopDialog())
			{
				yield return 0;
			}
			yield return ShowMapTutorialTask("[426]YOUR CURRENT GOALS ARE LISTED HERE", Root["GlobalGoalsHighlightGroup"]);
			road.RunAnimation("ShowAni");
			road.AnimationStopped += delegate
			{
				map["LikeeGroup"].RunAnimation("Show");
			};
		}

		/// <summary>
		/// Sydney sets up one resource offer: science for gold, tied to level 28.
		/// </summary>
		private void CreateSydneyResourceOffers()
		{
			InitSydneyResourceOffer("SydneyScientistOffer", 28, Root["ScientistOffer"], ExchangeDialog.Resource.Science, The.Config.SydneyScientistOfferGold);
		}

		/// <summary>
		/// The offer is removed when fewer than `level` levels are done or its id is already in
		/// AcceptedMapOffers. It plays its first-time intro only on the main branch at exactly that
		/// level count; otherwise it shows at once.
		/// </summary>
		private void InitSydneyResourceOffer(string id, int level, Widget root, ExchangeDialog.Resource resource, int gold)
		{
			int numLevels = cityData.Levels.Count;
			if (numLevels < level || The.Progress.AcceptedMapOffers.Contains(id))
			{
				root.Unlink();
				return;
			}
			if (progressAdvancedBranch == -1 && numLevels == level)
			{
				tasks.Add(ShowResourceOfferFirstTime(root));
			}
			else
			{
				root.RunAnimation("Shown");
			}
			bool bubbleVisible = false;
			// Toggles the deal bubble. After each opening animation stops, the camera moves to the
			// sell group.
			root["ScientistBtn"].Clicked = delegate
			{
				bubbleVisible = !bubbleVisible;
				root["DealBubble"].RunAnimation(bubbleVisible ? "Show" : "Hide");
				if (bubbleVisible)
				{
					root["DealBubble"].AnimationStopped += delegate
					{
						ZoomAndFlyTo(root["SellGroup"], MapScaleMin);
					};
				}
			};
			// The red X reuses the same toggle handler, so it closes the bubble only when the
			// bubble is open.
			root["SeamanXRed"].Clicked = root["ScientistBtn"].Clicked;
			InitResourceOfferSlot(root["SellGroup"], resource, gold, delegate
			{
				The.Progress.AcceptedMapOffers.Add(id);
				SaveViewPosAndApplicationData(true);
				RefreshPassportGoals();
				root["DealBubble"].RunAnimation("Hide");
				root.RunAnimation("Hide");
				RefreshMoneyAndResources(false, Map.RefreshFlags.Resources);
				SetupGenericGoldContainer(root["HFrontGroup"], new Vector2(0f, 0f));
				// The number of coin pieces is half the gold, kept between 1 and 30. For example,
				// 100 gold gives 50, which becomes 30, and 1 gold gives 0, which becomes 1.
				DropResourcesHelper(genericGoldContainer, (gold / 2).Clamp(1, 30), FlyResourceType.Gold);
				// Reports an "offer_collected" event with the level, the city name and the city's
				// art, tech, science and green gem counts.
				Kontagent.FireEvent(level.ToString(), 1, 1, "story", city.KontagentName(), "offer_collected", new ay<int, int, int, int>(cityData.ArtResources, cityData.TechResources, cityData.ScienceResources, cityData.Resources.GreenGem));
			});
		}

		/// <summary>
		/// The button stays disabled during the intro. The do-while waits at least one second, then
		/// keeps checking every second until no dialog is on top, no camera object exists and no
		/// running worker is active. The intro then plays, and the button's click handler is
		/// invoked so that the bubble opens by itself.
		/// </summary>
		private IEnumerator<object> ShowResourceOfferFirstTime(Widget root)
		{
			((Button)root["ScientistBtn"]).Enabled = false;
			do
			{
				yield return 1f;
			}
			while (!IsTopDialog() || (camera != null) || handlingRunningWorker);
			root.RunAnimation("Show");
			yield return root;
			((Button)root["ScientistBtn"]).Enabled = true;
			root["ScientistBtn"].Clicked.SafeInvoke();
		}

		/// <summary>
		/// Picks the widgets and sell rate for the resource. Tech and Science have their own
		/// branches, and any other value falls back to Art.
		/// </summary>
		private void InitResourceOfferSlot(Widget slot, ExchangeDialog.Resource resource, int gold, Action onAccept)
		{
			Widget notEnoughWidget;
			Widget subtractAnimation;
			int rate;
			if (resource == ExchangeDialog.Resource.Tech)
			{
				slot["ResType"].RunAnimation("ResTech");
				notEnoughWidget = slot["Tech"];
				subtractAnimation = Root["TechSubstract"];
				rate = The.Config.ExchangeTechSellRate;
			}
			else if (resource == ExchangeDialog.Resource.Science)
			{
				slot["ResType"].RunAnimation("ResScience");
				notEnoughWidget = slot["Sci"];
				subtractAnimation = Root["ScienceSubstract"];
				rate = The.Config.ExchangeScienceSellRate;
			}
			else
			{
				slot["ResType"].RunAnimation("ResArt");
				notEnoughWidget = slot["Art"];
				subtractAnimation = Root["ArtSubstract"];
				rate = The.Config.ExchangeArtSellRate;
			}
			// Integer division, so the fraction is dropped. For example, rate 10, gold 500 and 100
			// coins per transaction take 50 units.
			int takes = rate * gold / The.Config.ExchangeTransactionCoins;
			slot["Price"].Text = gold.Localize("N0");
			slot["Amount"].Text = takes.Localize("N0");
			slot["AmountGroup"].RunAnimation(ExchangeDialog.HasEnoughResources(city, resource, takes) ? "Enough" : "NotEnough");
			subtractAnimation["Amount"].Text = takes.Localize("N0");
			slot["SellBtn"].Clicked = delegate
			{
				// Stock is checked again on click because it may have changed since the slot was
				// built. On success the handler clears itself, so the deal can be accepted only
				// once.
				if (ExchangeDialog.HasEnoughResources(city, resource, takes))
				{
					ExchangeDialog.AddResources(city, resource, -takes);
					The.Progress.Gold += gold;
					onAccept.SafeInvoke();
					subtractAnimation.RunAnimation("Start");
					slot["SellBtn"].Clicked = null;
				}
				else
				{
					notEnoughWidget.RunAnimation("NotEnough");
				}
			};
		}

		/// <summary>
		/// Plays a random voice clip from the Welcome folder.
		/// </summary>
		protected override Sound PlayGreetings()
		{
			return Toolbox.PlayRandomVOFromFolder("Welcome");
		}

		/// <summary>
		/// Returns true only on the first visit: no levels played, branch -2 and the arrival not
		/// yet shown. That visit records the arrival time from the time server, plays the ship
		/// sequence, zooms 50 units above the view and queues the avatar jump if there is at least
		/// one bullet. Any other visit shows the logo and removes the ship.
		/// </summary>
		protected override bool SetupArrival()
		{
			Root["PassportStampAnimGroup"].Unlink();
			if (cityData.Levels.Count == 0 && progressAdvancedBranch == -2 && !cityData.ArrivalShown)
			{
				cityData.ArrivalShown = true;
				cityData.ArrivalShownTime = TimeServer.GetTime(false);
				StartAnimatedSequence(map["ShipGroup"], delegate
				{
					StopAnimatedSequence();
					ZoomAndFlyTo(viewPos + new Vector2(0f, 50f), MapScaleMax);
				}, "Start");
				if (bullets.Count > 0)
				{
					workflow.Add(RunAvatarJumpAfterAnimationSequenceTask(bullets[0]));
				}
				return true;
			}
			map["Map"]["Logo"].Visible = true;
			map["ShipGroup"].Unlink();
			return false;
		}

		/// <summary>
		/// The avatar waits until every bullet lock is released, then jumps from the boat. Bullets
		/// stay locked under the Arrival key until Sam's message closes, and that close also starts
		/// autoplay when AutoPlayNumLevels is above zero.
		/// </summary>
		private IEnumerator<object> RunAvatarJumpAfterAnimationSequenceTask(Widget button)
		{
			button["FbAvatar"].RunAnimation("StayFar");
			while (bulletLockBits.Count > 0)
			{
				yield return 0;
			}
			button["FbAvatar"].RunAnimation("JumpFromBoat");
			LockBullets(BulletLockKey.Arrival);
			while (button["FbAvatar"].IsRunning)
			{
				yield return 0;
			}
			MapHelperMessage msg = new MapHelperMessage("[89]Hi! I’m Sam. Have you heard? Gummies are replacing famous Australian sites – if we don't gather the gummies, the world will never stop bouncing!");
			msg.Closed = delegate
			{
				UnlockBullets(BulletLockKey.Arrival);
				if (The.Config.AutoPlayNumLevels > 0)
				{
					Root.Tasks.Add(AutoPlayLevel(0));
				}
			};
			childDialog = msg;
		}

		private IEnumerator<object> ShowTapBulletTutorialTask()
		{
			// cityData.Levels.Count indexes the bullet of the next level to play.
			yield return ShowMapTutorialTask("[430]Tap the bullet to play a level", bullets[cityData.Levels.Count], false, true);
		}

		/// <summary>
		/// For key building 0, refreshes the passport icon and shows the passport tutorial when the
		/// passport is available. The handler is registered before the base setup runs.
		/// </summary>
		protected override void SetupControls()
		{
			OnAfterKeyBuildingContructed += delegate (int kb)
			{
				if (kb == 0)
				{
					RefreshPassportIcon(true);
					return Toolbox.IsPassportAvailable() && ShowPassportTutorialIfFirstTime();
				}
				return false;
			};
			base.SetupControls();
		}

		/// <summary>
		/// Registers the same key-building handler as SetupControls before the base async setup
		/// runs.
		/// </summary>
		protected override IEnumerator<object> SetupControlsAsync()
		{
			OnAfterKeyBuildingContructed += delegate (int kb)
			{
				if (kb == 0)
				{
					RefreshPassportIcon(true);
					return Toolbox.IsPassportAvailable() && ShowPassportTutorialIfFirstTime();
				}
				return false;
			};
			yield return base.SetupControlsAsync();
		}

		/// <summary>
		/// The lighthouse keeper is the only collectible on this map.
		/// </summary>
		protected override void CreateCollectibles()
		{
			InitSeaMan();
		}

		/// <summary>
		/// While the keeper is not yet shown, the first ten bullets hide their coin tiers.
		/// </summary>
		protected override void InitPreviousBullet(Widget button, int index)
		{
			base.InitPreviousBullet(button, index);
			if (seaManStatus == SeaManStatus.NotShownYet && index < 10)
			{
				button["Gold"].RunAnimation("TiersUnrevealed");
			}
		}

		/// <summary>
		/// While the keeper is not yet shown, the current bullet among the first ten shows the
		/// zero-coin state.
		/// </summary>
		protected override void InitCurrentBullet(Widget button, int index, bool isNewLevelUnlocked)
		{
			base.InitCurrentBullet(button, index, isNewLevelUnlocked);
			if (seaManStatus == SeaManStatus.NotShownYet && index < 10)
			{
				button["Gold"].RunAnimation("0only");
			}
		}

		/// <summary>
		/// Flags new goals when key building 0 is reported while the keeper is still hidden.
		/// </summary>
		protected override void SydneySeamanMethod(int buildingId)
		{
			if (buildingId == 0 && seaManStatus == SeaManStatus.NotShownYet)
			{
				cityData.HasNewGoals = true;
			}
		}

		/// <summary>
		/// After the rewards, autoplay continues only while lives remain and fewer levels are done
		/// than AutoPlayNumLevels. A win on the newest level (level == count - 1, since count
		/// already includes it) plays level + 1, and a counted loss on the next level retries it.
		/// For example, winning level 2 with count 3 queues level 3.
		/// </summary>
		public override void LevelCompleted(int level, int subLevel, bool won, int loseCount, Rewards rewards)
		{
			bool lose = !won && loseCount > 0;
			ShowRewards(rewards, delegate
			{
				if (The.Progress.Lives > 0 && cityData.Levels.Count < The.Config.AutoPlayNumLevels)
				{
					if ((won && level == cityData.Levels.Count - 1) || (lose && level == cityData.Levels.Count))
					{
						Root.Tasks.Add(AutoPlayLevel(won ? (level + 1) : level));
					}
				}
			});
		}

		/// <summary>
		/// Each pass waits AutoPlayDelay, plus one second when the travel jar is available. It
		/// stops if the level is playable; otherwise it polls every frame until the level becomes
		/// playable and then waits the delay again. A click made by the player during the wait
		/// cancels the automatic click.
		/// </summary>
		private IEnumerator<object> AutoPlayLevel(int level)
		{
			while (!bulletClicked)
			{
				float wait = The.Config.AutoPlayDelay;
				if (The.Config.IsTravelJarAvailable())
				{
					wait += 1f;
				}
				yield return wait;
				if (CanPlayLevel(level))
				{
					break;
				}
				do
				{
					yield return null;
				}
				while (!CanPlayLevel(level));
			}
			if (!bulletClicked)
			{
				BulletClicked(level);
			}
		}

		protected override void BulletClicked(int level, int subLevel = -1)
		{
			bulletClicked = true;
			base.BulletClicked(level, subLevel);
		}

		/// <summary>
		/// A level can be played only when popups may show and its bullet accepts input.
		/// </summary>
		private bool CanPlayLevel(int level)
		{
			if (CanShowPopups())
			{
				return IsBulletClickable(level);
			}
			return false;
		}

		/// <summary>
		/// An index past the last bullet returns false.
		/// </summary>
		private bool IsBulletClickable(int level)
		{
			if (level >= bullets.Count)
			{
				return false;
			}
			Widget widget = bullets[level];
			if (widget.Enabled && widget.Input.IsAcceptingMouse())
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Click handlers are wired before the collected check, and a collected reward ends setup
		/// with status Done. Otherwise it counts which of levels 1–10 have all coins (tier above
		/// the key tier), sets the counters and the bubble text, and then chooses the status from
		/// key building 0 and that count.
		/// </summary>
		private void InitSeaMan()
		{
			seaManRoot = map["LightHouseAni"];
			seaManRoot["BtnLighthouseKeeper"].DraggableClicked(OnLightHouseKeeperClick);
			seaManRoot["SeaManBubbleButton"].DraggableClicked(OnLightHouseKeeperClick);
			seaManRoot["SeamanXRed"].Clicked = OnLightHouseKeeperClick;
			seaManRoot["BtnLighthouseTreasure"].Clicked = OnLightHouseTreasureClicked;
			if (The.Progress.SydneySeaManRewardCollected)
			{
				seaManStatus = SeaManStatus.Done;
				seaManRoot.Unlink();
				seaManRoot = null;
				return;
			}
			OnBeforeGoldReward += LighthouseKeeper_OnKeyTierCompleted;
			OnAfterKeyBuildingContructed += LighthouseKeeper_OnKeyBuildingConstructed;
			int levelsWithAllCoins = 0;
			for (int i = 0; i < 10; i++)
			{
				if (GetTier(i) > levels.GetKeyTier(i))
				{
					levelsWithAllCoins++;
				}
			}
			SetupCollectibleBubbleRewardGroup(seaManRoot, GetSeaManReward(), 0);
			seaManRoot["SeaManCounter"].Text = $"{levelsWithAllCoins} / 10";
			// The previous counter is one less than the current one, never below 0.
			seaManRoot["SeaManCounterPrev"].Text = $"{(levelsWithAllCoins - 1).Max(0)} / 10";
			if (levelsWithAllCoins == 0)
			{
				// Only the counts 0 and 10 get fixed text. With 1–9, seaManText stays null and the
				// bubble shows progress instead.
				seaManText = "[67]Collect all coins in levels 1 - 10 to gather the lighthouse lens parts!";
			}
			else if (levelsWithAllCoins == 10)
			{
				seaManText = "[66]Your award is waiting!\n\nHurry up, take your prize!";
			}
			// Without key building 0 the keeper stays hidden, and no goal or tutorial is created.
			if (cityData.KeyBuildings.Count <= 0 || !cityData.KeyBuildings[0])
			{
				seaManStatus = SeaManStatus.NotShownYet;
				return;
			}
			if (levelsWithAllCoins < 10)
			{
				seaManStatus = SeaManStatus.Waving;
				seaManRoot["SeaMenGroup"].RunAnimation("Normal");
				CreateLensesGoal();
				AnimateBullets(0, show: true);
			}
			else
			{
				seaManStatus = SeaManStatus.Beam;
				seaManRoot["SeaMenGroup"].RunAnimation("Normal");
				seaManRoot["LightHouseBeam"].RunAnimation("On");
			}
			ShowLighthouseKeeperTutorial();
		}

		private Resources GetSeaManReward()
		{
			// The collectible's own resources if it has any, or else LighthouseRewardCoins
			// converted to gold units.
			return CollectibleResourcesOrDefault(1, The.Config.LighthouseRewardCoins * Resources.GoldUnit);
		}

		/// <summary>
		/// Does nothing while lockSeaManButton is set, including the LighthouseTouched call.
		/// Otherwise it toggles the bubble, filling it with seaManText or the progress state.
		/// </summary>
		private void OnLightHouseKeeperClick()
		{
			if (!lockSeaManButton)
			{
				seaManBubbleVisible = !seaManBubbleVisible;
				if (seaManBubbleVisible)
				{
					if (seaManText != null)
					{
						seaManRoot["BubbleGroup"].RunAnimation("Def");
						seaManRoot["SeaManText"].Text = seaManText;
					}
					else
					{
						seaManRoot["BubbleGroup"].RunAnimation("Progress");
					}
				}
				seaManRoot["SeaManBubble"].RunAnimation(seaManBubbleVisible ? "Show" : "Hide");
				LighthouseTouched.SafeInvoke();
			}
		}

		/// <summary>
		/// Takes the reward once. The collected flag is stored before the gold drops. Three seconds
		/// later the status becomes Done, and the beam hides, followed by the keeper group.
		/// </summary>
		private void OnLightHouseTreasureClicked()
		{
			if (!The.Progress.SydneySeaManRewardCollected)
			{
				Resources seaManReward = GetSeaManReward();
				seaManRoot["PickedTreasure"]["ScoreText"].Text = "+" + seaManReward.Total;
				seaManRoot["PickedTreasure"].RunAnimation("Start");
				The.Progress.SydneySeaManRewardCollected = true;
				DropResources(seaManRoot["TreasureGoldContainer"], seaManReward, true);
				tasks.Add(Toolbox.Timer(3f, () =>
				{
					seaManStatus = SeaManStatus.Done;
					seaManRoot["LightHouseBeam"].RunAnimation("Hide");
					seaManRoot["LightHouseBeam"].AnimationStopped += delegate
					{
						seaManRoot["SeaMenGroup"].RunAnimation("Hide");
					};
				}));
			}
		}

		/// <summary>
		/// Reacts only to key building 0 while the keeper is hidden, and returns true only in that
		/// case. Played bullets among the first ten turn over one after another, then show their
		/// star rating as gold.
		/// </summary>
		private bool LighthouseKeeper_OnKeyBuildingConstructed(int buildingId)
		{
			if (buildingId != 0 || seaManStatus != SeaManStatus.NotShownYet)
			{
				return false;
			}
			seaManStatus = SeaManStatus.Waving;
			for (int i = 0; i < 10; i++)
			{
				if (i >= cityData.Levels.Count)
				{
					break;
				}
				Widget bullet = bullets[i]["BulletGroup"];
				// The delay is (10 - i) × 0.5 seconds: 5 s for level 1 and 0.5 s for level 10, so
				// later bullets flip first.
				float delay = (float)(10 - i) * 0.5f;
				int stars = cityData.Levels[i].rating;
				bullet.Updated += delegate (float delta)
				{
					if (delay > 0f)
					{
						delay -= delta;
						if (delay <= 0f)
						{
							delay = 0f;
							bullet.RunAnimation("JustRotate");
						}
					}
					else if (delay == 0f && bullet.HasAnimationPassedMarker("RotationMiddle"))
					{
						// Setting the delay to -1 stops the handler after the gold is set once at
						// the rotation midpoint.
						delay = -1f;
						bullet["Gold"].RunAnimation(stars.ToString());
					}
				};
			}
			tasks.Add(ShowLighthouseKeeperTutorialTask());
			CreateLensesGoal();
			return true;
		}

		/// <summary>
		/// Queues the keeper tutorial only if it was never marked shown.
		/// </summary>
		private void ShowLighthouseKeeperTutorial()
		{
			if (!TutorialType.LighthouseKeeper.IsShown())
			{
				Root.Tasks.Add(ShowLighthouseKeeperTutorialTask());
			}
		}

		/// <summary>
		/// Three steps, each waiting for the previous one. First the camera flies in and the keeper
		/// appears. Then an arrow points at the keeper, with only the keeper button enabled and the
		/// intro text swapped in. Then the bubble and its X are the only live buttons, followed by
		/// the explanation dialog.
		/// </summary>
		private IEnumerator<object> ShowLighthouseKeeperTutorialTask()
		{
			while (!IsTopDialog())
			{
				yield return 0;
			}
			lockDragging = true;
			dragging = false;
			ZoomAndFlyTo(seaManRoot["SeaManCameraMoveTarget"]);
			seaManRoot["SeaMenGroup"].RunAnimation("Show");
			yield return seaManRoot["SeaMenGroup"];
			lockDragging = false;
			while (!IsTopDialog())
			{
				yield return 0;
			}
			lockDragging = true;
			string savedSeaManText = seaManText;
			seaManText = "[64]I'm Lou, the Lighthouse Keeper. \n\nRestoring the lighthouse should be illuminating!";
			Dictionary<Button, bool> locks = Toolbox.DisableAllButtonsExcept(map, (Button)seaManRoot["BtnLighthouseKeeper"]);
			TutorialData data = new TutorialData();
			data.Text = null;
			data.Highlight = Highlight.Arrow;
			data.HighlightPositionFunc = () => seaManRoot["SeaManCameraArrowTarget"].CalcPositionInSpaceOf(The.World);
			data.UnlockHandler = delegate
			{
				Toolbox.SetEnabledStateBackForButtons(locks);
			};
			TutorialDialog tdialog = NewTutorialDialog(data, city);
			// Clicking the keeper closes the arrow step and restores the earlier bubble text.
			LighthouseTouched = delegate
			{
				if (tdialog != null)
				{
					tdialog.Close();
					tdialog = null;
					LighthouseTouched = null;
					seaManText = savedSeaManText;
				}
			};
			while (tdialog != null)
			{
				yield return 0;
			}
			// Zooms to a quarter of the way from min to max scale. For example, min 0.5 and max
			// 1.5 give 0.75.
			ZoomAndFlyTo(seaManRoot["SeaManBubbleButton"], MapScaleMin + (MapScaleMax - MapScaleMin) / 4f);
			locks = Toolbox.DisableAllButtonsExcept(map, new HashSet<Button> { (Button)seaManRoot["SeaManBubbleButton"], (Button)seaManRoot["SeamanXRed"] });
			data = new TutorialData();
			data.Highlight = Highlight.None;
			data.UnlockHandler = delegate
			{
				Toolbox.SetEnabledStateBackForButtons(locks);
			};
			tdialog = NewTutorialDialog(data, city);
			LighthouseTouched = delegate
			{
				if (tdialog != null)
				{
					tdialog.Close();
					tdialog = null;
					LighthouseTouched = null;
				}
			};
			while (tdialog != null)
			{
				yield return 0;
			}
			lockDragging = false;
			data = new TutorialData();
			data.Text = "[70]{0}, you can replay levels and gather more coins! Collect all coins on levels from 1 to 10 and get all parts of the lens <lens> </lens> from the Lighthouse!".Localize(Toolbox.GetPlayerName());
			data.Highlight = Highlight.GentleFade;
			TutorialDialog dialog = NewTutorialDialog(data, city);
			// The tutorial is marked shown only here, so leaving before this step runs it again on
			// the next setup.
			TutorialType.LighthouseKeeper.SetAsShown();
			AnimateBullets(0, show: true);
			while (!dialog.IsClosed)
			{
				yield return 0;
			}
		}

		/// <summary>
		/// Acts when a key tier is completed on one of levels 1–10 while the keeper is shown. The
		/// claim dialog gets the lighthouse tier reward, the beam turns off if lit, and keeper
		/// clicks stay locked until the lens has flown and the keeper has reacted.
		/// </summary>
		private void LighthouseKeeper_OnKeyTierCompleted(int level, int subLevel, int goldBunch, bool completedKeyTier, ClaimRewards dialog)
		{
			if (completedKeyTier && seaManStatus != SeaManStatus.NotShownYet && level < 10)
			{
				dialog.SetTierReward("LightHouse");
				if (seaManStatus == SeaManStatus.Beam)
				{
					seaManRoot["LightHouseBeam"].RunAnimation("Off");
				}
				lockSeaManButton = true;
				OnAfterGoldReward += delegate
				{
					RunFlyingLens(level, delegate
					{
						tasks.Add(LighthouseKeeperReactsToLensUnlockTask());
					});
				};
			}
		}

		/// <summary>
		/// The lens follows a spline from the level's bullet while the camera tracks it every frame
		/// at min scale. On stop, the caller's handler runs first, because it was subscribed first;
		/// then tracking is removed and the camera zooms to max.
		/// </summary>
		private void RunFlyingLens(int level, Action stopHandler)
		{
			Widget lensGroup = map["LensGroup"];
			SetupSplinyThing(lensGroup, bullets[level].Position);
			lensGroup.RunAnimation("Start");
			UpdateHandler lensUpdateHandler = delegate
			{
				ZoomAndFlyTo(lensGroup["Lens"].Position, MapScaleMin);
			};
			lensGroup.Updated += lensUpdateHandler;
			lensGroup.AnimationStopped += stopHandler;
			lensGroup.AnimationStopped += delegate
			{
				lensGroup.Updated -= lensUpdateHandler;
				ZoomAndFlyTo(lensGroup["Lens"].Position, MapScaleMax);
			};
		}

		/// <summary>
		/// The bubble states depend on whether the status was Beam at the start. The beam part runs
		/// only when the status is Beam.
		/// </summary>
		private IEnumerator<object> LighthouseKeeperReactsToLensUnlockTask()
		{
			bool unlockedLighthouse = seaManStatus == SeaManStatus.Beam;
			lockSeaManButton = false;
			seaManBubbleVisible = true;
			seaManRoot["BubbleGroup"].RunAnimation(unlockedLighthouse ? "Progress" : "BeforeGet");
			seaManRoot["SeaManBubble"].RunAnimation("Show");
			yield return seaManRoot["SeaManBubble"];
			yield return 0.2f;
			seaManRoot["BubbleGroup"].RunAnimation(unlockedLighthouse ? "Done" : "Get");
			if (seaManStatus != SeaManStatus.Beam)
			{
				yield break;
			}
			bool needReopen = true;
			// A keeper click during the beam animation clears needReopen, so that click's toggle
			// is not undone.
			LighthouseTouched = delegate
			{
				needReopen = false;
				LighthouseTouched = null;
			};
			seaManRoot["LightHouseBeam"].RunAnimation("Show");
			yield return seaManRoot["LightHouseBeam"];
			LighthouseTouched = null;
			// If the bubble was closed, it is opened again. If it was left open and untouched, it
			// is closed and reopened so that it shows fresh content.
			if (!seaManBubbleVisible)
			{
				OnLightHouseKeeperClick();
			}
			else if (needReopen)
			{
				OnLightHouseKeeperClick();
				yield return seaManRoot["SeaManBubble"];
				OnLightHouseKeeperClick();
			}
		}

		/// <summary>
		/// Creates the goal only when some of levels 1–10 still lack all coins. Progress is 1 -
		/// missing / 10, so 3 missing levels give 0.7.
		/// </summary>
		private void CreateLensesGoal()
		{
			List<int> list = new List<int>();
			for (int i = 0; i < 10; i++)
			{
				if (GetTier(i) <= levels.GetKeyTier(i))
				{
					list.Add(i);
				}
			}
			if (list.Count > 0)
			{
				Goal goal = goals.CreateGoalCollectible("LightHouse", GetSeaManReward());
				goal.Text = "[360]Get all lenses";
				goal.Progress = 1f - (float)list.Count / 10f;
				int zoomLevelIndex = 0;
				goal.Clicked = delegate
				{
					if (!lockDragging)
					{
						// Each click flies to the next level that still lacks coins, cycling
						// through the list. Clicks are ignored while dragging is locked.
						ZoomAndFlyToFromGoal(bullets[list[(zoomLevelIndex++).Wrap(0, list.Count - 1)]]);
					}
				};
			}
		}

		/// <summary>
		/// Hooks Sydney into the city event pipeline and adds offer events for the map's offers.
		/// </summary>
		public class Events : Map.CityEvents
		{
			public override void CreateEvents()
			{
				// Base events are created before the Sydney roads and offer.
				base.CreateEvents();
				((Sydney)m).CreateSydneyRoads();
				((Sydney)m).CreateSydneyResourceOffers();
			}

			public override List<Map.CityEvents.Info> EnumerateEvents(GameProgress progress)
			{
				// Each added entry gives a level index, completion taken from the accepted offer
				// ids, and the offer button as the hint area.
				List<Map.CityEvents.Info> list = base.EnumerateEvents(progress);
				list.AddRange(new Map.CityEvents.Info[]
				{
					new Map.CityEvents.Info
					{
						LevelIndex = 15,
						Completed = progress.AcceptedMapOffers.Contains("SydneyBuilderOffer"),
						HintArea = map.FindSafe("BuilderOffer", "ScientistBtn")
					},
					new Map.CityEvents.Info
					{
						LevelIndex = 27,
						Completed = progress.AcceptedMapOffers.Contains("SydneyScientistOffer"),
						HintArea = map.FindSafe("ScientistOffer", "ScientistBtn")
					}
				});
				return list;
			}
		}
	}
}
