/*
 * Builds the main Gummy Olympics event screen. The constructor creates the HUD, the buttons, the
 * timer and the progress bar from named child widgets, and starts the lockable list with four
 * controls. InitializeTask must then run as a coroutine: it loads one card animation per
 * competition and creates three play groups per competition (main, horizontal and vertical
 * layouts). Only the main groups are added to the lockable list and to Show and Hide; the
 * horizontal and vertical ones are shown instantly and left alone after that.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland;
using Match.BuildYourIsland.IslandMap.Interface;
using Match.BuildYourIsland.IslandMap.Interface.BottomHud;
using Match.Events.GummyOlympics.Dialogs.Common;
using Match.Events.GummyOlympics.Dialogs.Common.InfographicsButton;
using Match.Events.GummyOlympics.Dialogs.Common.ProgressBar;
using Match.Events.GummyOlympics.Dialogs.EventDialog.PlayGroup;
using Match.Events.GummyOlympics.Dialogs.EventDialog.TrophyRoomButton;

namespace Match.Events.GummyOlympics.Dialogs.EventDialog
{
	public class GummyOlympicsDialogUserInterface : LockableUserInterface
	{
		private readonly List<ILockableUIElement> lockableUIElements;
		private readonly GummyOlympicsEvent @event;

		private BottomHudGroup bottomHud;

		public BottomHudGroup BottomHud
		{
			get
			{ 
				return bottomHud;
			}
		}

		private OptionsButton optionsButton;

		public OptionsButton OptionsButton
		{
			get
			{ 
				return optionsButton;
			}
		}

		private InfographicsButton infographicsButton;

		public InfographicsButton InfographicsButton
		{
			get
			{ 
				return infographicsButton;
			}
		}

		private TrophyRoomButton.TrophyRoomButton trophyRoomButton;

		public TrophyRoomButton.TrophyRoomButton TrophyRoomButton
		{
			get
			{ 
				return trophyRoomButton;
			}
		}

		private Timer timer;

		public Timer Timer
		{
			get
			{ 
				return timer;
			}
		}

		private EventProgressBar eventProgressBar;

		public EventProgressBar EventProgressBar
		{
			get
			{ 
				return eventProgressBar;
			}
		}


		private List<PlayGroup.PlayGroup> playGroups;

		public List<PlayGroup.PlayGroup> PlayGroups 
		{
			get
			{ 
				return playGroups;
			}
		}


		private List<PlayGroup.PlayGroup> playGroupsHorizontal;

		public List<PlayGroup.PlayGroup> PlayGroupsHorizontal 
		{
			get
			{ 
				return playGroupsHorizontal;
			}
		}


		private List<PlayGroup.PlayGroup> playGroupsVertical;

		public List<PlayGroup.PlayGroup> PlayGroupsVertical 
		{
			get
			{ 
				return playGroupsVertical;
			}
		}

		private CompetitionFinalAnimation competitionFinalAnimation;
		public CompetitionFinalAnimation CompetitionFinalAnimation
		{
			get
			{
				return competitionFinalAnimation;
			}
		}

		private TapToSpeedUpAnimation tapToSpeedUpAnimation;
		public TapToSpeedUpAnimation TapToSpeedUpAnimation
		{
			get
			{
				return tapToSpeedUpAnimation;
			}
		}

		public override IEnumerable<ILockableUIElement> LockableUIElements => lockableUIElements;

		public GummyOlympicsDialogUserInterface(Widget root, GummyOlympicsEvent @event) : base(root)
		{
			this.@event = @event;
			bottomHud = new BottomHudGroup(root["BottomHUD"], EventQueue);
			optionsButton = new OptionsButton(root["BtnOptionsGroup"], EventQueue);
			infographicsButton = new InfographicsButton(root["ButtonInfoGroup"], EventQueue);
			trophyRoomButton = new TrophyRoomButton.TrophyRoomButton(root["ButtonTrophyRoomGroup"], EventQueue);
			timer = new Timer(root["TimerGroup"], @event);
			eventProgressBar = new EventProgressBar(root["EventProgressBarGroup"], EventQueue, @event.Progress.Data.Competitions);

			playGroups = new List<PlayGroup.PlayGroup>();
			playGroupsHorizontal = new List<PlayGroup.PlayGroup>();
			playGroupsVertical = new List<PlayGroup.PlayGroup>();
			competitionFinalAnimation = new CompetitionFinalAnimation(root);
			tapToSpeedUpAnimation = new TapToSpeedUpAnimation(root);

			// The play groups are left out here because they only exist once InitializeTask has
			// run; it appends the main ones to this list.
			lockableUIElements = new List<ILockableUIElement>
			{
				this.bottomHud,
				this.optionsButton,
				this.infographicsButton,
				this.trophyRoomButton,
			};
		}

		public IEnumerator<object> InitializeTask()
		{
			var competitions = @event.Progress.Data.Competitions;
			// The loaders are kept in competition order, so after loading, assetLoaders[i] holds
			// the card for competitions[i].
			var assetLoaders = new List<NodeAssetLoader<Widget>>(competitions.Count);
			foreach(var competition in competitions)
			{
				var assetLoader = new NodeAssetLoader<Widget>(@event.GetFolderPath() + "/Data/Competitions/" + competition + "/CardAnimation");
				assetLoaders.Add(assetLoader);
			}
			var assetLoadersArray = assetLoaders.ToArray();
			yield return AssetLoader.LoadAsync(assetLoadersArray);

			for(int i = 0; i < competitions.Count; i++)
			{
				var prefab = assetLoaders[i].Asset;

				var playGroup1 = root[$"PlayGroup{i + 1}"];
				var playGroup2 = root[$"PlayGroup{i + 1}_Horizontal"];
				var playGroup3 = root[$"PlayGroup{i + 1}_Vertical"];

				var competition = competitions[i];

				// Both clones are taken before the original prefab goes into the main layout, so
				// they come from the unmodified prefab rather than one that already carries the
				// main card's position and animators.
				CreatePlayGroup(playGroup2, prefab.Clone<Widget>(), competition, playGroupsHorizontal);
				CreatePlayGroup(playGroup3, prefab.Clone<Widget>(), competition, playGroupsVertical);
				CreatePlayGroup(playGroup1, prefab, competition, playGroups);
			}

			lockableUIElements.AddRange(playGroups);

			foreach(var playGroup in playGroupsHorizontal)
			{
				playGroup.ShowHideAni.Show(true);
			}

			foreach(var playGroup in playGroupsVertical)
			{
				playGroup.ShowHideAni.Show(true);
			}
		}

		/// <summary>
		/// Swaps the layout's "PlayCard" placeholder for the loaded card content. The content takes
		/// the placeholder's place in the sibling order, its position and its animators, and the
		/// placeholder is disposed. The PlayGroup is built only after this, so it wraps the widget
		/// tree with the card content already in place.
		/// </summary>
		private void CreatePlayGroup(Widget playGroupWidget, Widget content, string competition, List<PlayGroup.PlayGroup> playGroups)
		{
			var playCard = playGroupWidget["PlayCard"];

			content.InsertBefore(playCard);
			content.Position = playCard.Position;

			// ToList takes a snapshot because the loop removes from the collection it walks;
			// moving the animators over lets whatever the placeholder animated now animate the
			// card.
			foreach (var animator in playCard.Animators.ToList())
			{
				playCard.Animators.Remove(animator);
				content.Animators.Add(animator);
			}

			playCard.UnlinkAndDispose();

			PlayGroup.PlayGroup playGroup = new PlayGroup.PlayGroup(playGroupWidget, EventQueue, competition, @event);
			playGroups.Add(playGroup);
		}

		/// <summary>
		/// Yields the main, horizontal and vertical groups for one competition. The index is valid
		/// only after InitializeTask has filled the lists; before that, the first access throws.
		/// </summary>
		public IEnumerable<PlayGroup.PlayGroup> EnumeratePlayGroupsForCompetitionIndex(int index)
		{
			yield return playGroups[index];
			yield return playGroupsHorizontal[index];
			yield return playGroupsVertical[index];
		}

		/// <summary>
		/// Starts every show animation at once and waits for all of them to finish, with the play
		/// groups combined into one nested wait.
		/// </summary>
		public IEnumerator<object> Show(bool instant = false)
		{
			yield return TaskExtensions.WaitAll(
				BottomHud.ShowHideAni.Show(instant),
				this.OptionsButton.ShowHideAni.Show(instant),
				this.InfographicsButton.ShowHideAni.Show(instant),
				this.TrophyRoomButton.ShowHideAni.Show(instant),
				this.Timer.ShowHideAni.Show(instant),
				this.EventProgressBar.ShowHideAni.Show(instant),
				TaskExtensions.WaitAll(this.PlayGroups.Select(group => group.ShowHideAni.Show(instant)))
			);
		}

		public IEnumerator<object> Hide(bool instant = false)
		{
			yield return TaskExtensions.WaitAll(
				BottomHud.ShowHideAni.Hide(instant),
				this.OptionsButton.ShowHideAni.Hide(instant),
				this.InfographicsButton.ShowHideAni.Hide(instant),
				this.TrophyRoomButton.ShowHideAni.Hide(instant),
				this.Timer.ShowHideAni.Hide(instant),
				this.EventProgressBar.ShowHideAni.Hide(instant),
				TaskExtensions.WaitAll(this.PlayGroups.Select(group => group.ShowHideAni.Hide(instant)))
			);
		}

		/// <summary>
		/// Looks the reward widget up through "EventProgressBarGroup", the same child the progress
		/// bar is built from.
		/// </summary>
		public Widget GetMainRewardWidget()
		{
			return root["EventProgressBarGroup"]["MainReward"];
		}
	}
}
