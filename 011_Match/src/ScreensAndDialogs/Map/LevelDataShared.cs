/*
 * Holds per-level reward tallies and drives the map's slide-out goals panel. MapGoals clones goal
 * slots from templates found under the panel root, gives each a numeric priority, and sizes and
 * sorts the scrolling list in Resize. Each Goal wraps one cloned slot widget and exposes its text,
 * button action and progress bar. A per-frame Updating handler shows the list frame only while the
 * panel is open and switches the highlight flashing, which also moves the "BuildKB" goal between
 * priorities. PositionalSound plays one looping ambient effect whose volume follows a listener
 * point's distance from a set of marker widgets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	public class Rewards
	{
		public bool IsHard;
		public bool BuildingRushMultiplierApplied;
		public float BuildingRushMultiplier;
		public bool MagicHatMultiplierApplied;
		public int MagicHatMultiplier;
		public int TravelJarCoins;
		public int RewardedVideoPercentageBonus;
		public int RewardedVideoFixedGoldBonus;
		public int goldBunch;
		public int attempts;
		public int gotArt;
		public int gotTech;
		public int gotSci;
		public DailyEvent dailyEvent;
		public int level;
		public int subLevel;
		public PowerUpType? powerUp;
		public int powerUpAmount;
		public BoosterType? presentedBooster;
		public int TournamentScore;
		public int CommunityGoalContribution;
		public bool SurpriseRewardRecieved;
		public int MarbleEventMarblesCount;
		public int DecorativeEventItemsCount;
		public int DecorativeEventLiteItemsCount;
		public int EoCTournamentScoresCount;
		public int TeamTournamentScore;
		public int BingoBalls;
		public int CascadeEventScoresCount;
		public int TicketManiaItemsCount;
		public int TravelPassItemsCount;

		public float ResourceBoosterMultiplier;
		public Rewards ResourceBoosterRewards;

		/// <summary>
		/// Only gold, the three resources and the daily event count here, so a Rewards with just
		/// tournament or event counters still reports empty.
		/// </summary>
		public bool AreEmpty()
		{
			return
				goldBunch == 0 &&
				gotArt == 0 &&
				gotTech == 0 &&
				gotSci == 0 &&
				dailyEvent == null;
		}

		public Rewards Clone()
		{
			// MemberwiseClone is shallow, so the copy shares the dailyEvent and
			// ResourceBoosterRewards references with the original.
			return (Rewards)MemberwiseClone();
		}

		//check for rewards that may be dropped from light story
		public bool HasAnyDroppableResource()
		{
			return gotArt != 0 ||
				gotTech != 0 ||
				gotSci != 0 ||
				TournamentScore != 0 ||
				TeamTournamentScore != 0 ||
				MarbleEventMarblesCount != 0 ||
				DecorativeEventItemsCount != 0 ||
				DecorativeEventLiteItemsCount != 0 ||
				TicketManiaItemsCount != 0;
		}

		public bool HasAnyResource()
		{
			// Tests with != 0, so negative counts also count as having a resource.
			return gotArt != 0 ||
				gotTech != 0 ||
				gotSci != 0;
		}
	}

	public class Goal
	{
		public Widget Slot;

		internal int priority;
		internal int blockPriority;

		public string Text
		{
			get { return Slot["GoalText"].Text; }
			set { Slot["GoalText"].Text = value; }
		}

		public Action Clicked
		{
			get { return Slot["BtnGoToGoal"].Clicked; }
			set { Slot["BtnGoToGoal"].Clicked = value; }
		}

		public float Progress
		{
			// Write-only; the value is forwarded to the slot's "Progress" bar and its "Full" part.
			set { Toolbox.SetProgressBarSafe(Slot, "Progress", "Full", value); }
		}

		/// <summary>
		/// Resize sorts slots by descending priority number, so larger values sit nearer the top of
		/// the list.
		/// </summary>
		public enum Priorities
		{
			BuildingRush = 0,
			Marathon = 1,
			Passport = 5,
			DailyEvent = 10,
			SecondaryObject = 50,
			Backpack = 100,
			FinishLevel = 1000,
			Collectible = 1500,
			Default = 2000,
			KeyBuilding = 3000,
			AdSlots = 4000, // building with AdSlots
			FacebookConnection = 5000
		}

		public void SetIcon(string icon)
		{
			Slot["GoalTextGroup"].RunAnimation("Achievements");
		}
	}

	public sealed class MapGoals : ListView
	{
		private const float SlotSize = 120;
		private const float Padding = 12;
		public bool EnoughResourcesToBuildKb { get; set; }

		public bool PermanentFlashing { get; set; }

		private readonly Widget root;
		private readonly Node defaultGoalTemplate;
		public readonly SlideController SlideCtl;
		private readonly City city;
		private bool flashing;
		private readonly List<Goal> goals = new();
		private readonly Dictionary<string, Node> otherTemplates = new();

		public float ContentHeight
		{
			get { return Content.Height; }
			set { Content.Height = value; }
		}

		public MapGoals(City city, Widget root) : base(root["GoalList"] as Frame)
		{
			this.city = city;
			this.root = root;
			Frame.ClipChildren = ClipMethod.None;
			ContentHeight = Padding * 2;

			defaultGoalTemplate = root.FindNode("TextGoalTemplate");
			var goalContainer = defaultGoalTemplate.Parent;
			// The default template is detached so it serves only as a clone source and is not
			// shown itself.
			defaultGoalTemplate.Unlink();

			// Every sibling with a non-empty Id becomes a named template; Dictionary.Add throws if
			// two siblings share an Id.
			foreach (var goalTemplate in goalContainer.Nodes)
			{
				if (!string.IsNullOrEmpty(goalTemplate.Id))
				{
					otherTemplates.Add(goalTemplate.Id, goalTemplate);

					if (
						(The.Application.CurrentLanguage == "FR") &&
						(city == City.GardenParty || city == City.Kyoto) &&
						(goalTemplate.Id == "Collect" || goalTemplate.Id == "BuildKB")
						)
					{
						var goalText = goalTemplate.TryFind<SimpleText>("GoalText");
						if (goalText != null)
							goalText.Spacing = -11;
					}
				}
			}

			// Detaching happens in a second loop because unlinking inside the first would change
			// goalContainer.Nodes while it is being enumerated.
			foreach (var template in otherTemplates)
			{
				template.Value.Unlink();
			}

			root["GlobalGoals"].Height = ContentHeight;

			// The panel stays hidden until AddGoal inserts a goal.
			root.Visible = false;

			var globalGoals = root["GlobalGoals"] as Widget;
			SlideCtl = new SlideController(
				globalGoals,
				globalGoals.Width,
				Vector2.Left,
				globalGoals)
			{
				ToggleButton = root["BtnGlobalGoals"],
			};
			// IsClosed is still true when the toggle is clicked to open, so only opening clicks
			// are logged.
			SlideCtl.ToggleButtonClick = () =>
			{
				// Only log when player open goals
				if (SlideCtl.IsClosed)
				{
					Toolbox.LogCustomPlacement("Quest_tab");
				}
			};

			root.Updating += delta =>
			{
				Frame.Visible = Opened;
				UpdateFlashing();
			};
			SetScrollPosition(MinScrollPosition);
			ScrollToItemVelocity = 400;
		}

		public Goal CreateGoal(Goal.Priorities priority = Goal.Priorities.Default, string template = null)
		{
			var goal = new Goal
			{
				Slot = string.IsNullOrEmpty(template)
					? defaultGoalTemplate.DeepCloneFast().AsWidget
					: otherTemplates[template].DeepCloneFast().AsWidget,
			};


			// Minify shrinks long goal text to fit the slot.
			if (goal.Slot.TryFindNode("GoalText") is IText textWidgetNode)
			{
				textWidgetNode.OverflowMode = TextOverflowMode.Minify;
			}

			if (goal.Slot.TryFindNode("TierLabel") is IText tierLabelWidget)
			{
				tierLabelWidget.OverflowMode = TextOverflowMode.Minify;
			}

			AddGoal(goal, priority);
			return goal;
		}

		/// <summary>
		/// The new priority is computed against the list that still contains this goal. Only the
		/// stored priorities change; the goals list order stays, and the final Resize re-sorts the
		/// displayed slots.
		/// </summary>
		public void ChangePriority(Goal goal, Goal.Priorities newPriority)
		{
			Resize();
			var (_, priority) = CalculateIndexAndPriority(newPriority);

			goal.blockPriority = (int)newPriority;
			goal.priority = priority;

			Resize();
		}

		public Goal CreateGoalCollectible(string icon, Resources reward, string iconSpritePath = null)
		{
			var goal = CreateGoal(Goal.Priorities.Collectible, "Collect");

			if (iconSpritePath != null)
			{
				goal.Slot["StoryIcon/Icon"].Sprite = new SerializableSprite(iconSpritePath);
			}
			else if (!goal.Slot["StoryIcon"].TryRunAnimation(icon))
				Logger.Write(LogLevel.Warning, $"(MapGoals) Couldn't find story icon {icon}");

			// Reward markers fill GetResource1, GetResource2 and so on in the fixed order Tech,
			// Science, Art, Gems, Coins. For example, a reward of tech and gold gives GetResource1
			// = Tech, GetResource2 = Coins and the "2" animation on Reward. With no reward, both
			// reward widgets are hidden.
			var index = 0;
			if (reward.Tech > 0)
			{
				++index;
				goal.Slot["GetResource" + index].RunAnimation("Tech");
			}

			if (reward.Science > 0)
			{
				++index;
				goal.Slot["GetResource" + index].RunAnimation("Science");
			}

			if (reward.Art > 0)
			{
				++index;
				goal.Slot["GetResource" + index].RunAnimation("Art");
			}

			if (reward.GreenGem > 0)
			{
				++index;
				goal.Slot["GetResource" + index].RunAnimation("Gems");
			}

			if (reward.Gold > 0)
			{
				++index;
				goal.Slot["GetResource" + index].RunAnimation("Coins");
			}

			if (index > 0)
				goal.Slot["Reward"].RunAnimation(index.ToString());
			else
			{
				goal.Slot["Reward"].Visible = false;
				goal.Slot["HUDBarSmallReward"].Visible = false;
			}

			return goal;
		}

		public IEnumerable<Goal> GetGoals(string slotName)
		{
			foreach (var goal in goals)
			{
				// Matches on the slot's Id; UpdateFlashing uses this to find the goal whose slot
				// Id is "BuildKB".
				if (goal.Slot.Id != null && goal.Slot.Id == slotName)
					yield return goal;
			}
		}

		public void AddGoal(Goal goal, Goal.Priorities priority = Goal.Priorities.Default)
		{
			// Null or already-added goals are ignored.
			if (!goals.Contains(goal) && goal != null)
			{
				Content.PushNode(goal.Slot);

				var (index, calculatedPriority) = CalculateIndexAndPriority(priority);
				goal.blockPriority = (int)priority;
				goal.priority = calculatedPriority;
				goals.Insert(index, goal);

				// Adding a goal can still leave the panel hidden while passports are suppressed.
				root.Visible = !The.Progress.ShouldSuppressPassports();
				Resize();
			}
		}

		public void Show() => root.Visible = true;

		public void RemoveGoal(Goal goal)
		{
			if (goals.Remove(goal))
			{
				goal.Slot.Unlink();
				if (goals.Count > 0)
					Resize();
				else
				{
					// When the last goal goes and the panel is slid out, the shift is reset at
					// once and OnHidden listeners are called before the root is hidden.
					if (SlideCtl.Shift > 0)
					{
						SlideCtl.Shift = 0;
						OnHidden.SafeInvoke();
					}
					root.Visible = false;
				}

			}
		}


		/// <summary>
		/// Walks the list counting goals whose priority equals the requested band, and stops at the
		/// first goal below band plus that count. For example, with goals [2000] and a Default
		/// request: at i=0 sameCount becomes 1 and 2000 &lt; 2001, giving (1, 2001). With no goals,
		/// or none lower, it returns (0, band).
		/// </summary>
		private (int, int) CalculateIndexAndPriority(Goal.Priorities priority)
		{
			int sameCount = 0;

			for (int i = 0; i < goals.Count; i++)
			{
				if (goals[i].priority == (int)priority)
				{
					sameCount += 1;
				}

				if (goals[i].priority < (int)priority + sameCount)
				{
					return (i + 1, (int)priority + sameCount);
				}
			}

			return (0, (int)priority);
		}

		public bool Opened
		{
			get { return !SlideCtl.IsClosed; }
			set
			{
				if (value)
					SlideCtl.Open();
				else
					SlideCtl.Close();
			}
		}

		public System.Action OnOpening
		{
			get { return SlideCtl.Opening; }
			set { SlideCtl.Opening = value; }
		}

		public System.Action OnOpened
		{
			get { return SlideCtl.Opened; }
			set { SlideCtl.Opened = value; }
		}

		public System.Action OnHidden
		{
			get { return SlideCtl.Hidden; }
			set { SlideCtl.Hidden = value; }
		}

		public void OrientationChanged()
		{
			Resize();
		}

		public void Resize()
		{
			// Example: 5 goals give 5*120+24 = 624; in a 768-high world scrolling is off and
			// GlobalGoals is 624 high. At 10 goals (1224) it scrolls and is capped at 768.
			var windowSize = The.World.Height;
			ContentHeight = goals.Count * SlotSize + Padding * 2;
			CanScroll = ContentHeight > windowSize;
			root["GlobalGoals"].Height = Mathf.Min(ContentHeight, windowSize);

			foreach (var g in goals)
			{
				if (g.Slot != null)
					g.Slot.Tag = g.priority.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			// Sorts Content descending by numeric tag; a node whose tag does not parse compares
			// equal to everything.
			Content.Nodes.Sort((n1, n2) =>
			{
				int a, b;
				if (int.TryParse(n1.Tag, out a) && int.TryParse(n2.Tag, out b))
				{
					if (a < b)
						return 1;
					if (a > b)
						return -1;
				}
				return 0;
			});
		}

		private void UpdateFlashing()
		{
			CityData cd = The.Progress.GetCityData(city);

			// Opening the panel clears the city's new-goals flag once and saves application data.
			if (cd.HasNewGoals && Opened)
			{
				cd.HasNewGoals = false;
				The.ApplicationData.Save();
			}

			var isSomethingInteresting = PermanentFlashing || EnoughResourcesToBuildKb;

			// Acts only when the state changes, so the animations and the priority change are not
			// repeated every frame.
			if (flashing != isSomethingInteresting)
			{
				flashing = isSomethingInteresting;
				root["GlobalGoalsHighlightGroup"].RunAnimation(flashing ? "Start" : "Stop");

				var kbGoal = GetGoals("BuildKB").FirstOrDefault();
				if (kbGoal != null)
				{
					// While flashing, the key-building goal moves to KeyBuilding (3000) so it
					// sorts near the top; otherwise it returns to Default.
					ChangePriority(kbGoal, flashing ? Goal.Priorities.KeyBuilding : Goal.Priorities.Default);
					(kbGoal.Slot.TryFind<Widget>("BuildReadyHighlight"))?.TryRunAnimation(
						flashing ? "Start" : "Stop");
				}
			}
		}

		public bool IsFlashing()
		{
			return flashing;
		}
	}

	public class PositionalSound
	{
		private Sound sound;
		private float volume;
		private string ambientName;

		List<Source> sources = new List<Source>();

		private class Source
		{
			public Vector2 position;
			public float radius;
		}

		public PositionalSound(Node root, string id, string ambientName, float volume = 0.5f)
		{
			this.volume = volume;
			this.ambientName = ambientName;

			// Every direct child of root whose Id equals id becomes a source at its position.
			foreach (var node in root.Nodes)
			{
				var widget = node as Widget;

				if (node.Id == id)
				{
					var pos = new Source();
					pos.position = widget.Position;
					// The radius is a quarter of width plus height. For example, a 200x100 widget
					// gives 75.
					pos.radius = (widget.Size.X + widget.Size.Y) * 0.25f;
					sources.Add(pos);
				}
			}
			Start();
		}

		public void UpdatePosition(Vector2 listener)
		{
			if (sound != null)
			{
				float vol = 0;
				foreach (var source in sources)
				{
					var v = listener - source.position;
					float l = v.Length;
					// Each source contributes radius divided by distance, capped at the volume
					// given to the constructor. The loudest source wins. With radius 75 and a cap
					// of 0.5, a listener 150 away gets 0.5 and one 300 away gets 0.25. At distance
					// zero the float division yields infinity, which clamps to the cap.
					var x = (source.radius / l).Clamp(0, volume);
					vol = Mathf.Max(vol, x);
				}
				sound.Volume = vol;
			}
		}

		public void Stop()
		{
			if (sound != null)
			{
				sound.Stop(0.5f);
				// Clearing the field lets a later Start play the loop again.
				sound = null;
			}
		}

		public void Start()
		{
			// Plays nothing without sources, and never starts a second loop while one is held.
			if (sources.Count > 0)
			{
				if (sound == null)
					sound = AudioSystem.PlayEffect($"Audio/Ambient/{ambientName}", true, volume: volume);
			}
		}
	}
}
