/*
 * Shows the tournament leaderboard as a vertical list of player slots cloned from one template,
 * ranked by score with ties sharing a rank. When the dialog opens after stars were won (wonStars >
 * 0), the stars fly into the local player's counter. If the rank improved, the local slot then
 * climbs from its last seen row to its new row while passed slots are re-ranked, and finally the
 * progression wheel turns. Setup happens at once or after a loading callback reports done, and the
 * initialized flag gates play, per-frame updates and scrolling. Close defers to the tournament
 * event while a reward is pending. The map dialog is hidden while this dialog is shown and made
 * visible again on close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Lime;
using Match.Components;
using Match.ExtraLives;
using Match.LevelTransitionManager;
using Match.RewardDialogs.New;
using Match.Tournament;
using Match.Tutorial;
using Thread = System.Threading.Thread;

namespace Match.ScreensAndDialogs
{
	public class EoCTournamentDialog : Dialog, IExtraLivesAttractionRequestHandler
	{
		private readonly Button playButton;
		private readonly Button playButtonNoWifi;
		[CanBeNull]
		private Button claimButton;
		[CanBeNull]
		private Button cancelButton;
		[CanBeNull]
		private Button okButton;
		private ListView listView;
		private Widget template;
		private List<IPlayer> players;
		private Widget playerWidget;
		private IMapInternals mapInternals;
		private bool initialized;
		private TournamentProgress tournamentProgress;
		private Widget timeTextWidget;
		private Widget timeBarWidget;
		/// <summary>
		/// Reused buffer for the slots visible on screen during the random chest bounce in Update.
		/// </summary>
		private readonly List<Widget> onScreenItems = new List<Widget>();
		private readonly bool showPopupsAfterClose;
		private AsyncDialog rewardInfoDialog;
		private Task task;
		/// <summary>
		/// Stars gained on the level just played. The default -1, or 0, means no star animation, no
		/// rank climb and no counter rollback.
		/// </summary>
		private readonly int wonStars;
		private readonly bool manualAnimation;
		/// <summary>
		/// Set in Initialize only when stars were won and the new rank beats the last seen rank. It
		/// drives the slot climb in AnimateScoreChangingTask.
		/// </summary>
		private bool animateRank;
		/// <summary>
		/// Last seen rank and table index are read from tournament data before Initialize
		/// overwrites them, so the climb can start from the old row.
		/// </summary>
		private int lastSeenRank;
		private int lastPlayerIndex;
		private int newRank;
		/// <summary>
		/// Set by ForcefullyFinalizeAnimations. AnimateTask then jumps to its end position, and the
		/// wheel turn is skipped.
		/// </summary>
		private bool completeAnimations;
		/// <summary>
		/// Format for the local player's score counter. It is filled with a score through Localize.
		/// </summary>
		private const string CounterText = "<H> </H> {0}";
		private RichText counter;
		private readonly EoCTournamentProgressionWheel progressionWheel;
		private readonly Lives livesComponent;
		private readonly ShopComponent shopComponent;
		/// <summary>
		/// Seconds left until the next random chest bounce. Update re-arms it to a random value
		/// between 1 and 3 s.
		/// </summary>
		private float bounceTimeout = 0.2f;
		private bool isStoreOpened;
		private bool isNetworkAvailable = true;

		/// <summary>
		/// Read from the global event manager on every access rather than stored.
		/// </summary>
		public Tournament.Tournament @event => The.EventManager.EoCTournament;

		/// <summary>
		/// Per-slot rank and final score used during the climb animation. It is only filled when
		/// animateRank is set, and kept in list order so OnPlayerSwapped can swap entries by row
		/// index.
		/// </summary>
		private readonly List<RankScore> ranks = new List<RankScore>();
		private readonly List<Action> actions = new List<Action>();
		private class RankScore
		{
			public int Rank;
			public long Score;
			public Widget Slot;

			public RankScore( Widget slot, int rank, long score )
			{
				Rank = rank;
				Score = score;
				Slot = slot;
			}
		}

		/// <summary>
		/// Attached to each cloned slot so a slot widget can be mapped back to its player
		/// (GetPlayerFromSlot, and the bounce filter in Update).
		/// </summary>
		private class PlayerComponent : NodeComponent
		{
			public IPlayer Player { get; set; }
		}
		private readonly bool registered;

		public EoCTournamentDialog(TournamentProgress tournamentProgress, IMapInternals mapInternals, int wonStars = -1, bool manualAnimation = false, Func<bool> isDoneLoadingFunc = null, Func<bool> isFailedToUpdateScoresFunc = null, bool showPopupsAfterClose = false, string scenePath = "Shell/Events/EoCTournament/EoCTournamentDialog", string showAnimation = "Show") : base(scenePath, showAnimation)
		{
			this.showPopupsAfterClose = showPopupsAfterClose;
			this.wonStars = wonStars;
			this.manualAnimation = manualAnimation;

			mapInternals.OnDialogShown( this );

			// True for every state except ActiveNotRegistered.
			registered = !( tournamentProgress.State == State.ActiveNotRegistered );

			Root.Find<Button>( "BtnStore" ).Clicked = OnBtnStoreClick;

			// The callback saves application data and tries a social sync.
			livesComponent = new Lives( Root["Lives"], City.EoCTournament, () =>
			{
				The.ApplicationData.Save();
				The.SocialManager.TrySync();
			}, dataTrackingLocation: "eoc_tournament" );
			livesComponent.LivesChanged();
			livesComponent.Update();

			shopComponent = new ShopComponent( Root["StoreGroup"], City.EoCTournament );
			shopComponent.Update();

			Init( tournamentProgress, mapInternals, isDoneLoadingFunc, isFailedToUpdateScoresFunc );

			// First visit without registration and with no score: the slot list is hidden, and the
			// play button's tutorial effect starts once the registration group reaches its Shown
			// marker.
			if( tournamentProgress.State == State.ActiveNotRegistered && tournamentProgress.LocalPlayer.Score == 0 )
			{
				Root["SlotsGroup"].Visible = false;
				var shownMarker = Root[ "RegistrationGroup" ].DefaultAnimation.Markers[ "Shown" ];
				shownMarker.CustomAction += () =>
				{
					Root[ "Win/BtnGroup/PlayBtn/TutorialFX" ].Visible = true;
					Root[ "Win/BtnGroup/PlayBtn/TutorialFX" ].RunAnimation( "Start" );
				};
				Root[ "RegistrationGroup" ].RunAnimation( "Show" );
			}

			playButtonNoWifi = Root.Find<Button>( "PlayBtnNoWifi" );
			playButtonNoWifi.Visible = false;
			playButtonNoWifi.Clicked += PlayButtonNoWifiClicked;

			playButton = Root.Find<Button>( "PlayBtn" );
			// The caption is filled with EoCCurrentLevel + 1, so a stored level 0 displays as 1.
			playButton[ "Caption" ].Text = playButton[ "Caption" ].Text.Localize( tournamentProgress.TournamentData.EoCCurrentLevel + 1 );
			playButton.Clicked += PlayButtonClicked;

			Toolbox.ApplyEoCTournamentDecoration( Root );

			if( !TutorialType.EoCTournamentIntro.IsShown() && tournamentProgress.State == State.ActiveNotRegistered )
			{
				TutorialType.EoCTournamentIntro.SetAsShown();
			}

			progressionWheel = new EoCTournamentProgressionWheel( Root[ "ProgressionWheel" ], tournamentProgress, wonStars > 0 );

			// The wheel's centre starts the network-checked play path only while the tournament is
			// active, registered or not. In all other states the wheel gets no callback.
			Action centerEventCallback = PlayButtonNoWifiClicked;
			if( tournamentProgress.State != State.ActiveAndRegistered && tournamentProgress.State != State.ActiveNotRegistered )
			{
				centerEventCallback = null;
			}
			progressionWheel.Initialize( centerEventCallback );

			// Unsubscribed again in Close(string).
			The.Application.OrientationChanged += ScrollToPlayerWidget;

			// Once this dialog's animation stops, the map behind is hidden. Close(string) makes it
			// visible again.
			Root.AnimationStopped += () => ( ( Dialog )mapInternals ).Root.Visible = false;
		}

		public void LockScrolling()
		{
			listView.CanScroll = false;
		}

		public void UnlockScrolling()
		{
			listView.CanScroll = true;
		}

		/// <summary>
		/// A Prolongation request only marks the badge's unlock range as already displayed. Any
		/// other type asks every visible GlobalMap or Map to force its extra-lives badge. Both
		/// paths report the request as handled.
		/// </summary>
		public bool TryHandleAttractionRequest( UserAttractionAnimation aniType, ExtraLives.ExtraLives @event )
		{
			if( aniType == UserAttractionAnimation.Prolongation )
			{
				@event.BadgeDisplayedUnlockRange = @event.UnlockRange;
				return true;
			}
			foreach( var dlg in VisibleDialogs )
			{
				if( dlg is GlobalMap gmap )
					gmap.ShowExtraLivesBadgeForcefullyIfPossible( @event );
				if( dlg is Map.Map map )
					map.ShowExtraLivesBadgeForcefullyIfPossible( @event );
			}
			return true;
		}

		private void ScrollToPlayerWidget()
		{
			Root.Tasks.Add( ScrollToPlayerWidgetTask() );
		}

		/// <summary>
		/// Waits for Initialize, then scrolls only if the local slot is not already fully visible.
		/// </summary>
		private IEnumerator<object> ScrollToPlayerWidgetTask()
		{
			yield return Task.WaitWhile( () => !initialized );
			if( !listView.IsItemFullyOnscreen( playerWidget ) )
			{
				listView.ScrollToItem( playerWidget );
			}
		}

		private void PlayButtonNoWifiClicked()
		{
			if( Toolbox.IsNetworkAvailable() )
			{
				PlayButtonClicked();
			}
			else
			{
				new NoInternetConnectionDialog( Layer.Alert );
			}
		}

		/// <summary>
		/// Ignored until initialized. With zero lives and no infinite lives, the need-lives flow is
		/// shown instead of a level. The tutorial level is used until the
		/// EoCTournamentTutorialLevel tutorial is marked shown; after that, the level is generated
		/// from the stored level index, seed and difficulty curve.
		/// </summary>
		private void PlayButtonClicked()
		{
			if( !initialized ) return;

			if( The.Progress.Lives == 0 && !The.Progress.InfiniteLives() )
			{
				NeedLives.Show(City.EoCTournament, null);
				return;
			}

			var nextLevel = tournamentProgress.TournamentData.EoCCurrentLevel;
			var seed = tournamentProgress.TournamentData.EoCSeed;
			var difficultyCurve = tournamentProgress.TournamentData.EoCDifficultyCurve;
			var levelInfo = TutorialType.EoCTournamentTutorialLevel.IsShown() ? DifficultyPackagesLevelLoader.GetCurrentLevelInfo( nextLevel, seed, difficultyCurve ) : DifficultyPackagesLevelLoader.GetTutorialLevelInfo();
			var transitionManager = new LevelTransitionManager.LevelTransitionManager( levelInfo, tournamentProgress.TournamentData.EoCCurrentLevel, mapInternals.City, new LevelIdentity {
				City = City.EoCTournament,
				Index = nextLevel
			} );

			// Declared before assignment so the start callback can capture it. The callback runs
			// only after ShowStartLevelDialog has returned and dialog holds the instance.
			Match.ScreensAndDialogs.StartLevelDialog.CityIndependentStartLevelDialog dialog = null;

			dialog = transitionManager.ShowStartLevelDialog(() =>
			{
				// Set first so Close(string) skips mapInternals.OnDialogClosed while the game
				// screen takes over.
				transitionToGameScreenRunning = true;
				if( TransitionScreen.IsGameScreenTransitionEnabledForCity( City.EoCTournament ) )
				{
					TransitionScreen.Transit( "Shell/Events/EoCTournament/CrossFade", PlayTask( transitionManager, dialog, true) );
				}
				else
				{
					The.World.Tasks.Add( PlayTask( transitionManager, dialog) );
				}
			}, null, null );

			// Once the start dialog is on screen, any running star or rank animations are snapped
			// to their end state.
			dialog.OnAfterShow += ForcefullyFinalizeAnimations;
		}

		/// <summary>
		/// With won stars, this snaps the flying stars, the wheel and the counter to their final
		/// values. It also sets completeAnimations, which ends AnimateTask and cancels the pending
		/// wheel turn. Without won stars, an unregistered player with no score gets the
		/// registration group shown in its settled state.
		/// </summary>
		private void ForcefullyFinalizeAnimations()
		{
			if( wonStars > 0 )
			{
				GetFlyingStarsAnimation().RunAnimation( "StopFly", $"StarsAnimation{wonStars}" );
				progressionWheel.SetToFinalState();
				completeAnimations = true;
				counter.Text = CounterText.Localize( The.Progress.EoCTournamentProgress.LocalPlayer.Score );
				return;
			}

			if( !registered && @event.Progress.LocalPlayer.Score <= 0 )
			{
				Root["RegistrationGroup"].RunAnimation( "Shown" );
			}
		}

		/// <summary>
		/// Waits for an async start dialog to finish loading, then runs the level. Afterwards it
		/// closes the start dialog, instantly on the cross-fade path, and then this dialog.
		/// </summary>
		private IEnumerator<object> PlayTask( LevelTransitionManager.LevelTransitionManager transitionManager, Dialog dialog, bool hideImmediately = false )
		{
			if( dialog is AsyncDialog asyncDialog )
			{
				yield return asyncDialog.WaitTillLoaded();
			}
			yield return transitionManager.PlayTask(false, mapInternals);
			dialog?.Close( hideImmediately ? "Hidden" : "HideEoCTournament" );
			Close( "Hidden" );
		}

		/// <summary>
		/// Exactly one of the two play buttons is visible, depending on connectivity.
		/// </summary>
		private void OnChangeInternetConnectionState( bool connected )
		{
			playButtonNoWifi.Visible = !connected;
			playButton.Visible = connected;
		}

		/// <summary>
		/// Stores the progress and map first, because GetSubtitleText and Initialize read them.
		/// Initialize then runs at once or after the loading task.
		/// </summary>
		private void Init( TournamentProgress tournamentProgressParameter, IMapInternals mapInternalsParameter, Func<bool> isDoneLoadingFunc, Func<bool> isFailedToUpdateScoresFunc )
		{
			tournamentProgress = tournamentProgressParameter;
			mapInternals = mapInternalsParameter;

			IText title = (IText)Root[ "TitleGroup/Title" ];
			title.OverflowMode = TextOverflowMode.Ellipsis;
			title.Text = GetTitleText();

			IText subTitleText = (IText)Root[ "SubTitleText" ];
			subTitleText.OverflowMode = TextOverflowMode.Ellipsis;
			subTitleText.Text = GetSubtitleText();

			okButton = Root[ "BtnOk" ] as Button;
			okButton.Clicked += Close;

			template = Root[ "Slots/Slot" ];
			// The template is removed from the scene, so it serves only as the clone source for
			// slots.
			template.Unlink();

			timeBarWidget = Root[ "TimeBar" ];
			timeTextWidget = timeBarWidget[ "TimeLeftToGet" ];
			// Kept hidden until Initialize shows it, so it does not appear during loading.
			timeBarWidget.Visible = false;

			cancelButton = Root[ "BtnCancel" ] as Button;
			cancelButton.Clicked = Close;

			Root.Tasks.Add( CheckInternetConnectionTask() );

			InitializeListView();

			if( isDoneLoadingFunc != null )
			{
				Root.Tasks.Add( WaitForLoadingAndInitialize( isDoneLoadingFunc, isFailedToUpdateScoresFunc ) );
			}
			else
			{
				Initialize();
			}

			Root[ "MedalGroup/IcoInfoGroup" ].Clicked = ShowDiagram;
		}

		private string GetTitleText()
		{
			return "[21874]TOURNAMENT OF CHAMPIONS PLACEHOLDER";
		}

		/// <summary>
		/// The three ending states pick their text by whether the local player is ranked first.
		/// Every other state gets the generic text.
		/// </summary>
		private string GetSubtitleText()
		{
			switch( tournamentProgress.State )
			{
				case State.RewardPending:
				case State.FinalLeaderboardPending:
				case State.EndPending:
					if(tournamentProgress.LocalPlayer.LocalRank == 1 )
					{
						return "[21875] Congratulations! You are the absolute champion! PLACEHOLDER";
					}
					else
					{
						return "[21876] The tournament has ended! You've done good! PLACEHOLDER";
					}
				default:
					return "[21877] Collect the most stars till time runs out to be the absolute champion! PLACEHOLDER";
			}
		}

		private void ShowDiagram()
		{
			Root.Tasks.Add( OpenDiagramAndFinalizeAnimations() );
		}

		/// <summary>
		/// Opens the diagram and snaps any running animations to their end 0.2 s later.
		/// </summary>
		private IEnumerator<object> OpenDiagramAndFinalizeAnimations()
		{
			new EoCTournamentDiagram();
			yield return 0.2f;
			ForcefullyFinalizeAnimations();
		}

		/// <summary>
		/// Play is disabled while loading. The first loop exits only when loading is done and the
		/// loading Show animation has finished, so that animation always plays out. The
		/// scores-failure alert appears only when cheats are enabled.
		/// </summary>
		private IEnumerator<object> WaitForLoadingAndInitialize( Func<bool> isDoneLoadingFunc, Func<bool> isFailedToUpdateScoresFunc )
		{
			playButton.Enabled = false;

			Widget loadingWidget = Root[ "Loading" ];
			loadingWidget.RunAnimation( "Show" );

			while( !isDoneLoadingFunc.Invoke() || loadingWidget.DefaultAnimation.IsRunning )
			{
				yield return null;
			}

			loadingWidget.RunAnimation( "Hide" );
			while( loadingWidget.DefaultAnimation.IsRunning )
			{
				yield return null;
			}

			if( isFailedToUpdateScoresFunc.Invoke() && Toolbox.CheatsEnabled() )
			{
				new AlertDialog("(QA Only message): error updating scores please see log", Layer.Alert );
			}

			playButton.Enabled = true;

			Initialize();

			Root["SlotsGroup"].RunAnimation( "Show" );
			timeBarWidget.RunAnimation( "Show" );
		}

		private void InitializeListView()
		{
			var slotList = Root[ "Slots" ] as Frame;
			listView = new ListView( slotList, ScrollDirection.Vertical, false );
		}

		/// <summary>
		/// Builds the table. ChangeButtonsVisibility(false) hides the claim button and shows the
		/// time bar. The time text template is captured once, so each frame formats the original
		/// template rather than already-formatted text.
		/// </summary>
		private void Initialize()
		{
			UpdateForcer.RunPeriodicCheck();
			claimButton = Root.TryFind<Button>( "BtnClaim" );
			claimButton.Clicked = Close;

			ChangeButtonsVisibility( false );

			timeBarWidget.Visible = true;
			var textTemplate = timeTextWidget.Text;
			Root.Updated += delta => { timeTextWidget.Text = textTemplate.Localize( @event.GetTimeLeftToSoftEndText() ); };

			players = @event.EnumerateAllPlayers(tournamentProgress).ToList();
			// Highest score first. On equal scores the local player comes first (see
			// PlayersCompare).
			players.Sort( PlayersCompare );

			// Dense ranking: the rank grows by one each time the score drops, so scores 50, 50,
			// 40, 30 give ranks 1, 1, 2, 3. Reading players[0] requires a non-empty player list.
			var rank = 1;
			var minScore = players[ 0 ].Score;
			animateRank = false;
			newRank = -1;
			lastSeenRank = tournamentProgress.TournamentData.LastSeenRank;
			lastPlayerIndex = tournamentProgress.TournamentData.EoCLastSeenIndexInTable;
			foreach( var p in players )
			{
				if( p.Score < minScore )
				{
					rank++;
				}

				var slot = template.DeepCloneFast().AsWidget;
				slot.Components.Add( new PlayerComponent {Player = p} );

				SetupSlot( slot, p, rank );

				minScore = p.Score;
				p.Rank = rank;
				// Example: stars won, last seen rank 5, new rank 3, so the climb animates. The new
				// rank and index are written back to tournament data and saved only if either
				// changed. While animating, the local slot is held back and inserted at its old
				// row below.
				if( p is LocalPlayer localPlayer ) {
					animateRank = wonStars > 0 && lastPlayerIndex != -1 && lastSeenRank != -1 && rank < lastSeenRank;
					var index = players.IndexOf( p );
					newRank = rank;
					The.EventManager.EoCTournament.Progress.TournamentData.LastSeenRank = rank;
					The.EventManager.EoCTournament.Progress.TournamentData.EoCLastSeenIndexInTable = index;
					if( !animateRank ) listView.Add( slot );

					var needToSaveScore = index != lastPlayerIndex || lastSeenRank != rank;
					if( needToSaveScore )
						The.ApplicationData.Save();
				}
				else
				{
					listView.Add( slot );
				}
			}

			// playerWidget was set by SetupSlot for the local player, so a local player must be in
			// the list.
			counter = playerWidget.Find<RichText>( "LikeCounter" );

			// Rebuilds the ranks shown before the win: the local score is reduced by wonStars, so
			// a local 48 with 3 won stars is ranked as 45. Each RankScore keeps that pre-climb
			// rank but the real final score, which OnPlayerSwapped re-ranks from.
			if( animateRank )
			{
				listView.Insert( lastPlayerIndex, playerWidget );
				minScore = GetPlayerFromSlot( listView[ 0 ] ).Score;
				rank = 1;
				foreach( Widget slot in listView )
				{
					var p = GetPlayerFromSlot( slot );
					var score = p.Score;
					if( p is LocalPlayer )
					{
						score -= wonStars;
					}
					if( score < minScore )
					{
						rank++;
						minScore = score;
					}
					SetupSlotRank( slot, rank );
					ranks.Add( new RankScore( slot, rank, p is LocalPlayer ? score + wonStars : score ) );
				}
			}

			if( wonStars > 0 )
			{
				// The counter starts at the pre-win score, and RunStarsAcquiredAnimation counts it
				// back up.
				var privScore = The.Progress.EoCTournamentProgress.LocalPlayer.Score - wonStars;
				counter.Text = CounterText.Localize( privScore );
			}

			Root.Updated += Update;

			// With manualAnimation the caller must start AnimateScoreChanging itself.
			if( !manualAnimation )
			{
				AnimateScoreChanging();
			}

			// scroll to adjust position
			var playerWidgetInListViewSpacePos = listView.ProjectToScrollAxis( playerWidget.CalcPositionInSpaceOf( listView.Content ) );
			// Centres the local slot in the viewport. With a 100-high slot and a 600-high
			// viewport, the offset is -250, so the slot sits mid-screen.
			var widgetInListViewVerticalHalfGap = (template.Height - listView.Content.ParentWidget.Height) * 0.5f;
			listView.ScrollTo( playerWidgetInListViewSpacePos + widgetInListViewVerticalHalfGap, instantly : true );
			initialized = true;

			FillKeyBoundCheatsList();
		}

		private IPlayer GetPlayerFromSlot( Lime.Widget slot )
		{
			return slot.Components.Get<PlayerComponent>().Player;
		}

		/// <summary>
		/// Polls once per second. isNetworkAvailable starts true, so the first poll while offline
		/// switches to the no-wifi button.
		/// </summary>
		private IEnumerator<object> CheckInternetConnectionTask()
		{
			while( true )
			{
				var netAvailable = Toolbox.IsNetworkAvailable();
				if( netAvailable != isNetworkAvailable )
				{
					OnChangeInternetConnectionState( Toolbox.IsNetworkAvailable() );
					isNetworkAvailable = netAvailable;
				}
				yield return 1f;
			}
		}

		/// <summary>
		/// While UpdateForcer reports the game locked, a LockingFrame covers the dialog for the
		/// animation. When the task ends and the lock is still set, the frame is disposed and an
		/// UpdateForcer is created with false.
		/// </summary>
		public void AnimateScoreChanging()
		{
			LockingFrame locker = null;
			if( UpdateForcer.IsGameLocked )
			{
				locker = new LockingFrame( Root, "AnimateScoreChanging" );
			}
			Root.Tasks.Add( AnimateScoreChangingTask().ContinueWith(() =>
			{
				if( UpdateForcer.IsGameLocked )
				{
					locker?.Dispose();
					new UpdateForcer( false );
				}
			}));
		}

		/// <summary>
		/// Nothing runs without won stars. The order is: wait for Initialize, fly the stars, allow
		/// scrolling, climb the slot, then turn the wheel 0.4 s later unless animations were
		/// finalized.
		/// </summary>
		private IEnumerator<object> AnimateScoreChangingTask()
		{
			if( wonStars <= 0 )
			{
				yield break;
			}
			yield return Task.WaitWhile( () => !initialized );
			yield return RunStarsAcquiredAnimation( wonStars );
			UnlockScrolling();
			if( animateRank && listView.Count > 0 )
			{
				var p = lastPlayerIndex;
				// Equal ranks mean equal scores, and the comparer puts the local player first
				// among those, so this finds the local player's new row.
				var n = players.FindIndex( it => it.Rank == newRank );
				yield return AnimateTask( p, n );
			}
			if( !completeAnimations )
			{
				yield return 0.4f;
				progressionWheel.Turn();
			}
		}

		/// <summary>
		/// Descending by score. On a tie the local player sorts first, and two other tied players
		/// compare equal.
		/// </summary>
		private int PlayersCompare( IPlayer p1, IPlayer p2 )
		{
			var result = p2.Score.CompareTo( p1.Score );

			if( result == 0 )
			{
				if( p1 is LocalPlayer )
				{
					return -1;
				}
				if( p2 is LocalPlayer )
				{
					return 1;
				}
			}

			return result;
		}

		/// <summary>
		/// Returns early once closed, and closes an open reward info popup first. In RewardPending
		/// the base close is deferred: it is passed as a callback to the event's reward processing,
		/// which is scheduled on the map's tasks. Map popups are shown only outside RewardPending.
		/// </summary>
		public override void Close()
		{
			if ( IsClosed ) {
				return;
			}
			if( rewardInfoDialog != null && !rewardInfoDialog.IsClosed )
			{
				rewardInfoDialog.Close();
				rewardInfoDialog = null;
			}

			@event.OnTournamentDialogClose( tournamentProgress, mapInternals );

			if( showPopupsAfterClose && tournamentProgress.State != State.RewardPending)
			{
				mapInternals.ShowPopups();
			}

			if( tournamentProgress.State == State.RewardPending )
			{
				mapInternals.Tasks.Add( () => @event.ProcessRewardPendingState( mapInternals, tournamentProgress, () => base.Close() ) );
			}
			else
			{
				base.Close();
			}
		}

		/// <summary>
		/// The local player's slot plays "My" and is remembered as playerWidget, and its TableName
		/// is shown. A non-generated name with any non-space character the font cannot draw is
		/// replaced by a generated name. It is seeded from the char code sums of the name's two
		/// halves; for "AB" these are 65 and 66. A one-character name seeds both values with that
		/// character.
		/// </summary>
		private void SetupSlot( Widget slot, IPlayer p, int rank )
		{
			var slotColumn = slot;
			var isLocalPlayer = p is LocalPlayer;

			slotColumn.RunAnimation( isLocalPlayer ? "My" : "Enemies" );

			var nameWidget = slotColumn[ "Name" ] as SimpleText;
			var name = p.LocalizedName;
			if( isLocalPlayer )
			{
				playerWidget = slotColumn;
				name = ((LocalPlayer) p).TableName;
			}
			if( !p.IsNameGenerated && name.Any( n => !char.IsWhiteSpace( n ) && !nameWidget.Font.CharSource.Contains( n ) ) )
			{
				if( name.Length >= 2 )
				{
					var firstMiddle = 0;
					var secondMiddle = 0;
					for( var i = 0; i < name.Length / 2; i++ )
					{
						firstMiddle += name[ i ];
					}

					for( var i = name.Length / 2; i < name.Length; i++ )
					{
						secondMiddle += name[ i ];
					}

					name = Fixtures.LocalizeGeneratedName( firstMiddle, secondMiddle );
				}
				else
				{
					name = Fixtures.LocalizeGeneratedName( name[ 0 ], name[ 0 ] );
				}
			}
			nameWidget.Text = name;
			nameWidget.OverflowMode = TextOverflowMode.Ellipsis;

			slotColumn[ "LikeCounter" ].Text = slotColumn[ "LikeCounter" ].Text.Localize( p.Score );

			SetupSlotRank( slotColumn, rank );
		}

		/// <summary>
		/// Ranks 1 to 3 get their own position marker and chest tier. Lower ranks show "other",
		/// with a Bronze chest only if reward-eligible. Without a chest the edges still play
		/// Bronze. The chest is re-run only when its tier marker changes, so repeated calls during
		/// the climb do not restart it.
		/// </summary>
		private void SetupSlotRank( Widget slot, int rank )
		{
			var slotColumn = slot;
			slotColumn[ "IconChest" ].Visible = false;
			slotColumn[ "Place" ].Text = rank.Localize();

			string posMarker = "other";
			string edgeMarker = null;

			switch ( rank ) {
				case 1:
					posMarker = "1st";
					edgeMarker = "Diamond";
					break;

				case 2:
					posMarker = "2nd";
					edgeMarker = "Gold";
					break;

				case 3:
					posMarker = "3rd";
					edgeMarker = "Silver";
					break;

				default:
					if (@event.IsEligibleForReward(rank))
						edgeMarker = "Bronze";
					break;
			}

			slotColumn[ "PosGroup" ].RunAnimation( posMarker );
			if (edgeMarker != null)
			{
				var chest = slotColumn[ "IconChest" ];
				chest.Visible = true;
				var currRun = chest["BaseGroup"].DefaultAnimation.RunningMarkerId;
				if( edgeMarker != currRun )
				{
					if( !chest.DefaultAnimation.IsRunning )
					{
						chest.RunAnimation( "Loop" );
					}
					chest["BaseGroup"].RunAnimation( edgeMarker );
					// The reward is resolved for this rank and the local player's league when the
					// slot is set up, and captured by the click handler.
					var config = @event.GetRewardForRank( rank, tournamentProgress.LocalPlayer.League );
					chest.HitTestTarget = true;
					chest.Clicked = () =>
					{
						rewardInfoDialog = new RewardInfo(config.GenerateBonuses( false, true ), true, null)
						{
							Title = "[21878] Collect stars to get these special rewards! PLACEHOLDER",
						};
						rewardInfoDialog.Loaded += () => Toolbox.ApplyEoCTournamentDecoration( rewardInfoDialog.Root );
					};
					slot[ "EnemiesEdgeGroup" ].RunAnimation( edgeMarker );
					slot[ "MyEdgeGroup" ].RunAnimation( edgeMarker );
				}
			}
			else
			{
				slot[ "EnemiesEdgeGroup" ].RunAnimation( "Bronze" );
				slot[ "MyEdgeGroup" ].RunAnimation( "Bronze" );
			}
		}

		/// <summary>
		/// Runs every frame once initialized. FinalLeaderboardPending shows Claim if the local rank
		/// earns a reward and OK otherwise, and disables the info, cancel, play, store and lives
		/// controls. GracePeriod closes the dialog. Past the soft end the timer reads a calculating
		/// message, and past the hard end the time bar is hidden.
		/// </summary>
		private void Update( float delta )
		{
			if( !initialized ) return;

			var progress = tournamentProgress;

			if( progress.State == State.FinalLeaderboardPending )
			{
				if( @event.IsEligibleForReward( tournamentProgress.LocalPlayer.LocalRank ) )
				{
					ChangeButtonsVisibility( enableClaim : true );
				}
				else
				{
					okButton.Visible = true;
				}
				Root[ "MedalGroup/IcoInfoGroup" ].Enabled = false;
				cancelButton.Enabled = false;
				playButton.Visible = false;
				Root[ "UIBottom/StoreGroup" ].RunAnimation( "Inactive" );
				Root[ "UIBottom/LivesGroup" ].RunAnimation( "Inactive" );
			}

			if( progress.State == State.GracePeriod )
			{
				Close();
			}

			if( @event.GetTimeLeftToSoftEnd().TotalSeconds < 0f )
			{
				timeTextWidget.Text = "[16716]Calculating Scores...";
			}

			if( @event.GetTimeLeft().TotalSeconds < 0f )
			{
				timeBarWidget.Visible = false;
			}

			bounceTimeout -= delta;

			if( bounceTimeout < 0f )
			{
				// Every 1 to 3 s, one random visible slot's chest replays its Loop. Only widgets
				// carrying a PlayerComponent are bounced.
				bounceTimeout = Mathf.RandomFloat( 1f, 3f );
				onScreenItems.Clear();
				foreach( Widget item in listView )
				{
					if( listView.IsItemOnscreen( item ) )
					{
						onScreenItems.Add( item );
					}
				}
				if( onScreenItems.Count > 0 )
				{
					var target = onScreenItems.Random();
					if( target.Components.Get<PlayerComponent>() != null )
					{
						target[ "IconChest" ].RunAnimation( "Loop" );
					}
				}
			}

			// Lives and shop are refreshed only while the tournament is not in an ending state.
			if( !( progress.State is State.EndPending or State.FinalLeaderboardPending or State.RewardPending ) )
			{
				livesComponent.Update();

				if( The.Progress.LimitLives() )
					livesComponent.LivesChanged();

				shopComponent.Update();
			}
		}

		/// <summary>
		/// Each star's spline homes onto the counter. Each Reached{i} marker adds one and clears
		/// its own action so it counts once. Example: 3 stars from a score of 48 show 45, then 46,
		/// 47 and 48.
		/// </summary>
		private IEnumerator<object> RunStarsAcquiredAnimation( int starsCount )
		{
			var currentScore = The.Progress.EoCTournamentProgress.LocalPlayer.Score - starsCount;
			counter.Text = CounterText.Localize( currentScore );
			var flyingStarsAnimation = GetFlyingStarsAnimation();
			var flyingAnimationTask = flyingStarsAnimation.RunAnimation( "StartFly", $"StarsAnimation{starsCount}" );
			var likeGroup = playerWidget[ "LikeCounterGroup" ];

			for( var i = 1; i <= starsCount; i++ )
			{
				var starsGroup = flyingStarsAnimation[ $"Stars0{starsCount}/Star0{i}Group" ];
				var counterWidget = playerWidget[ "LikeCounter" ];
				starsGroup[ $"SplineStar0{i}" ].Components.GetOrAdd<TravelMatch.Types.Components.SplineHomingComponent>().Target = counterWidget;

				var reachedMarker = flyingAnimationTask.Markers[ $"Reached{i}" ];
				reachedMarker.CustomAction = () =>
				{
					currentScore += 1;
					likeGroup.RunAnimation( "Start" );
					counter.Text = CounterText.Localize( currentScore );
					reachedMarker.CustomAction = null;
				};
			}

			yield return flyingAnimationTask;
			GetFlyingStarsAnimation().Visible = false;
		}

		/// <summary>
		/// Called when the climbing slot crosses into another row. Ranks are exchanged, except that
		/// a passed slot with an equal score keeps its own rank. The entries are swapped, then the
		/// whole list is dense re-ranked from the first entry's rank and score, and each slot's
		/// rank display is refreshed.
		/// </summary>
		private void OnPlayerSwapped( int prevIndex, int newIndex )
		{
			var pPrevScore = ranks[ prevIndex ].Score;
			var pNewScore = ranks[ newIndex ].Score;
			var pPrevRank = ranks[ prevIndex ].Rank;
			ranks[ prevIndex ].Rank = ranks[ newIndex ].Rank;
			if( pPrevScore != pNewScore )
			{
				ranks[ newIndex ].Rank = pPrevRank;
			}

			ranks.Swap( prevIndex, newIndex );
			var rank = ranks[ 0 ].Rank;
			var score = ranks[ 0 ].Score;
			foreach( var rankScore in ranks )
			{
				if( score > rankScore.Score )
				{
					score = rankScore.Score;
					rank++;
				}
				var prevRank = rankScore.Rank;
				rankScore.Rank = rank;
				if( prevRank != rank )
				{
					Console.WriteLine( $"From {prevRank} to {rank}" );
				}
				SetupSlotRank( rankScore.Slot, rankScore.Rank );
			}

			The.SoundManager.PlaySound("EoCTournament/eocChartCrossingOver");
		}

		/// <summary>
		/// Duration is 1 s plus 0.25 s per row beyond the first, capped at 4 extra rows: row 6 to
		/// row 1 takes 2 s, row 2 to row 1 takes 1 s. Manual positioning stops the list view from
		/// laying out the moving slots. Progress is eased with the 0.75 power, which starts fast
		/// and slows down.
		/// </summary>
		private IEnumerator<object> AnimateTask( int fromIndex, int toIndex )
		{
			var animationTime = 1f + (fromIndex - toIndex - 1).Clamp( 0, 4 ) * 0.25f;
			var time = 0f;
			var playerIndex = listView.IndexOf( playerWidget );
			var playerSlot = playerWidget;
			var pStart = playerSlot.CalcPositionInSpaceOf( listView.Content );
			var pEnd = listView[ toIndex ].CalcPositionInSpaceOf( listView.Content );
			playerSlot.Position = pStart;
			var prevPlayerIndex = lastPlayerIndex;
			listView.ManualItemsPositioning = true;

			while( true )
			{
				var done = false;
				var k = time / animationTime;
				if( k > 1f )
				{
					k = 1f;
					time = animationTime;
					done = true;
				}

				const float power = 0.75f;
				if( completeAnimations )
				{
					k = 1;
					done = true;
				}
				else
				{
					k = Mathf.Pow( k, power );
				}
				playerSlot.Position = Mathf.Lerp( k, pStart, pEnd );

				// Rows above the player's start row (each assumed to be one template height) stay
				// at H*i while the player is below them. As the player's top rises past H*(i+1),
				// they slide down by the overlap, ending one row lower at H*(i+1).
				for( var i = 0; i < playerIndex; i++ )
				{
					var slot = listView[ i ];

					if( playerSlot.Y + slot.Height <= template.Height * (i + 1) )
					{
						slot.Y = template.Height * (i + 1);
					}
					else if( playerSlot.Y > template.Height * (i + 1 ) )
					{
						slot.Y = template.Height * i;
					}
					else
					{
						slot.Y = template.Height * i + (template.Height * (i + 1) - playerSlot.Y);
					}
				}

				// Row under the player's centre: with Y = 250 and a height of 100, floor(300 /
				// 100) gives row 3.
				var currentIndex = ( int )Math.Floor( ( playerSlot.Y + template.Height * 0.5f ) / template.Height );
				if( prevPlayerIndex != currentIndex )
				{
					OnPlayerSwapped( prevPlayerIndex, currentIndex );
					prevPlayerIndex = currentIndex;
				}

				var playerWidgetInListViewSpacePos = listView.ProjectToScrollAxis(
					playerSlot.CalcPositionInSpaceOf( listView.Content ) );
				var widgetInListViewVerticalHalfGap = ( template.Height - listView.Content.ParentWidget.Height ) * 0.5f;
				listView.ScrollTo( playerWidgetInListViewSpacePos + widgetInListViewVerticalHalfGap, instantly : true );
				if( done )
				{
					The.SoundManager.PlaySound( "EoCTournament/eocChartClimb" );
					break;
				}
				time += Task.Current.Delta;
				yield return null;
			}

			// Once the motion ends, the slot is re-inserted at its target row and automatic layout
			// resumes.
			playerSlot.Unlink();
			listView.Insert( toIndex, playerSlot );
			listView.ManualItemsPositioning = false;
		}

		/// <summary>
		/// Claim and the time bar are mutually exclusive. Fireworks start only if not already on
		/// Start, so per-frame calls from Update do not restart them.
		/// </summary>
		private void ChangeButtonsVisibility( bool enableClaim )
		{
			claimButton.Enabled = enableClaim;
			claimButton.Visible = enableClaim;
			timeBarWidget.Visible = !enableClaim;

			if( enableClaim && Root[ "FireworksGroup" ].DefaultAnimation.RunningMarkerId != "Start" )
			{
				Root[ "FireworksGroup" ].RunAnimation( "Start" );
			}
		}

		private bool transitionToGameScreenRunning;

		/// <summary>
		/// Skips mapInternals.OnDialogClosed while the game screen transition runs. It drops the
		/// orientation handlers and makes the map root visible again after AnimationStopped hid it.
		/// </summary>
		public override void Close(string animation)
		{
			if( !transitionToGameScreenRunning )
			{
				mapInternals.OnDialogClosed();
			}

			foreach( var action in actions )
			{
				The.Application.OrientationChanged -= action;
			}
			The.Application.OrientationChanged -= ScrollToPlayerWidget;

			var dialog = ( Dialog )mapInternals;
			dialog.Root.Visible = true;
			
			base.Close( animation );
		}

		private void OnBtnStoreClick()
		{
			// Blocks a second shop while one is open. OnShopExitTask clears the flag.
			if( isStoreOpened ) return;

			isStoreOpened = true;
			ShopBuilder.CheckIfReadyAndContinue( () =>
			{
				new ShopBuilder()
					.SetCity( City.EoCTournament )
					.SetOnExitTask( OnShopExitTask )
					.SetRequestedPage( Toolbox.IsNetworkAvailable() ? ShopPages.Coins : ShopPages.None )
					.Build();
			} );
		}

		public Widget GetFlyingStarsAnimation()
		{
			return Root[ "FlyingStarsAnimation" ];
		}

		/// <summary>
		/// Refreshes lives after the shop exits, since purchases may have changed them, and allows
		/// the store to open again.
		/// </summary>
		private IEnumerator<object> OnShopExitTask( Dialog sender, bool auto )
		{
			livesComponent.LivesChanged();
			isStoreOpened = false;
			yield break;
		}
	}
}
