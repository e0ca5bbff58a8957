/*
 * Runs a memory card game inside a dialog. The constructor builds pairs of card widgets and one
 * layout slot per card. The Play button starts a round that flips every card, may turn one pair
 * into a bonus pair, and sends every card flying to a shuffled slot. ClickCardTask then takes
 * picks two at a time, using flippedCard and processingCardClick to pair clicks and block input,
 * and it updates the score, the messages and the mascot animations. When the score reaches the
 * pair count, progress counters change, any matched bonus is granted through a reward dialog and
 * the pre-game UI returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs.New;
using Match.Tutorial;
using RainbowDash;
using TravelMatch.Types.Sam;
using Application = Lime.Application;
using Key = Lime.Key;
using Math = System.Math;

namespace Match.ScreensAndDialogs
{
	using static DataTracking;

	public partial class MemoryGameDialog : Dialog
	{
		/// <summary>
		/// Round settings read by the dialog; PairCount fixes the number of cards, slots and layout
		/// cells, two of each per pair.
		/// </summary>
		private interface IConfig
		{
			int PairCount { get; }
			int NextBonusCardCooldownFrom { get; }
			int NextBonusCardCooldownTo { get; }
			List<ChestBonusConfig> BonusPool { get; }
			float[] BonusWeights { get; }
			int FirstTryWithBonusCard { get; }
		}

		private class DefaultConfig : IConfig
		{
			/// <summary>
			/// Taken from The.Config once at construction; each property then reads that instance's
			/// current field.
			/// </summary>
			private Config config;

			public int PairCount => config.MemoryGamePairCount;
			public int NextBonusCardCooldownFrom => config.MemoryGameBonusCardCooldownFrom;
			public int NextBonusCardCooldownTo => config.MemoryGameBonusCardCooldownTo;
			public List<ChestBonusConfig> BonusPool => config.MemoryGameBonusPool;
			public float[] BonusWeights => config.MemoryGameBonusWeights;
			public int FirstTryWithBonusCard => config.MemoryGameTryWithFirstBonusCard;

			public DefaultConfig()
			{
				this.config = The.Config;
			}
		}

		/// <summary>
		/// Unlinked in the constructor before MakeCards clones it once per card, so the clones
		/// start detached from the tree.
		/// </summary>
		private Widget cardHolderTemplate;
		/// <summary>
		/// One empty slot widget per card, laid out by the Targets table; cards fly to these, and
		/// ShuffleCardsTask reassigns them each round.
		/// </summary>
		private List<Widget> targets;
		private int score;
		/// <summary>
		/// First card of the current pick, or null when the next click starts a new pair.
		/// </summary>
		private CardComponent flippedCard;
		private int rowCount, columnCount;
		private Action onClose;
		private bool gameIsRunning;
		/// <summary>
		/// Bonus of a pair matched this round but not yet granted; while it is set, Close asks for
		/// confirmation first.
		/// </summary>
		private ChestBonus bonusMatched = null;
		private IConfig Config = new DefaultConfig();
		private Widget gummyGuy = null;
		private Task ggAnimationTask = null;
		private City city;
		/// <summary>
		/// Counts wrong picks; ClickCardTask reacts only at counts 1, 4, 7 and so on, and a match
		/// resets the count to 1.
		/// </summary>
		private int wrongMatchesDid = 0;
		/// <summary>
		/// Makes sure the find_bonus event and the reset of the games-since-bonus counter happen
		/// once per round.
		/// </summary>
		private bool bonusSeen = false;
		private string cityMusic;
		/// <summary>
		/// Set only once the intro has finished and city music has started; Close plays the music
		/// itself while this is still false.
		/// </summary>
		private bool musicWasEnabled;

		enum MessageType
		{
			Welcome,
			Start,
			Inactivity,
			Match,
			WrongMatch,
			Victory,
			PlayAgain
		}

		/// <summary>
		/// Each message type maps to one or more lines, and SetMessage draws one of them at random.
		/// </summary>
		private static Dictionary<MessageType, string[]> messagePool = new Dictionary<MessageType, string[]>() {
			{ MessageType.Welcome,
				new string[] {
					"[19400] MemoryGame : Welcome 1 : Welcome to the Memory game! Find all the matches",
					"[19401] MemoryGame : Welcome 2 : It's time to test your Memory!",
					"[19402] MemoryGame : Welcome 3 : It's show time! Go on, rock this!"
				}
			},
			{ MessageType.Start,
				new string[] {
					"[19403] MemoryGame : Start 1 : What will be your first move?",
					"[19404] MemoryGame : Start 2 : Here is our champion!",
					"[19405] MemoryGame : Start 3 : I'm sure it's your luck day."
				}
			},
			{ MessageType.Inactivity,
				new string[] {
					"[19406] MemoryGame : Inactivity 1 : Don't be shy, try to flip cards"
				}
			},
			{ MessageType.Match,
				new string[] {
					"[19407] MemoryGame : Match 1 : Wow! What a move!",
					"[19408] MemoryGame : Match 2 : Outstanding move!",
					"[19409] MemoryGame : Match 3 : Right!",
					"[19410] MemoryGame : Match 4 : You are doing great!",
					"[19411] MemoryGame : Match 5 : Keep on winning!"
				}
			},
			{ MessageType.WrongMatch,
				new string[] {
					"[19412] MemoryGame : WrongMatch 1 : Let's try another one.",
					"[19413] MemoryGame : WrongMatch 2 : Not here.",
					"[19414] MemoryGame : WrongMatch 3 : I known you could do this! Try once more.",
					"[19415] MemoryGame : WrongMatch 4 : Oops! Next pair?",
					"[19416] MemoryGame : WrongMatch 5 : Concentrate. You could do this!"
				}
			},
			{ MessageType.Victory,
				new string[] {
					"[19417] MemoryGame : Victory 1 : Here is our champion!"
				}
			},
			{ MessageType.PlayAgain,
				new string[] {
					"[19427] MemoryGame : PlayAgain 1 : Do you want to play again?"
				}
			},
		};

		/// <summary>
		/// Cast from -1 so it matches no real type, and the first SetMessage never rerolls.
		/// </summary>
		MessageType currentMessageType = (MessageType)(-1);
		int currentMessageIndex = -1;

		class MemoryGameRewardDialog : GeneralRewardDialog
		{
			/// <summary>
			/// A null list throws before anything is set; otherwise the list is copied into an
			/// array for the base dialog.
			/// </summary>
			public MemoryGameRewardDialog(List<ChestBonus> rewards) : base("Shell/MemoryGameCompletionReward.Sam", true) {
				if(rewards == null)
				{
					throw new ArgumentNullException(nameof(rewards));
				}
				Rewards = rewards.ToArray();
				Title = "[19418]Memory game reward dialog title placeholder";
			}
		}

		class CardComponent : NodeComponent
		{
			/// <summary>
			/// Slot the card should occupy; FlyToTarget keeps the card's size and position
			/// following it.
			/// </summary>
			public Widget Target;
			/// <summary>
			/// This card's own copy of the Splines template, shown only during an animated flight.
			/// </summary>
			public Widget Splines;
			/// <summary>
			/// Toggles between 0 and 1 on each flip; cards start at 0 with the FaceUp animation,
			/// and ClickCardTask accepts only cards in state 1.
			/// </summary>
			public int State = 0;
			/// <summary>
			/// Pair index from MakeCards; both cards of a pair share it, and matches are tested by
			/// comparing it.
			/// </summary>
			public int Kind;
			public ChestBonus Bonus = null;

			public Widget Widget => Owner.AsWidget;

			string[] animations = { "Flip", "FlipBack" };

			/// <summary>
			/// Flips only when withState is -1 or equals State: state 0 plays Flip, state 1 plays
			/// FlipBack, and then the state toggles. The returned predicate stays true while any
			/// animation on the card runs, so callers can wait on it even when no flip started.
			/// </summary>
			public WaitPredicate FlipTask(int withState = -1)
			{
				if(withState == -1 || State == withState)
				{
					Owner.RunAnimation(null, animations[State]);
					State = 1 - State;
				}
				return Task.WaitWhile(() => Owner.Animations.Any(a => a.IsRunning));
			}

			/// <summary>
			/// True while the card just tracks its target; false requests one animated flight,
			/// which FlyToTarget sets back to true at the end and WaitFlyingCards waits on.
			/// </summary>
			public bool FlyImmediately = true;

			/// <summary>
			/// Endless per-frame loop. In immediate mode the card snaps to its target every frame,
			/// so it follows layout changes; otherwise it runs a two-leg spline flight and then
			/// snaps into place.
			/// </summary>
			IEnumerator<object> FlyToTarget()
			{
				while(true)
				{
					Widget.Size = Target.Size;
					if(FlyImmediately)
					{
						Vector2 s = Target.CalcPositionInSpaceOf(Widget.ParentWidget);
						Widget.Position = s;
					}
					else
					{
						var spline = Splines.Find<Spline>("Spline");
						var startPoint = spline.Find<SplinePoint>("Start");
						var endPoint = spline.Find<SplinePoint>("End");
						var gear = Splines.Find<SplineGear>("Gear");
						// Random tangent angles and weights give each flight a different curve.
						startPoint.TangentAngle = Mathf.RandomFloat(0, 360);
						startPoint.TangentWeight = Mathf.RandomFloat(0.5f, 3);
						endPoint.TangentAngle = Mathf.RandomFloat(0, 360);
						endPoint.TangentWeight = Mathf.RandomFloat(0.5f, 3);
						gear.SplineRef.Id = spline.Id;
						// The real card is hidden, and its spline copy, sized like the card, is
						// shown in its place during the flight.
						Widget.Visible = false;
						Splines.Visible = true;
						Splines["Image"].Size = Widget.Size;

						var splineAni = Splines.RunAnimation("Start");
						// Points are set as fractions of the spline's size: a center at (50, 100)
						// in a 200 by 200 spline becomes (0.25, 0.5).
						startPoint.Position = Widget.CalcCenterInSpaceOf(Splines) / spline.Size; 
						while (splineAni.IsRunning)
						{
							// The first leg ends at the center of the card's parent, recomputed
							// every frame while the animation runs.
							endPoint.Position = Widget.ParentWidget.CalcCenterInSpaceOf(Splines) / spline.Size;
							yield return null;
						}
						// Pauses 0.4 s at the midpoint; the second leg then starts where the first
						// one ended.
						yield return 0.4f;

						startPoint.Position = endPoint.Position;
						startPoint.TangentAngle = Mathf.RandomFloat(0, 360);
						startPoint.TangentWeight = Mathf.RandomFloat(0.5f, 3);
						endPoint.TangentAngle = Mathf.RandomFloat(0, 360);
						endPoint.TangentWeight = Mathf.RandomFloat(0.5f, 3);

						splineAni = Splines.RunAnimation("Start");
						while (splineAni.IsRunning)
						{
							// The second leg ends at the target's center, recomputed every frame
							// in case the layout moves.
							endPoint.Position = Target.CalcCenterInSpaceOf(Splines) / spline.Size;
							yield return null;
						}

						Splines.Visible = false;
						Widget.Position = Target.CalcPositionInSpaceOf(Widget.ParentWidget);
						Widget.Visible = true;

						// Returns the card to tracking mode, which is the signal WaitFlyingCards
						// waits for.
						FlyImmediately = true;
					}
					yield return null;
				}
			}

			protected override void OnOwnerChanged(Node oldOwner)
			{
				// Starts the tracking loop on the widget the component is attached to; each owner
				// change adds another loop.
				Widget.Tasks.Add(FlyToTarget());
			}
		}

		class MemoryGameConfirmation : Dialog
		{
			/// <summary>
			/// BtnCancel closes the bubble and then runs onConfirm; BtnOk2 only closes it.
			/// </summary>
			public MemoryGameConfirmation(string bubleText, Action onConfirm) : base("Shell/MemoryGameConfirmation", "Show", Layer.Dialog)
			{
				Root["RichText1"].Text = bubleText;
				Root["BtnCancel"].Clicked = () =>
				{
					Close();
					onConfirm();
				};
				Root["BtnOk2"].Clicked = Close;
			}
		}

		/// <summary>
		/// The order of steps matters: slots are created before MakeCards because card i takes
		/// targets[i]. The holder template is unlinked before it is cloned. The intro-sound wait
		/// and the mascot's Start animation begin right away.
		/// </summary>
		public MemoryGameDialog(City city, string cityMusic, Action onClose) : base("Shell/MemoryGameDialog", "Show", Layer.Dialog)
		{
			this.city = city;
			this.onClose = onClose;
			this.cityMusic = cityMusic;

			gummyGuy = Root["CasinohelloGroup"];
			Root.Tasks.Add(WaitIntroAndPlayCityMusic(cityMusic));

			RunGGAnimation("Start", 0.0f);

			var targetsParent = Root["Targets"];

			cardHolderTemplate = Root["CardHolder"];
			cardHolderTemplate.Unlink();

			// Two slots per pair, so PairCount 6 gives 12 slots.
			for(int i = 0; i < Config.PairCount * 2; i++)
			{
				Widget target = new Widget();
				targetsParent.AddNode(target);
			}
			targets = Root["Targets"].Nodes.Cast<Widget>().ToList();

			MakeCards(cards, Config.PairCount);
			Toolbox.Randomize(cards);

			var closeButton = Root["ButtonClose"];
			closeButton.Clicked += () => Close();

			var playButton = Root["ButtonPlay"];
			playButton.Clicked += () =>
			{
				// The round setup runs as a task tagged start_game; its steps run in order, and
				// gameIsRunning becomes true only after every card has landed.
				Root.Tasks.Add(iec(), "start_game");

				IEnumerator<object> iec()
				{
					Root.Find<Audio>("MemGameIntroSound").FadeTime = 0.5f;
					Root.Find<Audio>("MemGameIntroSound").Stop();

					The.Progress.MemoryGameProgress.TimesPlayed++;

					// Per-round state is reset here, before any card can be clicked.
					wrongMatchesDid = 0;
					flippedCard = null;
					SetScore(0);
					SetMessage(MessageType.Start, hide: false);

					// Added as a separate task so the pre-game UI hides while the cards flip.
					Root.Tasks.Add(HidePreGameUITask(showStrikes: true));
					//present
					yield return FlipCardsTask(withState: 0, cardsToFlip: cards.ToArray());
					PrepareBonusCards();

					// Assigns shuffled slots and starts the flights; the next wait holds until
					// every card is back in tracking mode.
					yield return ShuffleCardsTask(true);
					yield return WaitFlyingCards();
					gameIsRunning = true;
					bonusSeen = false;

					// A value of -1 keeps this counter idle; it starts counting once a bonus find
					// sets it to 0.
					if(The.Progress.MemoryGameProgress.CountOfGamesSinceLastTimeBonusFound > -1)
					{
						The.Progress.MemoryGameProgress.CountOfGamesSinceLastTimeBonusFound++;
					}

					// Starts the inactivity timer only now, because it requires gameIsRunning.
					ResetHighlightTutorialTimer();

					DataTracking.FireEvent("meta", "memory_game", "", "start", 0,
						new StandardStats(),
						new LocationStats(city),
						new UserStats(),
						new BalanceStats(city),
						new FlagStats(),
						new ABTestStats(),
						new EventStats(),
						new MemoryGameStats());
				}
			};

			Root["PreGameUI"].RunAnimation("Shown");

			//Debug
			if(Toolbox.CheatsEnabled())
			{
				// Keyboard cheats run only when Toolbox.CheatsEnabled returns true.
				Root.Tasks.Add(WatchCheats());
			}

			//final init
			SetMessage(MessageType.Welcome, instantly: true);
		}

		/// <summary>
		/// Waits while the intro sound reports IsPlaying, then starts the city music if there is
		/// any and records that it did.
		/// </summary>
		private IEnumerator<object> WaitIntroAndPlayCityMusic(string cityMusic)
		{
			yield return Task.WaitWhile(Root.Find<Audio>("MemGameIntroSound").IsPlaying);

			if(cityMusic != null)
			{
				musicWasEnabled = true;
				The.SoundManager.PlayMusic(cityMusic);
			}
		}

		/// <summary>
		/// Disposes any pending mascot task so a new reaction replaces the old one. It then waits
		/// delay seconds, plays the animation and returns to Idle. It runs on The.World's tasks,
		/// not Root's.
		/// </summary>
		private void RunGGAnimation(string animation, float delay = 1.0f)
		{
			ggAnimationTask?.Dispose();
			ggAnimationTask = The.World.Tasks.Add(iec(), null);

			IEnumerator<object> iec()
			{
				yield return delay;
				yield return gummyGuy.RunAnimation(animation);
				gummyGuy.RunAnimation("Idle");
			}
		}

		/// <summary>
		/// Picks the most square grid for the card count and puts the longer side vertical in
		/// portrait and horizontal in landscape. For example, 12 cards give (3, 4): 4 rows by 3
		/// columns in portrait, or 3 rows by 4 columns in landscape with a 400 by 300 parent, at
		/// 100 units per cell.
		/// </summary>
		protected override void OnOrientationChanged()
		{
			base.OnOrientationChanged();
			var targetsParent = Root["Targets"];
			var (r, c) = CalcBestSize(Config.PairCount * 2);
			if(Application.Instance.IsPortraitOrientation)
			{
				rowCount = Math.Max(r, c);
				columnCount = Math.Min(r, c);
			}
			else
			{
				rowCount = Math.Min(r, c);
				columnCount = Math.Max(r, c);
			}
			var l = targetsParent.Layout as TableLayout;
			l.RowCount = rowCount;
			l.ColumnCount = columnCount;
			targetsParent.Size = new Vector2(columnCount, rowCount) * 100;
		}

		/// <summary>
		/// With an ungranted matched bonus, closing waits for the confirmation callback. Both paths
		/// play city music if the intro wait never started it, call onClose and then close the
		/// dialog.
		/// </summary>
		public override void Close()
		{
			if(bonusMatched != null)
			{
				new MemoryGameConfirmation("[19399] MemoryGame : Exit Confirmation : you will lose your {BONUS}", () =>
				{
					if(!musicWasEnabled && cityMusic != null)
					{
						The.SoundManager.PlayMusic(cityMusic);
					}
					onClose();
					base.Close();
				});
			}
			else
			{
				if(!musicWasEnabled && cityMusic != null)
				{
					The.SoundManager.PlayMusic(cityMusic);
				}
				onClose();
				base.Close();
			}
		}

		/// <summary>
		/// Tells whether the message bubble is in its shown or hidden state, which picks the marker
		/// suffix SetMessage uses.
		/// </summary>
		bool ggShown = true;

		/// <summary>
		/// Picks a random line of the type and rerolls when the same type repeats with several
		/// lines, so no text shows twice in a row; single-line types can repeat. With instantly the
		/// text is written at once; otherwise the ChangeText animation swaps it at the ChangeHere
		/// marker.
		/// </summary>
		void SetMessage(MessageType type, bool instantly = false, bool hide = true)
		{
			//first of all, choose a message from the pool
			int newMessageIndex = Mathf.RandomGenerator.Next(messagePool[type].Length);
			if(type == currentMessageType && messagePool[type].Length > 1)
			{
				while(newMessageIndex == currentMessageIndex)
				{
					newMessageIndex = Mathf.RandomGenerator.Next(messagePool[type].Length);
				}
			}
			currentMessageIndex = newMessageIndex;
			currentMessageType = type;
			string message = messagePool[type][newMessageIndex];

			var ui = Root["ScoreUI"];
			if(instantly)
			{
				ui["Text"].Text = message;
			}
			else
			{
				string suffix = ggShown ? "Shown" : "Hidden";
				var a = ui.Animations.Find("ChangeText");
				a.Markers["ChangeHere" + suffix].CustomAction = () => ui["Text"].Text = message;
				// With hide, the Finish marker chains the Continue animation and marks the bubble
				// hidden; without it, the marker action is cleared so the bubble stays shown.
				if(hide)
				{
					a.Markers["Finish" + suffix].CustomAction = () =>
					{ 
						a.Run("Continue" + suffix);
						ggShown = false;
					};
				}
				else
				{
					a.Markers["Finish" + suffix].CustomAction = null;
					ggShown = true;
				}
				a.Run("Start" + suffix);
			}
		}

		/// <summary>
		/// Card i uses kind i / 2, so cards 0 and 1 share kind 0, cards 2 and 3 share kind 1, and
		/// so on. Throws when the Cards node has fewer kinds than there are pairs.
		/// </summary>
		private void MakeCards(List<CardComponent> list, int pairCount)
		{
			var cardKinds = Root["Cards"].Nodes.Cast<Widget>().ToList();
			if(pairCount > cardKinds.Count)
			{
				throw new InvalidOperationException($"Not enough card kinds ({cardKinds.Count}) to support {pairCount} pairs");
			}
			var slots = Root["Slots"];
			var splinesTemplate = Root["Splines"];
			for(int i = 0; i < pairCount * 2; i++)
			{
				var cardKind = cardKinds[i / 2];
				var holder = cardHolderTemplate.Clone<Widget>();
				var cardBg = holder["Card_Holder"].AsWidget;
				var face = cardKind.Clone<Widget>();
				cardBg.AddNode(face);
				// The cloned face is moved to the holder's origin and stretched to fill it.
				face.Position = Vector2.Zero;
				face.ExpandToContainerWithAnchors();
				holder.RunAnimation(null, "FaceUp");
				holder.AddToNode(slots);
				// Each card gets its own spline copy, added next to it in Slots; the template is
				// disposed after the loop.
				var splines = splinesTemplate.Clone<Widget>();
				splines.Visible = false;
				slots.AddNode(splines);
				var card = new CardComponent { Kind = i / 2, Target = targets[i], Splines = splines };
				holder.Components.Add(card);
				// Every click starts a ClickCardTask, and that task ignores clicks that are not
				// allowed.
				holder.Clicked += () => Root.Tasks.Add(ClickCardTask(card));
				list.Add(card);
			}
			splinesTemplate.UnlinkAndDispose();
		}

		/// <summary>
		/// First restores the normal faces on the previous round's bonus cards, using Cards child
		/// number Kind as MakeCards did, and then clears bonusMatched.
		/// </summary>
		private void PrepareBonusCards()
		{
			var cardsParent = Root["Cards"];
			foreach(var card in cards)
			{
				if(card.Bonus != null)
				{
					card.Bonus = null;
					Node cardBg = card.Widget["Card_Holder"].AsWidget;
					cardBg.Nodes[0].UnlinkAndDispose();
					var newBg = cardsParent.Nodes[card.Kind].Clone<Widget>();
					cardBg.AddNode(newBg);
					newBg.Position = Vector2.Zero;
					newBg.ExpandToContainerWithAnchors();
				}
			}
			bonusMatched = null;
			
			// A bonus is tried when forced, or when enough games have been completed and either
			// the cooldown has run out or the bonus tutorial has not been shown.
			if(ForceBonusCards || (The.Progress.MemoryGameProgress.TimesCompleted >= Config.FirstTryWithBonusCard - 1 && 
			   (The.Progress.MemoryGameProgress.NextBonusCardCooldown <= 0 || !TutorialType.MemoryGameBonusCard.IsShown())))
			{
				// Weighted pick: walk the weights until mark falls in [markSum, markSum + w). With
				// weights [1, 3] and mark 2.5, index 0 covers [0, 1) and index 1 covers [1, 4), so
				// index 1 is picked.
				var sum = Config.BonusWeights.Sum();
				var mark = Mathf.RandomFloat(0, sum);
				var markSum = 0.0f;
				var bonusIndex = -1;
				for(int i = 0; i < Config.BonusWeights.Length; i++)
				{
					var w = Config.BonusWeights[i];
					if(markSum <= mark && mark < markSum + w)
					{
						bonusIndex = i;
						break;
					}
					markSum += w;
				}
				// An index outside BonusPool, a failed pick or a null bonus leaves the round
				// without a bonus and the cooldown unchanged.
				if(bonusIndex >= 0 && bonusIndex < Config.BonusPool.Count)
				{
					var bonus = Config.BonusPool[bonusIndex].TryGenerateBonus();
					if(bonus != null)
					{
						// A new cooldown is drawn and saved only when a bonus was actually
						// generated.
						The.Progress.MemoryGameProgress.NextBonusCardCooldown = Mathf.RandomInt(Config.NextBonusCardCooldownFrom,
							Config.NextBonusCardCooldownTo);
						The.ApplicationData.Save();
						// Picks one card at random, and every card of its kind becomes a bonus
						// card with the Card_ face for the bonus type.
						int kind = Mathf.RandomItem(cards).Kind;
						foreach(var card in cards.Where(c => c.Kind == kind))
						{
							card.Bonus = bonus;
							Node cardBg = card.Widget["Card_Holder"].AsWidget;
							cardBg.Nodes[0].UnlinkAndDispose();
							var newBg = cardsParent[$"Card_{bonus.Type}"].Clone<Widget>();
							cardBg.AddNode(newBg);
							newBg.Position = Vector2.Zero;
							newBg.ExpandToContainerWithAnchors();
						}
					}
				}
			}
		}

		/// <summary>
		/// True while any card is still in an animated flight.
		/// </summary>
		WaitPredicate WaitFlyingCards()
		{
			return Task.WaitWhile(() => cards.Any(c => !c.FlyImmediately));
		}

		IEnumerator<object> ShowPreGameUITask(bool withRestartButton)
		{
			Root["PreGameUI"].RunAnimation("Show");
			Root["BottomBarGroup"].RunAnimation("Show");

			yield return null;
		}

		IEnumerator<object> HidePreGameUITask(bool showStrikes)
		{
			Root["PreGameUI"].RunAnimation("Hide");
			Root["BottomBarGroup"].RunAnimation("Hide");
			yield return Root["PreGameUI"];
			yield return Root["BottomBarGroup"];
		}

		/// <summary>
		/// Blocks new card clicks while a pair is resolved or a bonus tutorial is pending, and
		/// stops the inactivity timer from restarting.
		/// </summary>
		bool processingCardClick = false;
		/// <summary>
		/// Cancels any pending inactivity timer and starts a new one only if that tutorial was not
		/// shown, no click is being handled and a round is running.
		/// </summary>
		void ResetHighlightTutorialTimer()
		{
			Root.Tasks.StopByTag("highlight_tutorial");
			if(!TutorialType.MemoryGame10SecondsOfInactivity.IsShown() && !processingCardClick && gameIsRunning)
			{
				Root.Tasks.Add(ShowHighlightTutorial(), "highlight_tutorial");
			}
		}

		IEnumerator<object> ShowHighlightTutorial()
		{
			// Waits 10 seconds; a card click stops this task by its tag before the wait ends.
			yield return 10;
			SetMessage(MessageType.Inactivity, instantly: false, hide: false);
		}

		IEnumerator<object> ShowBonusCardTutorial(CardComponent card)
		{
			// Marked as shown first, so later clicks skip this tutorial and stop blocking input.
			TutorialType.MemoryGameBonusCard.SetAsShown();

			TutorialInfo tutorialInfo = new TutorialInfo()
			{
				Text = "[19426] MemoryGame : BonusCardTutorial: Here is a bonus card!",
				CalcTargetPoint = () => card.Widget.CalcCenterInSpaceOf(The.World),
				CalcCircleAccentRadius = () => Mathf.Max(card.Widget.Size.X, card.Widget.Size.Y),
				Accent = TutorialAccent.Fade,
				DimMode = TutorialBackgroundDim.Dark,
				CloseMode = TutorialCloseMode.TapAnywhere,
				UpdateHighlightEveryFrame = true,
				ForcePlacement = TutorialPlacement.Auto,
				PositionMode = PositionMode.AutomaticPreferHorizontal,
				ForceCompact = true,
			};

			// The raised layer keeps the card drawn above the dimmed background; it goes back to 0
			// once the tutorial closes.
			card.Widget.Layer = 26;

			// Input is locked for the first 2 seconds so the tutorial is not tapped away at once.
			LockingFrame inputLocker = new LockingFrame(The.World, nameof(ShowBonusCardTutorial), 457);

			var tutorial = ShowTutorialScene(tutorialInfo, null, (SamSkin)3003);

			yield return 2;

			inputLocker.Dispose();

			while(!tutorial.Closed)
			{
				yield return null;
			}

			card.Widget.Layer = 0;
		}

		/// <summary>
		/// Handles a click on a card in state 1 while a round runs and no other click is resolving.
		/// The first card of a pick is stored in flippedCard. The second click moves it into
		/// closureFlippedCard, clears flippedCard, locks clicks and compares the two cards by Kind.
		/// </summary>
		IEnumerator<object> ClickCardTask(CardComponent card)
		{
			if(card.State == 1 && gameIsRunning && !processingCardClick)
			{
				CardComponent closureFlippedCard = null;
				if(flippedCard == null)
				{
					flippedCard = card;
					// A first pick locks clicks only when it is a bonus card whose tutorial still
					// has to be shown.
					processingCardClick = card.Bonus != null && !TutorialType.MemoryGameBonusCard.IsShown();
				}
				else
				{
					processingCardClick = true;
					closureFlippedCard = flippedCard;
					flippedCard = null;
				}

				Root.Tasks.StopByTag("highlight_tutorial");
				yield return card.FlipTask();

				if(card.Bonus == null)
				{
					// The card's sound plays unless this click completes a matching pair; bonus
					// cards use the bonus type's sound instead of the kind's.
					if(closureFlippedCard == null || closureFlippedCard.Kind != card.Kind)
					{
						The.SoundManager.PlaySound($"MemCard_{card.Kind}");
					}
				}
				else
				{
					if(closureFlippedCard == null || closureFlippedCard.Kind != card.Kind)
					{
						The.SoundManager.PlaySound($"MemCard_{card.Bonus.Type}");
					}
					if(!TutorialType.MemoryGameBonusCard.IsShown())
					{
						yield return ShowBonusCardTutorial(card);
					}
					if(!bonusSeen)
					{
						bonusSeen = true;
						DataTracking.FireEvent("meta", "memory_game", "", "find_bonus", 1,
							new StandardStats(),
							new LocationStats(city),
							new UserStats(),
							new BalanceStats(city),
							new FlagStats(),
							new ABTestStats(),
							new EventStats(),
							new MemoryGameStats());
						The.Progress.MemoryGameProgress.CountOfGamesSinceLastTimeBonusFound = 0;
						The.ApplicationData.Save();
					}
				}

				if(closureFlippedCard != null)
				{
					if(card.Kind != closureFlippedCard.Kind)
					{
						wrongMatchesDid++;
						// Reacts on the 1st, 4th and 7th wrong pick. After a match the count
						// restarts at 1, so the next reaction comes on the third wrong pick after
						// that match.
						if(wrongMatchesDid % 3 == 1)
						{
							RunGGAnimation("Mistake");
							SetMessage(MessageType.WrongMatch);
						}
						// A short pause lets both faces be seen, then both cards flip back from
						// state 0 to state 1.
						yield return 0.5f;
						yield return FlipCardsTask(withState: 0, cardsToFlip: new CardComponent[] { card, closureFlippedCard });
					}
					else
					{
						wrongMatchesDid = 1;
						SetScore(score + 1);
						// The last pair plays the win animation; the Victory message comes later
						// in this task.
						if(score == Config.PairCount)
						{
							RunGGWinAnimation();
						}
						else
						{
							//set message with current display state of GG
							//but wait this state change if now runnign animation type WrongMatch
							var a = Root["ScoreUI"].Animations.Find("ChangeText");
							// Busy means the text animation is running or the mascot is not on
							// Idle. When busy and the current message is WrongMatch, the Match
							// reaction waits for the end marker of the running phase; when busy
							// with any other message, no Match reaction is shown.
							var ggIsOccupied = a.IsRunning || gummyGuy.DefaultAnimation.RunningMarkerId != "Idle";
							if(ggIsOccupied)
							{
								if(currentMessageType == MessageType.WrongMatch)
								{
									if(a.RunningMarkerId == "StartShown")
									{
										ggShown = true;
										a.Markers["FinishShown"].CustomAction = () =>
										{
											SetMessage(MessageType.Match);
											RunGGAnimation("Match");
										};
									}
									else if(a.RunningMarkerId == "StartHidden")
									{
										ggShown = true;
										a.Markers["FinishHidden"].CustomAction = () =>
										{
											SetMessage(MessageType.Match);
											RunGGAnimation("Match");
										};
									}
									else if(a.RunningMarkerId == "ContinueShown")
									{
										ggShown = false;
										a.Markers["ContinueFinishShown"].CustomAction = () =>
										{
											// The Continue marker actions clear themselves when
											// they fire, so the deferred reaction runs once.
											a.Markers["ContinueFinishShown"].CustomAction = null;
											SetMessage(MessageType.Match);
											RunGGAnimation("Match");
										};
									}
									else if(a.RunningMarkerId == "ContinueHidden")
									{
										ggShown = false;
										a.Markers["ContinueFinishHidden"].CustomAction = () =>
										{
											a.Markers["ContinueFinishHidden"].CustomAction = null;
											SetMessage(MessageType.Match);
											RunGGAnimation("Match");
										};
									}
								}
							}
							else
							{
								SetMessage(MessageType.Match);
								RunGGAnimation("Match");
							}
						}

						// Normal pairs play Match. A bonus pair is stored in bonusMatched, tracked
						// and plays RewardMatch. In both cases the task waits for both cards'
						// animations.
						if(card.Bonus == null)
						{
							card.Widget.RunAnimation(null, "Match");
							closureFlippedCard.Widget.RunAnimation(null, "Match");
						}
						else
						{
							bonusMatched = card.Bonus;
							DataTracking.FireEvent("meta", "memory_game", "", "match_bonus", 1,
								new StandardStats(),
								new LocationStats(city),
								new UserStats(),
								new BalanceStats(city),
								new FlagStats(),
								new ABTestStats(),
								new EventStats(),
								new MemoryGameStats());
							card.Widget.RunAnimation(null, "RewardMatch");
							closureFlippedCard.Widget.RunAnimation(null, "RewardMatch");
						}
						bool isRunningAnimation()
						{
							return card.Widget.Animations.Any(a => a.IsRunning) ||
							       closureFlippedCard.Widget.Animations.Any(a => a.IsRunning);
						}
						yield return Task.WaitWhile(isRunningAnimation);
					}
				}

				// Round end: TimesCompleted and the cooldown change only here, and
				// PrepareBonusCards reads them next round.
				if(score == Config.PairCount)
				{//collect bonus and VICTORY
					The.Progress.MemoryGameProgress.TimesCompleted++;
					The.Progress.MemoryGameProgress.NextBonusCardCooldown--;

					SetMessage(MessageType.Victory, hide: false);
					gameIsRunning = false;

					var animations = cards.Select(c => c.Widget.RunAnimation(null, "Completed")).ToList();
					DataTracking.FireEvent("meta", "memory_game", "", "end", 0,
						new StandardStats(),
						new LocationStats(city),
						new UserStats(),
						new BalanceStats(city),
						new FlagStats(),
						new ABTestStats(),
						new EventStats(),
						new MemoryGameStats());
					yield return Task.WaitWhile(() => animations.Any(a => a.IsRunning));

					yield return Root["SalutesGroup"].RunAnimation("Promotion1");

					// The matched bonus is applied and saved before the reward dialog opens; the
					// task then waits for the dialog to disappear.
					if(bonusMatched != null)
					{
						List<ChestBonus> rewards = new List<ChestBonus>() { bonusMatched };
						rewards.Apply(null);
						The.ApplicationData.Save();
						DataTracking.FireEventCollectChestBonus(rewards, "memory_game", city);

						var rewardsList = new MemoryGameRewardDialog(rewards);

						yield return rewardsList.WaitForDisappear();
					}

					// Cleared so Close no longer asks for confirmation.
					bonusMatched = null;

					//end of round - return cards to the start state
					var cardsToFlip = cards.Where((c) => c != card && c != closureFlippedCard && c.State == 1).ToArray();
					if(cardsToFlip.Length > 0)
					{
						yield return FlipCardsTask(withState: 1, cardsToFlip: cardsToFlip);
					}

					SetMessage(MessageType.PlayAgain, hide: false);
					yield return ShowPreGameUITask(false);
				}
				// Released on every handled path, including wrong picks and the end of a round.
				processingCardClick = false;
			}
		}

		/// <summary>
		/// Debug loop: holding Ctrl flips all state-1 cards to state 0 until the key is released,
		/// then flips them back; S sends card i to targets[i] with an animated flight.
		/// </summary>
		IEnumerator<object> WatchCheats()
		{
			while (true)
			{
				if (The.Window.Input.IsKeyPressed(Key.Control))
				{
					CardComponent[] cheatCards = cards.Where(c => c.State == 1).ToArray();
					yield return FlipCardsTask(1, cheatCards);
					yield return Task.WaitWhile(() => The.Window.Input.IsKeyPressed(Key.Control));
					yield return FlipCardsTask(0, cheatCards);
				}
				if (The.Window.Input.IsKeyPressed(Key.S))
				{
					yield return ShuffleCardsTask(false);
				}
				yield return null;
			}
		}

		/// <summary>
		/// Replaces any pending mascot task: waits 1 second, plays Win, plays Match twice, then
		/// returns to Idle.
		/// </summary>
		private void RunGGWinAnimation()
		{
			ggAnimationTask?.Dispose();
			ggAnimationTask = The.World.Tasks.Add(iec(), null);

			IEnumerator<object> iec()
			{
				yield return 1;
				yield return gummyGuy.RunAnimation("Win");
				yield return gummyGuy.RunAnimation("Match");
				yield return gummyGuy.RunAnimation("Match");
				gummyGuy.RunAnimation("Idle");
			}
		}

		/// <summary>
		/// Starts each flip 0.05 s after the previous one, so 12 cards take 0.6 s before the final
		/// wait. It then waits until no card's predicate is still true.
		/// </summary>
		IEnumerator<object> FlipCardsTask(int withState, params CardComponent[] cardsToFlip)
		{
			var tasks = new List<WaitPredicate>();
			foreach(var c in cardsToFlip)
			{
				var t = c.FlipTask(withState);
				tasks.Add(t);
				yield return 0.05f;
			}
			yield return Task.WaitWhile(() => tasks.Any(t => t.Evaluate()));
		}

		/// <summary>
		/// Initialized as a field, so it exists before the constructor's MakeCards fills it.
		/// </summary>
		List<CardComponent> cards = new List<CardComponent>();
		/// <summary>
		/// Only assigns slots and marks cards to fly; the FlyToTarget loops do the motion, and
		/// WaitFlyingCards does the waiting. Without a shuffle, card i goes to targets[i].
		/// </summary>
		IEnumerator<object> ShuffleCardsTask(bool withActualShuffle = true)
		{
			var targetPositions = withActualShuffle ? targets.Shuffle().ToList() : targets.ToList();
			for(int i = 0; i < cards.Count; i++)
			{
				var t = targetPositions[i];
				var c = cards[i];
				c.Target = t;
				c.FlyImmediately = false;
			}
			yield break;
		}

		private void SetScore(int value)
		{
			score = value;
		}

		(int, int) CalcBestSize(int n)
		{
			// Tries each divisor i up to sqrt(n) and keeps the pair closest to square. For n = 12,
			// i = 2 gives (2, 6) with diff 4, and i = 3 gives (3, 4) with diff 1; a prime such as
			// 7 stays (1, 7).
			int row = 1;
			int column = n;
			int diff = n - 1;
			for(int i = 1; i <= Mathf.Sqrt(n); i++)
			{
				if(n % i == 0)
				{
					var d = Math.Abs(i - n / i);
					if(d < diff)
					{
						row = i; column = n / i; diff = d;
					}
				}
			}
			return (row, column);
		}
	}
}
