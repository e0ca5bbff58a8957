/*
 * Shows social friends' avatars on the map's level bullets. GetFriendsAtLevels groups users whose
 * current city is this city by how many levels they have completed, keeping at most five per
 * group. MergeAvatars reconciles those groups with the stored avatars: it hides avatars that are
 * gone and queues them for disposal in batches. It then loads button and slot assets in parallel,
 * and CreateFriendAvatars builds one AvatarHost per level. Init subscribes Update to
 * SocialManager.Synced so each sync reruns this pass, and Dispose unsubscribes. A per-frame task
 * collapses an expanded host when a mouse press lands outside it.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.ScreensAndDialogs.SceneElements;
using Match.Social;
using TravelMatch.Types.CustomWidgets;
using AvatarElement = Match.ScreensAndDialogs.SceneElements.AvatarElement;

namespace Match.Bullets
{
	public partial class FriendsAvatarsBulletsDecoration : BulletsDecoration
	{
		/// <summary>
		/// Keyed by a user's completed-level count, which GetBulletOrPlaceholder also uses as the
		/// bullet index. A friend with 3 completed levels therefore sits on bullet 3.
		/// </summary>
		private readonly Dictionary<int, List<FriendAvatar>> friendsAvatars = new Dictionary<int, List<FriendAvatar>>();
		private readonly List<AvatarHost> avatarHosts = new List<AvatarHost>();
		/// <summary>
		/// Avatars already detached and hidden, kept until UnlinkRemovedAvatarsIfNecessary disposes
		/// them in one batch.
		/// </summary>
		private readonly List<FriendAvatar> removedAvatars = new List<FriendAvatar>();
		private readonly string friendBtnAssetPath = "Game/Bullets/Decorations/FriendAvatarButton";
		private readonly string friendSlotAssetPath = "Game/Bullets/Decorations/FriendAvatarSlot";
		private City city;

		public void Update()
		{
			// Queued on the map root's tasks rather than run inline, so the sync handler returns
			// at once.
			bulletsController.Map.Root.Tasks.Add(UpdateFriendsOnMapAsyncTask);
		}

		/// <summary>
		/// Never ends. On a frame with a mouse press, every host whose widget is not under the
		/// pointer collapses, and yield null waits for the next frame.
		/// </summary>
		private IEnumerator<object> CollapseFriendsMonitoringTask()
		{
			while (true)
			{
				if (bulletsController.Map.Root.Input.WasMousePressed())
				{
					foreach (var host in avatarHosts)
					{
						if (!host.HostWidget.IsMouseOverThisOrDescendant())
							host.Collapse();
					}
				}
				yield return null;
			}
		}

		public override IEnumerator<object> Init(BulletsController bulletsController)
		{
			// The base Init must run first because it supplies bulletsController. city is read
			// next because GetFriendsAtLevels filters on it.
			yield return base.Init(bulletsController);
			city = bulletsController.City;
			The.SocialManager.Synced += Update;
			bulletsController.Map.Root.Tasks.Add(CollapseFriendsMonitoringTask);
			yield return UpdateFriendsOnMapAsyncTask();
		}

		public override void Dispose()
		{
			The.SocialManager.Synced -= Update;
		}

		private IEnumerator<object> UpdateFriendsOnMapAsyncTask()
		{
			// The argument 5 caps how many avatars one level can hold.
			Dictionary<int, List<FriendAvatar>> friendsForLevels = GetFriendsAtLevels(5);
			MergeAvatars(friendsForLevels);
			UnlinkRemovedAvatarsIfNecessary();
			
			// With no friends to show, no assets are loaded.
			if (friendsAvatars.Count == 0)
				yield break;
			
			// One button per level and one slot per avatar. For example, 2 friends at level 3 and
			// 1 at level 7 give 2 buttons and 3 slots.
			int uniqueAvatarsCount = friendsAvatars.Sum(entry => entry.Value.Count);
			
			var buttonAssetPool = new NodeAssetPool<LazyFrame>(friendBtnAssetPath, out var buttonsPool,
				count: friendsAvatars.Count);
			var slotAssetPool = new NodeAssetPool<LazyFrame>(friendSlotAssetPath, out var slotsPool,
				count: uniqueAvatarsCount);
			
			var buttonsLoading = buttonAssetPool.LoadAsyncTask();
			var slotsLoading = slotAssetPool.LoadAsyncTask();
			yield return TaskExtensions.RunParallel(buttonsLoading, slotsLoading);
			
			CreateFriendAvatars(buttonsPool, slotsPool);
		}

		/// <summary>
		/// Levels past the loaded bullets fall back to a placeholder named "Bullet_{level}". The
		/// result is null when neither exists, and AvatarHost then leaves its button unattached.
		/// </summary>
		private Widget GetBulletOrPlaceholder(int level) => level < bulletsController.Bullets.Count
			? bulletsController[level].Button
			: bulletsController.Placeholders.TryGetValue(key: $"Bullet_{level}", out var placeholder)
				? placeholder
				: null;

		private void UnlinkRemovedAvatarsIfNecessary()
		{
			// Detached widgets stay hidden in the tree until at least ten have built up.
			if (removedAvatars.Count < 10)
				return;
			
			foreach (var removedAvatar in removedAvatars)
			{
				removedAvatar?.UnlinkAndDispose();
			}
			
			removedAvatars.Clear();
		}

		/// <summary>
		/// Skips users with no progress, with a different current city, or with no data for this
		/// city. Once a level holds maxFriends avatars, later users at that level are skipped, so
		/// the earliest in Users order win.
		/// </summary>
		private Dictionary<int, List<FriendAvatar>> GetFriendsAtLevels(int maxFriends)
		{
			var friends = new Dictionary<int, List<FriendAvatar>>();

			if (The.SocialDatabase?.Users == null)
				return friends;

			foreach (SocialUser user in The.SocialDatabase.Users)
			{
				GameProgress userProgress = user.GameProgress;

				if (userProgress == null || userProgress.GetCurrentCity() != city)
					continue;

				CityData userCityData = userProgress.GetCityDataRaw(city);
				
				if (userCityData == null)
					continue;

				int userLevelsCompleted = userCityData.Levels.Count;

				if (!friends.TryGetValue(userLevelsCompleted, out var friend))
				{
					friend = new List<FriendAvatar>();
					friends.Add(userLevelsCompleted, friend);
				}

				if (friend.Count == maxFriends)
					continue;
				
				friend.Add(new FriendAvatar(userLevelsCompleted, user));
			}

			return friends;
		}

		/// <summary>
		/// Iterates a copy of the dictionary and of each list so entries can be removed mid-loop.
		/// An existing avatar survives only if the new data holds the same User at the same level;
		/// otherwise it is removed, hidden and queued for disposal.
		/// </summary>
		private void MergeAvatars(Dictionary<int, List<FriendAvatar>> newAvatars)
		{
			foreach (var (level, friends) in new Dictionary<int, List<FriendAvatar>>(friendsAvatars))
			{
				if (friends == null)
					continue;

				foreach (var friend in friends.ToList())
				{
					if (friend == null)
						continue;
					if (!newAvatars.TryGetValue(level, out var avatarsAtLevel))
						avatarsAtLevel = new List<FriendAvatar>();
					
					if (avatarsAtLevel.FirstOrDefault(f => f.User == friend.User) is null)
					{
						friends.Remove(friend);
						friend.Detach();
						removedAvatars.Add(friend);
					}
					
					// A level with nothing in the new data is dropped from the stored map
					// entirely.
					if (avatarsAtLevel.Count == 0)
						friendsAvatars.Remove(level);
				}
			}
			
			// Second pass adds only users not already stored at that level, so surviving avatars
			// keep their existing FriendAvatar objects.
			foreach (var (level, friends) in newAvatars)
			{
				if (friends == null)
					continue;
				
				foreach (var friend in friends)
				{
					if (friend == null)
						continue;
					
					if (!friendsAvatars.TryGetValue(level, out var avatarsAtLevel))
					{
						avatarsAtLevel = new List<FriendAvatar>();
						friendsAvatars.Add(level, avatarsAtLevel);
					}
					
					if (avatarsAtLevel.FirstOrDefault(f => f.User == friend.User) is null)
						avatarsAtLevel.Add(friend);
				}
			}
		}

		private void CreateFriendAvatars(Queue<LazyFrame> buttonsPool, Queue<LazyFrame> slotsPool)
		{
			// Each level takes one button, and AvatarHost takes one slot per friend. Because both
			// pools were sized from this same dictionary, they should end empty.
			foreach (var (level, friends) in friendsAvatars)
			{
				if (friends == null)
					continue;
				
				Widget bullet = GetBulletOrPlaceholder(level);
				
				// The host receives its own copy of the list, so later merges do not change its
				// Friends.
				avatarHosts.Add(new AvatarHost(bullet, level, buttonsPool.Dequeue(), friends.ToList(), slotsPool));
			}
			
			if (buttonsPool.Count > 0 || slotsPool.Count > 0)
				Logger.Error("Wrong friend avatars pool count");
		}

		/// <summary>
		/// One friend's slot widget, with a name hint that toggles on click.
		/// </summary>
		private class FriendAvatar
		{
			private readonly int level;
			private Widget widget;
			public readonly SocialUser User;
			private int hintState;

			/// <summary>
			/// hintState indexes this array: 0 plays "Show" and 1 plays "Hide".
			/// </summary>
			private static readonly string[] hintStateMarkers = { "Show", "Hide" };
			private const int HintState_Shown = 0;
			private const int HintState_Hidden = 1;
			
			private Widget hint;

			public FriendAvatar(int level, SocialUser user)
			{
				this.level = level;
				User = user;
			}

			public void AttachWidget(Widget host, Widget widget, int index, bool isClickable)
			{
				this.widget = widget;
				// An empty GameProgress stands in when the user has none.
				AvatarElement.Create(widget["Avatar"], User.GameProgress ?? new GameProgress(), User.AvatarSprite);

				this.CreateSlotAnimation(widget, index);
				
				widget.AddToNode(host);

				this.hintState = HintState_Hidden;
				this.hint = widget.Nodes["Hint"] as Widget;
				var text = this.hint.Nodes["Text"] as SimpleText;
				text.Text = this.User.LocalizedName;
				// Sizes the hint to the measured name plus 30 by 10 of padding.
				this.hint.Size = text.MeasureText().Size + new Vector2(30, 10);
				this.hint.Layer = 7;

				// From hidden, (1 + 1) % 2 = 0 moves to Shown and plays "Show". From shown, it
				// goes back to Hidden and plays "Hide".
				widget.Clicked += () =>
				{
					if (this.hintState == HintState_Hidden)
					{
						this.hintState = (this.hintState + 1) % hintStateMarkers.Length;
						this.hint.RunAnimation(markerId: hintStateMarkers[this.hintState]);
					}
					else if (this.hintState == HintState_Shown)
					{
						this.hintState = HintState_Hidden;
						this.hint.RunAnimation(markerId: hintStateMarkers[HintState_Hidden]);
					}
				};

				// A sole friend is clickable at once. Otherwise the slots become clickable only
				// after the host expands, through SetClickable.
				widget.HitTestTarget = isClickable;
			}

			/// <summary>
			/// Hides a shown hint and turns off clicks until the host expands again.
			/// </summary>
			public void Collapse()
			{
				if (this.hintState == HintState_Shown)
				{
					this.hintState = HintState_Hidden;
					this.hint.RunAnimation(markerId: hintStateMarkers[HintState_Hidden]);
				}

				widget.HitTestTarget = false;
			}

			/// <summary>
			/// Hides and renames the widget but leaves it in the tree; UnlinkAndDispose removes it
			/// later.
			/// </summary>
			public void Detach()
			{
				widget.Id = "DETACHEDFRIENDWIDGET";
				widget.Visible = false;
			}

			public void UnlinkAndDispose()
			{
				widget?.UnlinkAndDispose();
			}
			
			/// <summary>
			/// When idle, slots stack diagonally by (5, -5) per index. At click they spread in a
			/// row one slot width apart. For example, index 2 with width 40 goes from (10, -10) to
			/// (80, 0) between frames 20 and 26, holds until 54, and returns by 60.
			/// </summary>
			private void CreateSlotAnimation(Widget slot, int index)
			{
				var idle = Vector2.Zero + (new Vector2(5, -5) * index);
				var click = Vector2.Zero + (new Vector2(slot.Width, 0) * index);
				
				slot.Position = idle;
				
				var animator = slot.Animators["Position"] as Animator<Vector2>;
				
				animator.Keys.Add(0, idle);
				animator.Keys.Add(20, idle);
				animator.Keys.Add(26, click);
				animator.Keys.Add(54, click);
				animator.Keys.Add(60, idle);
			}

			public void SetClickable(bool clickable = true)
			{
				widget.HitTestTarget = clickable;
			}
		}

		private partial class AvatarHost
		{
			/// <summary>
			/// The button widget. The collapse monitor tests the pointer against it and its
			/// descendants.
			/// </summary>
			public Widget HostWidget { get; private set; }
			public List<FriendAvatar> Friends { get; private set; }

			/// <summary>The button sits on the bullet; a tap fans out its friends' slots, each taken from the pool.</summary>
			public AvatarHost(Widget bullet, int level, LazyFrame button, List<FriendAvatar> friends, Queue<LazyFrame> slotsPool)
			{
				HostWidget = button;
				Friends = friends;
				var container = (Widget)button.Nodes["FbAvatarFriends"];
				for (var i = 0; i < friends.Count; i++)
					friends[i].AttachWidget(container, slotsPool.Dequeue(), i, friends.Count == 1);
				if (bullet != null)
					button.AddToNode(bullet);
				// Only hosts with two or more friends expand. The button stops taking hits so that
				// taps reach the slots instead.
				button.Clicked += () => {
					if (Friends.Count < 2)
						return;
					container.RunAnimation(markerId: "Expand");
					button.HitTestTarget = false;
					foreach (var friend in Friends)
						friend.SetClickable();
				};
			}

			/// <summary>
			/// Does nothing for fewer than two friends, matching the expand rule.
			/// </summary>
			public void Collapse()
			{
				if (Friends.Count < 2)
					return;
				
				var distributeContainer = this.HostWidget.Nodes["FbAvatarFriends"] as Widget;
				// Runs "Collapse" only when the container's animation is before the Collapse
				// marker and not before the Expand marker.
				if (distributeContainer.IsAnimationBeforeMarker("Collapse") && !distributeContainer.IsAnimationBeforeMarker("Expand"))
				{
					distributeContainer.RunAnimation(markerId: "Collapse");
				}

				this.HostWidget.HitTestTarget = true;
				foreach (var friend in this.Friends)
				{
					friend.Collapse();
				}
			}
		}
	}
}
