/*
 * Builds the interactive parts of a city map dialog: resources that drop, bounce and then fly into
 * a shared container; the secondary-level cards along the level path; hints that fly the camera to
 * levels not yet reached; and key buildings with their build buttons and goals. The setup methods
 * first pad the saved city data lists to the counts in the city config. They then set up each
 * widget by index, choosing its state from recorded level counts, key-building flags and card
 * status, and registering goals and click handlers. Several steps run as coroutines on tasks or
 * workflow and wait for flyingToViewTarget or the active tutorial dialog before acting.
 * SetMapProgress sets usingMapProgressInsteadOfCityBlocks, which SetupKeyBuilding reads to decide
 * whether CityBlock widgets are used, so its effect depends on running first.
 */
using System;
using Lime;
using System.Collections.Generic;
using System.Linq;
using Tangerine.Core;
using Match.Common.City.Puzzle2;
using Match.Tournament;

namespace Match.ScreensAndDialogs.Map
{
	public partial class Map : Dialog, IMapInternalsForTournament
	{
		/// <summary>
		/// Spawns drop copies of the resource in dropLayer and gives each a small physics
		/// simulation in its Updating handler. After more than four bounces and a short random
		/// delay, each copy hands off to FlyResource in flyingResourcesContainer space. resDropping
		/// stays true until every flight's completion callback has run.
		/// </summary>
		protected void DropResourcesHelper(Widget dropLayer, int drop, FlyResourceType resourceType)
		{
			// Cashback uses a clone of an animated template. The other listed types use a static
			// texture, so for any listed type exactly one of these two ends up set.
			ITexture texture = null;
			Widget template = null;
			if (resourceType == FlyResourceType.Cashback)
			{
				template = ((Widget)cityStuff)["SpinningCoin"];
			}
			else if (resourceType == FlyResourceType.Science)
			{
				texture = new SerializableTexture("Shell/Ui/Marbles/Marble07");
			}
			else if (resourceType == FlyResourceType.Tech)
			{
				texture = new SerializableTexture("Shell/Ui/Marbles/Marble01");
			}
			else if (resourceType == FlyResourceType.Art)
			{
				texture = new SerializableTexture("Shell/Ui/Marbles/Marble04");
			}
			else if (resourceType == FlyResourceType.GreenGem)
			{
				texture = new SerializableTexture("Shell/Ui/Marbles/GreenGem");
			}
			else if (resourceType == FlyResourceType.Tournament)
			{
				texture = new SerializableTexture("Shell/Ui/GummyTournament/Line");
			}

			if (resourceType == FlyResourceType.Cashback)
			{
				The.SoundManager.PlaySound("CoinsLighthouse");
			}
			else
			{
				The.SoundManager.PlaySound("ResourcesOut", null, 0, 50, 1f, 0.5f);
			}
			// unfinished counts drops whose flight has not completed. It goes up once per spawned
			// copy and down in each FlyResource callback. With drop 0 the loop never runs and
			// resDropping is false at once.
			var unfinished = 0;
			this.resDropping = drop > 0;
			for (int i = 0; i < drop; i++)
			{
				Widget image;
				// Each closure keeps its own index for the suck sound, clamped to 1..15. For
				// example, the 20th drop (i = 19) plays Suck15.
				var localI = i;
				if (texture != null)
				{
					var scale = Mathf.RandomFloat(0.7f, 0.8f);
					image = new Image(texture)
					{
						Pivot = Vector2.Half,
						Size = (Vector2)texture.ImageSize,
						Scale = new Vector2(scale, scale),
					};
					if (resourceType == FlyResourceType.Tournament)
					{
						image.Size *= 0.5f;
					}
				}
				else
				{
					image = template.DeepCloneFast() as Widget;
					image.RunAnimation("Start");
				}
				// Starts near 40% of the layer size on each axis, with random jitter of ±30
				// horizontally and ±20 vertically.
				var pos = dropLayer.Size * new Vector2(0.4f, 0.4f) + new Vector2(Mathf.RandomFloat(-30, 30), Mathf.RandomFloat(-20, 20));
				image.Position = pos;
				dropLayer.Nodes.Insert(0, image);
				var bounces = 0;
				// Because velocity.Y -= g * delta with g = -700, Y velocity grows by 700 per
				// second, so objects fall toward larger Y. The initial Y velocity of -250..-550
				// throws them up first, and ground lies 50..200 below the start.
				var g = -700f;
				var e = 0.7f;
				var r = -0.4f;
				var timeBeforeCollect = Mathf.RandomFloat(0.3f, 0.5f);
				var velocity = new Vector2(Mathf.RandomFloat(-120, 120), Mathf.RandomFloat(-550, -250));
				var ground = pos.Y + Mathf.RandomFloat(50, 200);
				image.Updating += delta =>
				{
					velocity.Y -= g * delta;
					pos += velocity * delta;
					// A landing counts only while moving toward the ground. X speed keeps 70% and
					// Y speed reverses at 40%, so hitting the ground at 500 sends the object back
					// up at 200, then 80 on the next bounce.
					if (pos.Y > ground && velocity.Y > 0)
					{
						pos.Y = ground;
						velocity *= new Vector2(e, r);
						bounces++;
					}
					image.Position = pos;

					// The countdown starts only after the fifth bounce. Because the timer ends at
					// or below zero, the hand-off below runs once per copy.
					if (bounces > 4 && timeBeforeCollect > 0)
					{
						timeBeforeCollect -= delta;
						if (timeBeforeCollect <= 0)
						{
							// pos is mapped into the container's space. With the translation
							// zeroed, transition * Vector2.One carries only the layer's scale and
							// rotation relative to the container into FlyResource.
							var transition = dropLayer.CalcTransitionToSpaceOf(flyingResourcesContainer);
							pos = transition * pos;
							transition.T = Vector2.Zero;
							FlyResource(pos, transition * Vector2.One, resourceType, () =>
							{
								The.SoundManager.PlaySound($"ResourcesSuckIn/Suck{Mathf.Clamp(localI + 1, 1, 15)}", null, 0, 50, 1f, 0.5f);
								resDropping = --unfinished > 0;
							});
							image.Unlink();
						}
					}
				};
				unfinished++;
			}
		}

		/// <summary>
		/// Pads cityData.SecondaryLevels with fresh entries until it matches ExtraLevels, so both
		/// lists can be indexed by the same id, then sets up every configured card at once.
		/// </summary>
		void CreateSecondaryLevels(HashSet<Widget> culledWidgets)
		{
			var needed = cityConfig.ExtraLevels.Count;
			while (cityData.SecondaryLevels.Count < needed)
			{
				cityData.SecondaryLevels.Add(new SecondaryLevel());
			}
			for (var i = 0; i < needed; i++)
			{
				SetupSecondaryLevel(i, culledWidgets: culledWidgets);
			}
		}

		/// <summary>
		/// Does the same as CreateSecondaryLevels but yields after each card, spreading the setup
		/// over several updates.
		/// </summary>
		private IEnumerator<object> CreateSecondaryLevelsTask(HashSet<Widget> culledWidgets)
		{
			var needed = cityConfig.ExtraLevels.Count;
			while (cityData.SecondaryLevels.Count < needed)
			{
				cityData.SecondaryLevels.Add(new SecondaryLevel());
			}
			for (var i = 0; i < needed; i++)
			{
				SetupSecondaryLevel(i, culledWidgets: culledWidgets);
				yield return 0;
			}
		}

		/// <summary>
		/// Gathers every incomplete main-path bullet up to and including level, plus the incomplete
		/// branch bullets of that level. It returns null when none exist, so callers get no
		/// handler. The returned action zooms to finalWidget, shows tutorial text and spins the
		/// gathered bullets other than the current level's.
		/// </summary>
		protected Action CreateUnreachedThingClickHandler(int level, Widget finalWidget)
		{
			var highlightButtons = new List<Widget>();
			int currentLevelIndex = -1;
			int finalWidgetIdx = -1;
			// Example: level 12 where levels 0..9 are completed, 10 is current and 11 and 12 are
			// not. The list becomes bullets 10, 11, 12, and currentLevelIndex is 0, so bullet 10
			// is not spun.
			for (int l = 0; l <= level; l++)
			{
				if (!cityData.IsLevelCompleted(l) && l < this.allBullets.Count)
				{
					highlightButtons.Add(this.allBullets[l]);
					if (cityData.IsLevelCurrent(l))
					{
						currentLevelIndex = highlightButtons.Count - 1;
					}
				}
			}

			// When level has no branch, TryGetValue leaves branchLength at 0, which later picks
			// the plain "Play at level" text.
			int branchLength;
			if (branches.TryGetValue(level, out branchLength))
			{
				for (int b = 0; b < branchLength; b++)
				{
					if (
						!cityData.IsLevelCompleted(level, b) &&
						allBranchBullets.TryGetValue(level, out var branchBullets) &&
						b < branchBullets.Count
					) {
						highlightButtons.Add(branchBullets[b]);
					}
				}
			}
			if (highlightButtons.Count > 0)
			{
				return () =>
				{
					var zoom = MapScaleMax;
					// Aims the camera below the target by 30 units per zoom step of the maximum
					// scale.
					var offset = new Vector2(0, zoom * 30);
					ZoomAndFlyTo(finalWidget.CalcPositionInSpaceOf(this.map) + offset, zoom);
					var tutData = new Tutorial.TutorialData();
					// Levels are shown 1-based, so level 12 appears as "level 13".
					tutData.Text = branchLength > 0
						? "[5762]Play through the side path at level {0}".Localize((level + 1))
						: "[15021]Play at level {0}".Localize((level + 1));
					var td = NewTutorialDialog(tutData, city);

					var bulletGroupsToAnimate = new List<Node>();
					for (int b = 0; b < highlightButtons.Count; b++)
					{
						if (b != finalWidgetIdx && b != currentLevelIndex)
						{
							UnwrapFromViewCuller(highlightButtons[b]);
							var bulletsGroup = highlightButtons[b].TryFindNode("BulletGroup");
							if (bulletsGroup != null)
							{
								bulletGroupsToAnimate.Add(bulletsGroup);
							}
						}
					}
					if (bulletGroupsToAnimate.Count > 0)
					{
						tasks.Add(RunBulletRotateEffect(bulletGroupsToAnimate, td));
					}
				};
			}
			return null;
		}

		/// <summary>
		/// Waits until the camera flight ends, then loops for as long as the dialog it was started
		/// with is still the current tutorial instance. Each pass spins each group 0.2 s apart,
		/// with a scale pulse on its parent, then pauses 1.5 s. A group at frame 0 or already in
		/// AttentionSpin plays AttentionSpin again; any other group plays JustRotate.
		/// </summary>
		private IEnumerator<object> RunBulletRotateEffect(List<Node> bulletGroupsToAnimate, TutorialDialog activeTutorialDialog)
		{
			while (flyingToViewTarget)
			{
				yield return 0;
			}
			while (TutorialDialog.Instance == activeTutorialDialog)
			{
				foreach (var bullet in bulletGroupsToAnimate)
				{
					var isAttention = bullet.AnimationFrame == 0 || bullet.CurrentAnimation == "AttentionSpin";
					bullet.TryRunAnimation(isAttention ? "AttentionSpin" : "JustRotate");
					tasks.Add(Toolbox.ScaleInOut(bullet.Parent as Widget));
					yield return .2f;
				}
				yield return 1.5f;
			}
		}

		private void SetupSecondaryLevel(int id, HashSet<Widget> culledWidgets)
		{
			var levelCount = cityData.Levels.Count;
			// Config levels are 1-based and widget names use the 1-based number, while level here
			// is 0-based.
			var level = cityConfig.ExtraLevels[id].Level - 1;
			var status = cityData.SecondaryLevels[id].Status;

			var widget = map["SecondGoal_" + (level + 1)];
			if (city == City.Sydney)
			{
				widget["CardHolder/GreenGemIndication"].Layer = 4;
			}
			var ex = cityConfig.ExtraLevels[id];
			// Widgets already listed in culledWidgets are not wrapped in a view culler again here.
			if (!culledWidgets.Contains(widget))
			{
				var radius = 400;
				if (city == City.Halloween2018)
				{
					radius = 900;
				}
				WrapInViewCuller(widget, radius);
			}
			var so = widget["Scientist"];
			// The comparison uses enum order, so every city declared before Bangkok gets a fresh
			// character clone even when the slot already has nodes.
			if (so.Nodes.Count == 0 || city < City.Bangkok)
			{
				var c = allChars.DeepCloneFast<Widget>();
				if (city.UsingNewLVLRotation())
				{
					var configs = city.GetSOConfigs();
					if (!c.TryRunAnimation(configs[id].Character))
						Lime.Logger.Warn("Couldn't run character animation in SO container on map: " + configs[id].Character);
				}
				else
				{
					c.RunAnimation(city.ConvertLegacySecretaryOverrides(levels.tier[3][id].secretaryOverride));
				}
				c.PushToNode(so);
				c.Size = so.Size;
				c.Position = Vector2.Zero;
				c.Anchors = Anchors.All;
			}
			// The card image path ends with the 1-based level, so index 24 loads image 25 from the
			// city's folder.
			var texture = new SerializableTexture(city.CardMapImagesFolder() + (level + 1));
			foreach (var placeholder in widget.DescendantsOf<Image>("CardPlaceholder"))
			{
				placeholder.Texture = texture;
			}

			List<NameValuePair<int>> resources = null;
			// Rewards come from the config first, then from resources saved for this card, and
			// last from tier-3 level info.
			resources = cityConfig.ExtraLevels[id].GetRewardResources();

			if (resources.Count == 0)
			{
				resources = cityData.SecondaryLevels[id].GetCollectedResources();

				if (resources.Count == 0)
				{
					var linfo = levels.tier[3][id];
					var resMap = new int[]
					{
						The.Config.ResourceLevel1Cost,
						The.Config.ResourceLevel2Cost,
						The.Config.ResourceLevel3Cost
					};
					// Each flagged resource counts as its cost level divided by the level-1 cost,
					// using integer division. For example, if the level-2 cost were twice the
					// level-1 cost, a scienceLevel of 1 would give 2 science.
					resources = Toolbox.MakeResourcePairs(
						linfo.HasScienceResource ? resMap[linfo.scienceLevel] / resMap[0] : 0,
						linfo.HasTechResource ? resMap[linfo.engineeringLevel] / resMap[0] : 0,
						linfo.HasArtResource ? resMap[linfo.aestheticsLevel] / resMap[0] : 0,
						0, 0
					);
				}
			}

			// The gem indicator shows only when there are rewards. It fills Ico/1, Ico/2 and so on
			// until a slot is missing, then plays "Res" plus the number of slots filled.
			var gemIndication = widget.TryFind<Widget>("GreenGemIndication");
			if (gemIndication != null)
			{
				gemIndication.Visible = resources.Count > 0;
				if (gemIndication.Visible)
				{
					gemIndication["ResGemBig2"].Visible = ex.GivesGems != 0;
					int resCount = 0;
					for (int i = 0; i < resources.Count; i++)
					{
						var indication = gemIndication.TryFind<Widget>("Ico/" + (i + 1));
						if (indication == null) break;
						indication.RunAnimation(resources[i].Name);
						resCount++;
					}
					if (resCount > 0)
					{
						gemIndication["Ico"].RunAnimation("Res" + resCount);
					}
				}
			}

			var icon = widget.TryFindNode("ResourceIco");
			if (icon != null)
			{
				if (resources.Count > 0)
				{
					// The ResourceIco group has room for at most three rewards. With four or more
					// it only logs and leaves the icon unchanged.
					if (resources.Count < 4)
					{
						for (int i = 0; i < resources.Count; i++)
						{
							icon.FindNode("Ico" + (i + 1)).RunAnimation(resources[i].Name);
						}
						icon.RunAnimation("" + resources.Count);
					}
					else
					{
						Lime.Logger.Write(LogLevel.Warning, "More than three resources given as reward in card at level {0}", (level + 1).ToString());
					}
				}
			}
			else
			{
				Lime.Logger.Write(LogLevel.Warning, "No 'ResourceIco' group in map card for level {0}", (level + 1).ToString());
			}

			// level / 10 * 10 is the first level of its block of ten, so level 24 gives 20. With
			// fewer than 20 levels recorded the card plays UnWach; with exactly 20 it gets a real
			// state.
			if (levelCount < level / 10 * 10)
			{
				widget.RunAnimation("UnWach");
			}
			else
			{
				// The card counts as in progress once its level is recorded. If that level has a
				// branch, the branch must also be fully recorded, or the card is treated as not
				// yet reached.
				var inProgress = levelCount > level;
				if (inProgress && branches.TryGetValue(level, out var possibleBranchLength))
				{
					var branchLevels = cityData.Levels[level].BranchLevels;
					if (branchLevels == null || branchLevels.Count < possibleBranchLength)
					{
						inProgress = false;
					}
				}
				if (status == SecondaryLevelStatus.Locked)
				{
					// kb is the key building that gates this block. Level 24 gives kb 2, so key
					// building 1 must be constructed; SydneyNew shifts this by one, and kb 0 needs
					// nothing.
					var kb = level / 10;
					if (city.IsSydneyNew()) ++kb;
					var kbAvailable = kb == 0 || cityData.IsKeyBuildingConstructed(kb - 1);
					if (inProgress)
					{
						widget.RunAnimation("ScientistNormal");
						WidgetExtensions.DraggableClicked(widget["ScientistBtn"], SecondaryLevelFromGoalClickHandler);

						var g = goals.CreateGoal(0, "SO");
						g.Slot.RunAnimation("Def");
						g.Text = "[366]Help citizen at level {0}".Localize((level + 1));
						g.Clicked = InvokeSecondaryLevelMenu;
						SetupSecondaryLevelGoalReward(g, id, resources);
					}
					else if (kbAvailable)
					{
						widget.RunAnimation("ScientistNormal");
						WidgetExtensions.DraggableClicked(widget["ScientistBtn"], CreateUnreachedThingClickHandler(level, widget["ScientistBtn"]));
					}
					else
					{
						UnwrapFromViewCuller(widget);
						widget.RunAnimation("UnWach");
						// Hidden until key building kb - 1 is built. The handler restores culling
						// and the Normal state, and returns true only for that building.
						this.OnAfterKeyBuildingContructed += (int buildingId) =>
						{
							if (buildingId == kb - 1)
							{
								WrapInViewCuller(widget);
								widget.RunAnimation("Normal");
								return true;
							}
							return false;
						};
					}
				}
				else if (status == SecondaryLevelStatus.Unlocked)
				{
					// A card unlocked just now plays ScientistHide and runs OnSeformer when the
					// animation stops. Other unlocked cards show at rest.
					if (unlockedNewCard == id)
					{
						widget.RunAnimation("ScientistHide");
						widget.AnimationStopped += OnSeformer;
					}
					else
					{
						widget.RunAnimation("CardNormal");
					}
					var goal = goals.CreateGoal(0f, "SO");
					goal.Slot.RunAnimation("PlayCard");
					goal.Text = "[367]Play card at level {0}".Localize((level + 1));
					goal.Clicked = PlaySecondaryLevelGoalClickHandler;
					SetupSecondaryLevelGoalReward(goal, id, resources);
					WidgetExtensions.DraggableClicked(widget["Cardbtn"], OpenSecondaryLevelHandler);
				}
				else
				{
					// Any status other than Locked or Unlocked shows the completed card.
					widget.RunAnimation("ComplitCard");
				}
			}
		}

		/// <summary>
		///	id -- id of card
		///	level -- number of reached card
		/// </summary>
		protected virtual void OnCardActivated(int id, int level)
		{
			// When KBUpgrades is null no follow-up is scheduled.
			if (KBUpgrades == null)
			{
				return;
			}
			Root.Tasks.Add(AfterCardActivatedTask(id, level));
		}

		private IEnumerator<object> AfterCardActivatedTask(int id, int level)
		{
			// Only a card whose id matches an upgrade's Item2 triggers the camera move.
			var upgradeInfo = KBUpgrades.FirstOrDefault(t => t.Item2 == id);
			if (upgradeInfo == null)
			{
				yield break;
			}
			Widget upgrade;

			// Minsk looks up the cached widget whose Id equals the upgrade's Item1. Other cities
			// take the most recent upgrade, so with 3 upgrades index 2 is used.
			if (city == City.Minsk)
			{
				upgrade = kbUpgradeWidgetsCache.FirstOrDefault(w => w.Id == upgradeInfo.Item1);
			}
			else
			{
				upgrade = kbUpgradeWidgetsCache[CalcNumberOfUpgrades() - 1];
			}

			// Waits 2 s, then until popups are allowed and no flight is running, flies to the
			// upgrade, and plays Show only once that flight ends.
			yield return 2f;
			while (!CanShowPopups() || flyingToViewTarget)
			{
				yield return null;
			}

			ZoomAndFlyTo(upgrade.CalcPositionInSpaceOf(map["Map"]));

			while (flyingToViewTarget)
			{
				yield return null;
			}

			upgrade.RunAnimation("Show");
		}

		/// <summary>
		/// Empty resources fall back to one unit of each resource flagged in tier-3 info; this
		/// replacement stays local to this method. The reward animation name is the count clamped
		/// to 1..3, so zero rewards play "1" and five play "3".
		/// </summary>
		private void SetupSecondaryLevelGoalReward(Goal goal, int id, List<NameValuePair<int>> resources)
		{
			if (resources.Count == 0)
			{
				var linfo = levels.tier[3][id];
				resources = Toolbox.MakeResourcePairs(linfo.HasScienceResource ? 1 : 0, linfo.HasTechResource ? 1 : 0, linfo.HasArtResource ? 1 : 0, 0, 0);
			}

			var reward = goal.Slot["Reward"];
			for (int i = 0; i < resources.Count; ++i)
			{
				var resource = reward.TryFindNode("GetResource" + (i + 1));
				if (resource != null)
				{
					resource.RunAnimation(resources[i].Name);
				}
			}
			reward.RunAnimation(resources.Count.Clamp(1, 3).ToString());
		}

		/// <summary>
		/// Returns false, leaving city blocks in use, unless the Common node exists with markers
		/// "0" through kbCount, which is kbCount + 1 markers. Missing transition markers only log a
		/// warning.
		/// </summary>
		private bool SetMapProgress(Widget mapInner)
		{
			Node commonAnim = mapInner.TryFindNode("Common");
			if (commonAnim == null)
			{
				return false;
			}
			int kbCount = cityConfig.KeyBuildings.Count;
			for (int i = 0; i <= kbCount; i++)
			{
				var wkMarker = commonAnim.Markers.TryFind(i.ToString());
				if (wkMarker == null)
				{
					return false;
				}
			}
			for (int i = 0; i < kbCount; i++)
			{
				string transitionName = $"{i}to{i + 1}";
				var wkTransitionMarker = commonAnim.Markers.TryFind(transitionName);
				if (wkTransitionMarker == null)
				{
					Lime.Logger.Write(LogLevel.Warning, "Marker {0} is missing in Common group. Game will crash after KB construction!", transitionName);
				}
			}
			// mapFilledPart is the number of built key buildings. For Las Vegas it is the last
			// available index, minus one when that building's announcement state is not 1; a
			// result of -1 plays no marker.
			var mapFilledPart = cityData.KeyBuildings.Count(b => b);
			if (city == City.LasVegas)
			{
				var lvConfig = CityConfigs.GetLVConfig();
				mapFilledPart = lvConfig.GetLastAvaiableKBIndex();
				if (The.Progress.LVKBAnnouncementState[mapFilledPart] != 1)
				{
					mapFilledPart--;
				}
			}
			// Plays each marker in turn, advancing 0.05 s after each. For example, 2 built
			// buildings play "0", "1", "2", leaving the map on marker 2.
			for (int i = 0; i <= mapFilledPart; i++)
			{
				commonAnim.RunAnimation(i.ToString());
				commonAnim.Update(0.05f);
			}
			this.usingMapProgressInsteadOfCityBlocks = true;
			return true;
		}

		/// <summary>
		/// Pads KeyBuildings with false, then passes each building the last level of its block of
		/// ten: index 0 gets 9 and index 1 gets 19. SydneyNew starts one block earlier, so building
		/// 0 gets -1.
		/// </summary>
		private void CreateKeyBuildings()
		{
			var needed = cityConfig.KeyBuildings.Count;
			while (cityData.KeyBuildings.Count < needed)
			{
				cityData.KeyBuildings.Add(false);
			}
			var idx = city.IsSydneyNew() ? -1 : 0;
			for (int i = 0; i < needed; i++)
			{
				var lev = idx * 10 + 9;
				SetupKeyBuilding(i, lev);
				++idx;
			}
		}

		/// <summary>
		/// Ignored while closing or when CheckVacationIsOver returns true. Custom handlers, cast to
		/// Func&lt;int, bool&gt;, run in order until one returns true; if none does, the building
		/// info dialog opens and refreshes money and resources through its callback.
		/// </summary>
		private void KeyBuildingClick(int id)
		{
			if (closing || CheckVacationIsOver())
			{
				return;
			}

			var handled = false;
			if (CustomKeyBuildingClick != null)
			{
				foreach (var handler in CustomKeyBuildingClick.GetInvocationList())
				{
					if (((Func<int, bool>)handler)(id))
					{
						handled = true;
						break;
					}
				}
			}

			if (!handled)
			{
				childDialog = new BuildingInfoNew(city, id, () => RefreshMoneyAndResources());
			}
		}

		internal void CreateKBOpenPassportGoalIfNeeded(int kbId)
		{
			// claimKbStampGoalExists allows at most one claim-stamp goal, and only for a fully
			// constructed building in a non-mutable city whose stamp is unclaimed while the
			// passport is available.
			if (!city.IsMutableCity() && Toolbox.IsPassportAvailable() && !claimKbStampGoalExists && !cityData.IsKeyBuildingStampClaimed(kbId) && CityTools.IsKeybuildingFullyConstructed(city, kbId))
			{
				var goal = goals.CreateGoal(0f, "BuildKB");
				goal.Slot.RunAnimation("Claim");
				goal.Clicked = OpenPassportAtThisCity;
				goal.Slot.Id = "BuildKBPassport";
				claimKbStampGoalExists = true;
			}
		}

		/// <summary>
		/// Clones the resource button animation in front of buildAnim at double scale; Johannesburg
		/// divides by 1.6, giving 1.25. On a first sighting it plays Show, and the Updating handler
		/// freezes it while another dialog is on top. The handler flies the camera there once, the
		/// first time this dialog is on top, and queues the helper text once after the animation
		/// stops. A click detaches the handler, resumes Normal and cancels the helper.
		/// </summary>
		private Widget SetupKeyBuilding_CreateBuildButton(int id, Widget buildAnim, Vector2 position, bool seeFirstTime)
		{
			var ani = (cityStuff["BtnResourseAni"]).DeepCloneFast() as Widget;
			var button = ani["BtnResourse"];
			button.Id += "_" + id;
			ani.Layer = 8;
			ani.InsertBefore(buildAnim);
			ani.Position = position;
			ani.Scale = new Vector2(2, 2);
			if (city == City.Johannesburg)
			{
				ani.Scale /= new Vector2(1.6f);
			}
			ani.RunAnimation(seeFirstTime ? "Show" : "Normal");
			if (seeFirstTime)
			{
				var onTop = false;
				var showHelper = true;
				var flown = false;
				UpdateHandler update = null;
				update = delta =>
				{
					if (!ani.IsStopped)
					{
						if (IsTopDialog())
						{
							ani.AnimationSpeed = 1f;
							if (!onTop)
							{
								if (!flown)
								{
									ZoomAndFlyTo(ani, MapScaleMax);
									flown = true;
								}
								onTop = true;
							}
						}
						else
						{
							ani.AnimationSpeed = 0f;
							onTop = false;
						}
					}
					else
					{
						if (showHelper)
						{
							showHelper = false;
							workflow.Add(ShowHelperKeyBuildingTextTask(id, buildAnim, false));
						}
					}
				};
				ani.Updating += update;
				button.Clicked += () =>
				{
					ani.Updating -= update;
					ani.AnimationSpeed = 1f;
					ani.RunAnimation("Normal");
					showHelper = false;
				};
			}
			(button as Button).Draggable = true;
			return button;
		}

		/// <summary>
		/// When the map has no internal animation, loads the Sydney building scene for the 1-based
		/// id and inserts its animation after pic, if pic is present.
		/// </summary>
		protected Widget GetKeyBuildingAnim(int id, Widget pic, Node internalBuildingAnim)
		{
			if (internalBuildingAnim == null)
			{
				var container = new Frame($"Game/Levels/Sydney/Building{id + 1}.scene");
				var buildingAnim = container[$"Building_{id + 1}Ani"];
				if (pic != null)
				{
					buildingAnim.InsertAfter(pic);
				}
				return buildingAnim;
			}
			return internalBuildingAnim as Widget;
		}

		protected virtual void HandleBuiltKBInitialization(int id, Widget widget)
		{
		}

		protected virtual void SetupKeyBuilding(int id, int level)
		{
			// Arrival popup in Sydney is shown before KB1 levels were completed
			var built = cityData.KeyBuildings[id];
			// When KB0 is forced to built for this arrival type, its description buttons get no
			// click handler below.
			bool skipFlyingToKb0ForSydneyLater = false;
			if (city == City.Sydney && id == 0 && (this as SydneyNew).ArrivalType == SydneyNew.SydneyArrivalType.WithoutKB0)
			{
				built = true;
				skipFlyingToKb0ForSydneyLater = true;
			}

			var levelCount = cityData.Levels.Count;
			if (city.IsSydneyNew())
			{
				// Adding 10 moves SydneyNew one block ahead. With 25 levels, current is 3 there
				// and 2 elsewhere; ids below current have finished levels, and id == current is
				// the block being played.
				levelCount += 10;
			}
			var current = levelCount / 10;
			bool levelFinished = id < current;
			bool analizedLevel = id == current;
			var pic = map.TryFind<Widget>("Build{0}".Fmt(id + 1));
			var anim = map["Locked{0}".Fmt(id + 1)];
			var descBtns = new List<Widget>();
			// Uses either a single BuildBtn{n} or numbered BuildBtn{n}_1 to BuildBtn{n}_4,
			// stopping at the first missing one.
			var descBtn = map.TryFind<Widget>(string.Format("BuildBtn{0}", id + 1));
			if (descBtn == null)
			{
				for (int i = 1; i < 5; i++)
				{
					var btn = map.TryFind<Widget>(string.Format("BuildBtn{0}_{1}", id + 1, i));
					if (btn == null) break;
					descBtns.Add(btn);
				}
			}
			else
			{
				descBtns.Add(descBtn);
			}

			Widget cityBlockAni = null;
			float cityBlockAni_AdditionalScale = 1.0f;
			// Old Sydney uses children of BlocksAni. Other cities use CityBlock{n} only when
			// SetMapProgress has not taken over; otherwise cityBlockAni stays null.
			bool sydneyBefore = city == City.Sydney && !Toolbox.UsingSydneyNew;
			if (sydneyBefore)
			{
				cityBlockAni = map["BlocksAni"][(id + 1).ToString()];
			}
			else if (!usingMapProgressInsteadOfCityBlocks)
			{
				cityBlockAni = map[$"CityBlock{id + 1}"];
			}
			Node internalBuildingAnim = map.TryFindNode($"Building_{id + 1}Ani");

			if (!skipFlyingToKb0ForSydneyLater)
			{
				foreach (var descBtn_ in descBtns)
				{
					WidgetExtensions.DraggableClicked(descBtn_, () => KeyBuildingClick(id));
				}
			}

			if (pic != null)
			{
				pic.Visible = false;
			}
			if (built)
			{
				anim.Unlink();
				if (cityBlockAni != null)
				{
					cityBlockAni.RunAnimation("Unlock");
					WrapInViewCuller(cityBlockAni).ScaleTo(cityBlockAni_AdditionalScale);
				}
				bool handledCustom = false;
				// Custom setup handlers are consulted only when an internal animation exists, and
				// run in order until one returns true.
				if (CustomBuiltKeyBuildingSetup != null && internalBuildingAnim != null)
				{
					foreach (var handler in CustomBuiltKeyBuildingSetup.GetInvocationList())
					{
						if (((Func<int, Node, bool>)handler)(id, internalBuildingAnim))
						{
							handledCustom = true;
							break;
						}
					}
				}
				if (!handledCustom)
				{
					// Without a "Built" animation, falls back to the static picture, and the
					// internal animation is hidden for cities using the new animation or removed
					// otherwise.
					if (internalBuildingAnim == null || !internalBuildingAnim.TryRunAnimation("Built"))
					{
						if (pic != null)
						{
							pic.Visible = true;
							pic.TryRunAnimation("Start");
							WrapInViewCuller(pic);
						}
						if (internalBuildingAnim != null)
						{
							if (CityExtensions.UsingNewKeyBuildingAnimation(city))
							{
								internalBuildingAnim.AsWidget.Visible = false;
							}
							else
							{
								internalBuildingAnim.Unlink();
							}
						}
					}
				}

				HandleBuiltKBInitialization(id, internalBuildingAnim?.AsWidget);

				CreateKBOpenPassportGoalIfNeeded(id);
			}
			else if (levelFinished)
			{
				// Buildings are set up in ascending id, so this keeps the lowest unbuilt id whose
				// levels are finished.
				if (firstNotBuiltKeyBuildingId == -1)
				{
					firstNotBuiltKeyBuildingId = id;
				}
				if (!CityExtensions.UsingNewKeyBuildingAnimation(city))
				{
					anim.Visible = false;
				}
				foreach (var descBtn_ in descBtns)
				{
					descBtn_.Visible = false;
				}
				var buildAnim = GetKeyBuildingAnim(id, pic, internalBuildingAnim);
				// First sighting means no branch progress advanced and this block's last level is
				// the last one recorded, for example building 1 (level 19) with 20 levels.
				// Otherwise the helper text is queued now; in SydneyNew that happens only after
				// the arrival is shown.
				var seeFirstTime = progressAdvancedBranch == -1 && level == cityData.Levels.Count - 1;
				var button = SetupKeyBuilding_CreateBuildButton(id, buildAnim, buildAnim.Position, seeFirstTime);
				if (!seeFirstTime)
				{
					if (!city.IsSydneyNew() || cityData.ArrivalShown)
					{
						workflow.Add(ShowHelperKeyBuildingTextTask(id, buildAnim, false));
					}
				}
				var delay = 0f;
				// A null result counts like false: the goal appears with no delay, and only a true
				// result delays it by 8 s.
				var buildCost = IsEnoughResourcesToBuildKb(id);
				if (buildCost != null && buildCost.Value)
				{
					delay = 8f;
				}
				var goal = goals.CreateGoal(delay, "BuildKB");
				goal.Text = "[368]Build {0}".Localize(CityExtensions.KeyBuildingName(city, id).LocalizeAndApplyBracketsWithText());
				if (city == City.Sydney && id == 8 && AssetsBundle.CurrentLanguage == "RU")
				{
					((SimpleText)goal.Slot["GoalText"]).FontHeight -= 2f;
				}
				goal.Clicked = () =>
				{
					buildKbGoalWasClicked = true;
					goals.Opened = false;
					ZoomAndFlyToFromGoal(buildAnim);
				};
				// The build task receives the button, goal, block and description buttons so it
				// can update them all once construction starts.
				button.Clicked += () =>
				{
					tasks.Add(SetupKeyBuilding_BuildButtonClick(button, id, buildAnim, cityBlockAni, goal, descBtns));
				};
			}
			else
			{
				// In the locked state the lock animation shows only for the block being played,
				// and the internal building animation is removed.
				anim.Visible = analizedLevel;
				foreach (var descBtn_ in descBtns)
				{
					descBtn_.Visible = false;
				}
				WrapInViewCuller(anim);
				if (cityBlockAni != null)
				{
					cityBlockAni.RunAnimation("Locked");
					WrapInViewCuller(cityBlockAni).ScaleTo(cityBlockAni_AdditionalScale);
				}
				if (internalBuildingAnim != null)
				{
					internalBuildingAnim.Unlink();
				}
			}
			// Runs after each building's setup, whichever state it took.
			UpdateKeyBuildingHintState();
		}
	}
}
