/*
 * Defines the map's queued flow events and the base class for map collectibles. Each flow event
 * pairs a ShouldShow check, which the map evaluates against current progress, with a PlayEventTask
 * coroutine that shows a dialog, tutorial or badge and updates state so the check stops passing.
 * Lock and unlock events share a button-lock key through a factory that forwards it from one to
 * the other. BasicCollectible tracks a character on the map over a window of ten levels. It sets
 * its status in the constructor from saved progress, drives its bubble and its counter, and flies
 * the camera to the character when it is introduced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Tutorial;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map {
	/// <summary>
	/// Класс Карты.
	/// </summary>
	public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, BuildYourIsland.TicketMania.IIslandBadgeHandler {
		
		/// <summary>
		/// Событие окончания скидки TrialLifeLifter.
		/// </summary>
		public partial class TrialLifeLifterDiscountEndingEvent : MapFlowEvent<Map> {
			/// <summary>
			/// Quick rejections come first: a zero sale duration, already fired in this instance,
			/// already handled in saved progress, or a discount mode other than AfterEvent. After
			/// that, an unpurchased life lifter inside the after-event discount range shows the
			/// event at once.
			/// </summary>
			public override bool ShouldShow(Map map) {
				if (@event.Config.ExpirationSaleDuration.TotalSeconds == 0 ||
					fired ||
					@event.Progress.AfterEventDiscountEndedHandled ||
					@event.Config.DiscountMode != TrialLifeLifter.TrialLifeLifter.Discount.DiscountMode.AfterEvent) {
					return false;
				}
				DateTime nowTime = TimeServer.GetTime(false);
				if (!The.Progress.IsLifeLifterPurchased() && @event.Progress.AfterEventDiscountEndedUnlockRange.IsEffectiveInclusive(nowTime)) {
					return true;
				}
				UnlockRange? range = @event.Progress.UnlockRange;
				if (range == null) {
					return false;
				}
				// When the offer must outlive the trial and now is already past the range, now is
				// shifted back by the sale duration, so the event waits for the sale window too.
				// Example: range ends 12:00 and the duration is 2h. At 13:00 the shifted time is
				// 11:00, so 12:00 <= 11:00 is false. At 14:00 it becomes 12:00 and the event
				// shows.
				if (@event.OfferShouldBeAvailableWhenTrialEnds()) {
					if (!range.Value.IsEffectiveInclusive(nowTime)) {
						nowTime = nowTime.Add(-@event.Config.ExpirationSaleDuration);
					}
				}
				return range.Value.End <= nowTime && !fired;
			}
			/// <summary>
			/// Задача, отображающая событие.
			/// </summary>
			public override IEnumerator<object> PlayEventTask(Map map) {
				// fired is set before the dialog opens, so a re-check while it is open returns
				// false. The persistent handled flag is written only after the dialog disappears.
				fired = true;
				@event.Progress.LastTimeShown = TimeServer.GetTime(false);
				TrialLifeLifter.TrialLifeLifter.ExpirationDialog dialog = new TrialLifeLifter.TrialLifeLifter.ExpirationDialog();
				yield return dialog.WaitForDisappear();
				@event.Progress.AfterEventDiscountEndedHandled = true;
			}
		}
		/// <summary>
		/// Событие анимации покупки LifeLifter
		/// </summary>
		public class LifeLifterPurchaseAnimationEvent : MapFlowEvent<Map> {
			/// <summary>
			/// Not one-shot: the event repeats for as long as the requested flag stays set. The
			/// animation callback clears that flag, and Save then persists it.
			/// </summary>
			public override bool ShowOnce {
				get { return false; }
			}
			public override IEnumerator<object> PlayEventTask(Map map) {
				yield return map.livesComponent.ShowLifeLifterPurchaseAnimationTask(() => {
					The.Progress.LifeLifterPurchaseAnimationRequested = false;
				});
				The.ApplicationData.Save();
			}
			public override bool ShouldShow(Map map) {
				// Deferred while the wheel of fortune is about to appear, so the two presentations
				// do not overlap.
				return The.Progress.LifeLifterPurchaseAnimationRequested && !WheelOfFortuneFree.WheelIsGoingToShowUp;
			}
		}
		public class TicketManiaTutorial : MapFlowEvent<Map> {
			public override IEnumerator<object> PlayEventTask(Map map)
			{
				// The first TicketMania badge is scrolled to instantly and then awaited through
				// the scroll task before the accent asset loads.
				var badge = map.badgeManager.GetFirstBadgeOfType<BuildYourIsland.TicketMania.MapBadge>();
				map.badgeManager.ScrollTo((Badge)badge, false);
				yield return map.badgeManager.ScrollToTask(badge);
				AssetLoader<Widget>.AssetResult assetNotice;
                BuildYourIsland.TicketMania.MapBadge ticketmaniaBadge = badge;
				// The load fills assetNotice through the out parameter. The template is disposed
				// by the using block once the tutorial has finished.
				yield return new NodeAssetLoader<Widget>(The.EventManager.BuildYourIsland.TutorialTicketManiaBadgeAccentPath, out assetNotice, null).LoadAsync();
				using (Widget accentTemplate = assetNotice.Asset) {
					TutorialInfo info = new TutorialInfo {
						Text = "[26887]Looks like you earned enough Gold Bars to build something on your Island! Check it out!",
						Accent = TutorialAccent.Custom,
						CustomAccentTemplate = accentTemplate,
						DimMode = TutorialBackgroundDim.ExtraDark,
						Highlight = TutorialHighlight.FingerTap,
						SamAnimation = TravelMatch.Types.Sam.SamAnimation.Handshake,
						CloseMode = TutorialCloseMode.ClickThrough,
						CalcTargetPoint = () => ticketmaniaBadge.Root["BtnEvent"].GlobalCenter,
						UpdateHighlightEveryFrame = true
					};

					// During the tutorial the badge's Clicked handler is swapped for one that only
					// records a tap. The original is restored afterwards and invoked only if a tap
					// was recorded.
					var badgeClickedCached = ticketmaniaBadge.Clicked;
					ticketmaniaBadge.Clicked = TicketManiaClickedHandler;

					var controlPanel = map.Root.Find<Frame>("ControlPanel");
					TutorialScene scene = map.ShowTutorialScene(info, City.BuildYourIsland);

					// An orientation change re-scrolls to the badge. Input is restricted to the
					// badge root while the scene waits for the click-through and its
					// disappearance.
					using (var orientationLock = Toolbox.OrientationActionLock(() => map.badgeManager.ScrollTo((Badge)ticketmaniaBadge, true))) {
						using (ticketmaniaBadge.Root.RestrictInputScope()) {
							yield return scene.WaitClickThrough();
							yield return scene.WaitForDisappear();
						}
					}

					ticketmaniaBadge.Clicked = badgeClickedCached;
					TutorialType.TicketManiaEnoughForSpot.SetAsShown();

					if(ticketmaniaBadge.NeedShowTutorialOnPromo)
						badgeClickedCached?.Invoke();
				}

				// Local function used as the temporary Clicked handler. It only sets
				// NeedShowTutorialOnPromo.
				void TicketManiaClickedHandler() => ticketmaniaBadge.NeedShowTutorialOnPromo = true;
			}

			/// <summary>
			/// Shown only outside weekend getaway cities, once, while TicketMania is active with at
			/// least one ticket collected, and only if some island area has something to build.
			/// </summary>
			public override bool ShouldShow(Map map) {
				if(CityExtensions.IsWeekendGetawayCity(map.city))
					return false;

				if(TutorialType.TicketManiaEnoughForSpot.IsShown())
					return false;

				if(!The.EventManager.TicketMania.IsActive())
					return false;

				if(The.EventManager.TicketMania.Progress.TotalCollectedTickets == 0)
					return false;

				if (The.EventManager.BuildYourIsland.TryGetModel(out var model))
					return model.Areas.Any(a=> a.HasAnythingToBuild(The.EventManager.BuildYourIsland.EconomyManager));

				return false;
			}
		}
		public class TicketManiaEndedEvent<T> : MapFlowEvent<T>
			where T : IMapInternals {

			public override bool ShowOnce {
				get { return false; }
			}

			/// <summary>
			/// Re-reads the TicketMania event from the event manager on every access.
			/// </summary>
			private BuildYourIsland.TicketMania.TicketMania @event => The.EventManager.TicketMania;
			public override IEnumerator<object> PlayEventTask(T map) {

				yield return @event.ShowEventEndingMessage();

			}
			public override bool ShouldShow(T map) {
				return @event.ShouldShowEndingMessage();
			}
		}
		public class StarterPackBadgeIntroductionFlow<T> : MapFlowEvent<T> where T : IMapInternals {

			public override bool ShowOnce => false;

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// Does nothing without a starter pack badge. CanBeShown is set before awaiting the
				// crossfade, so ShouldShow turns false and the flow does not repeat even though
				// ShowOnce is false.
				var badge = map.BadgeManager.GetFirstBadgeOfType<StarterPackBadge>();
				if (badge == null)
					yield break;

				badge.CanBeShown = true;

				yield return Map.AwaitForCrossfadeClosureTask();

				yield return map.BadgeManager.TryShowBadgeTask(badge);
            }

			public override bool ShouldShow(T map)
			{
				var badge = map.BadgeManager.GetFirstBadgeOfType<StarterPackBadge>();
				return badge != null && !badge.CanBeShown;
            }
		}
		public class GoldenOfferPromoFlow<T> : MapFlowEvent<T> where T : IMapInternals {

			public override bool ShowOnce {
				get { return false; }
			}
			private BuildYourIsland.TicketMania.TicketMania @event => The.EventManager.TicketMania;

			public override IEnumerator<object> PlayEventTask(T map) {

				// The promo dialog receives the TicketMania event and the map's city. Showing it
				// again is governed entirely by ShouldShowGoldenOfferPromo.
				var dialog = new BuildYourIsland.GoldenOfferPromoDialog(@event, map.City);
				yield return dialog.WaitForDisappear();
			}
			public override bool ShouldShow(T map) {
				return @event.ShouldShowGoldenOfferPromo();
			}
		}
		public class GoldenOfferAfterPurchaseFlow<T> : MapFlowEvent<T> where T : IMapInternals {

			private BuildYourIsland.TicketMania.TicketMania @event => The.EventManager.TicketMania;

			public override bool ShowOnce {
				get { return false; }
			}

			public override IEnumerator<object> PlayEventTask(T map)
			{
				// The pending flag is cleared first, so the event is not queued again while its
				// badge and promo are playing.
				@event.IsGoldenOfferIntroPending = false;

				var badge = map.BadgeManager.GetFirstBadgeOfType<BuildYourIsland.TicketMania.MapBadge>();
				badge.UseIntroductionShow = true;

				yield return map.BadgeManager.TryShowBadgeTask(badge);

				// Relies on the map implementing IIslandBadgeHandler, as Map does. The handler
				// supplies the promo state and is told whether the CTA was clicked.
				var handler = map as BuildYourIsland.TicketMania.IIslandBadgeHandler;
				var promo = new BuildYourIsland.TicketManiaPromoDialog(@event, handler.PromoState, true, false);

				yield return promo.WaitForDisappear();

				handler.OnPromoDialogClosed(promo.IsCTAClicked);
			}
			public override bool ShouldShow(T map) {
				return @event.IsActive() && @event.IsGoldenOfferIntroPending;
			}
		}
		/// <summary>
		/// Holds one condition for a lock or unlock event. A null condition makes ShouldShow return
		/// false.
		/// </summary>
		private abstract class BaseMapButtonsEvent : MapFlowEvent<Map> {
			private readonly Func<bool> condtion;

			protected BaseMapButtonsEvent(Func<bool> condition) {
				this.condtion = condition;
			}
			public override bool ShouldShow(Map map) {
				return condtion?.Invoke() ?? false;
			}
		}
		
		/// <summary>
		/// Locks the buttons under the map root and publishes the key that the lock returns through
		/// KeyGenerated.
		/// </summary>
		private class LockMapButtonsEvent<T> : BaseMapButtonsEvent {
			public event Action<int> KeyGenerated;

			public LockMapButtonsEvent(Func<bool> condition) : base (condition) {
			}

			public override IEnumerator<object> PlayEventTask(Map map) {
				var key = map.LockButtons(map.Root);
				KeyGenerated?.Invoke(key);
				yield break;
			}
		}
		
		private class UnlockMapButtonsEvent<T> : BaseMapButtonsEvent {

			/// <summary>
			/// Stays 0 until the paired lock event supplies its key through SetKey. For that reason
			/// the lock event has to play before this one.
			/// </summary>
			private int key;

			public UnlockMapButtonsEvent(Func<bool> condition): base (condition) {
			}

			public void SetKey(int key) {
				this.key = key;
			}

			public override IEnumerator<object> PlayEventTask(Map map) {
				map.UnlockButtons(key);
				yield break;
			}
		}
		
		private class MapButtonsLockerFactory {
			/// <summary>
			/// Overload that uses the same condition for locking and unlocking.
			/// </summary>
			public MapButtonEvents<T> CreateEvents<T>(Func<bool> condition) {
				return CreateEvents<T>(condition, condition);
			}

			/// <summary>
			/// The handler variable is declared first so the lambda can refer to itself. It passes
			/// the lock key to the unlock event and then unsubscribes, so only the first key
			/// generated is forwarded.
			/// </summary>
			public MapButtonEvents<T> CreateEvents<T>(Func<bool> lockCondition, Func<bool> unlockCondition) {
				var unlockEvent = new UnlockMapButtonsEvent<T>(unlockCondition);
				var lockEvent = new LockMapButtonsEvent<T>(lockCondition);
				Action<int> keyHandler = null;
				keyHandler = key => {
					unlockEvent.SetKey(key);
					lockEvent.KeyGenerated -= keyHandler;
				};
				lockEvent.KeyGenerated += keyHandler;
				return new MapButtonEvents<T>() {
					LockEvent = lockEvent,
					UnlockEvent = unlockEvent
				};
			}
		}
		private class MarathonBeginningLocker {
		}
		/// <summary>
		/// Базовый класс для коллекции с анимацией.
		/// </summary>
		public abstract partial class BasicCollectible {
			private const float maxCameraSpeed = 100f;
			private const float cameraAcceleration = 300f;
			
			/// <summary>
			/// Owning map. It supplies the city data, the map widget, the camera, the bullets and
			/// the task list used below.
			/// </summary>
			protected Map m;

			/// <summary>
			/// Общий корневой для всей группы виджет.
			/// </summary>
			protected Widget characterRoot;

			/// <summary>
			/// Активная группа с анимацией пузыря.
			/// </summary>
			protected Widget bubbleGroup;
			/// <summary>
			/// NotShownYet while hidden, Collecting until every item is gathered, Reward when a
			/// click can pay out, and Done when the reward was already collected at construction.
			/// </summary>
			protected Status status;
			protected bool bubbleVisible;
			protected bool bubbleLocked;
			/// <summary>
			/// Set when the collected count reaches the target, either at construction or on
			/// introduction.
			/// </summary>
			protected bool characterClickGivesReward;
			protected Goal goal;
			protected int baseLevel;
			protected int itemsCount;
			
			/// <summary>
			/// Выдалась ли награда.
			/// </summary>
			public bool RewardDropped;
			/// <summary>
			/// Selects the bubble's default animation: "DefIco" when true, "Def" otherwise.
			/// </summary>
			private bool initialTextWithIcon;
			private bool characterJustIntroduced;
			
			/// <summary>
			/// Общее количество уровнейй.
			/// </summary>
			public const int TotalLevelsAmount = 10;
			
			private bool itemJustFlown;
			
			/// <summary>
			/// Номер целевой галочки, в которую нужно лететь.
			/// </summary>
			private int currentGoalBullet;
			
			/// <summary>
			/// Следующий уровень, к котрому нужно перейти при полете по клику.
			/// </summary>
			private int currentBubbleBullet;
			
			/// <summary>
			/// Метаданные коллекции из конфига.
			/// </summary>
			private CollectibleMetadata collectibleMetadata;
			
			/// <summary>
			/// Собрана ли полностью коллекция.
			/// </summary>
			protected abstract bool IsRewardCollected ();
			protected CityData cityData {
				get { return m.cityData; }
			}
			protected Widget map {
				get { return m.map; }
			}
			/// <summary>
			/// Корневой виджет.
			/// </summary>
			public Widget Root {
				get { return characterRoot; }
			}
			/// <summary>
			/// Возвращает имя сообщения, которое будет вызвано для отображения диалогового окна.
			/// </summary>
			public virtual string GetDialogMarkerName () {
				// Falls back to the runtime type name when the metadata or its marker name is
				// null.
				if (collectibleMetadata == null || collectibleMetadata.DialogMarkerName == null) {
					return GetType ().Name;
				}
				return collectibleMetadata.DialogMarkerName;
			}
			/// <summary>
			/// Возвращает название Root-узла.
			/// </summary>
			protected virtual string GetCharacterRootWidgetName () {
				// Dereferences the metadata directly. A subclass built without metadata must
				// override this or pass a root name to the constructor.
				return collectibleMetadata.CharRootName;
			}
			protected virtual string GetFlyingItemRootWidgetName () {
				// Example: a root named "X" gives "XFlying".
				return GetCharacterRootWidgetName () + "Flying";
			}
			/// <summary>
			/// Возвращает текст на главном экране до сбора.
			/// </summary>
			protected virtual string GetInitialString () {
				return collectibleMetadata.InitialString;
			}
			/// <summary>
			/// Возвращает текст на главном экране после сбора.
			/// </summary>
			protected virtual string GetGoalString () {
				return collectibleMetadata.GoalString;
			}
			protected virtual Resources GetRewardResources () {
				// Reached only through GetCfgRewardResources when the city config has no
				// collectible entry for this level. Subclasses relying on that path must override
				// it.
				throw new NotImplementedException ();
			}
			protected virtual void OnCharacterAppearFirstTime(ref bool showBubble)
			{
			}
			/// <summary>
			/// Возвращает путь к текстуре для иконки.
			/// </summary>
			public virtual string GetIconTexturePath () {
				if (collectibleMetadata != null) {
					return collectibleMetadata.IconTexturePath;
				}
				return null;
			}
			
			/// <summary>
			/// Возвращает текст для подсказки.
			/// </summary>
			protected virtual string GetTipString () {
				if (collectibleMetadata == null || collectibleMetadata.TipString == null) {
					return null;
				}
				return collectibleMetadata.TipString;
			}
			public int ItemsCount {
				get { return itemsCount; }
			}
			private string defaultBubbleAnimation {
				get {
					if (!initialTextWithIcon) {
						return "Def";
					}
					return "DefIco";
				}
			}
			private float collectibleFlyingMapScale {
				get {
					// On 4:3 windows a quarter is added to the minimum map scale. Example: 0.8
					// becomes 1.0.
					float f = m.MapScaleMin;
					if (The.Application.IsWindowSize4x3) {
						f += f / 4;
					}
					return f;
				}
			}
			
			/// <summary>
			/// Номер базисного уровня.
			/// </summary>
			public int BaseLevel {
				get { return baseLevel; }
			}
			
			/// <summary>
			/// собрана ли коллекция целиком.
			/// </summary>
			public bool Completed {
				get { return status == Status.Done; }
			}
			
			/// <summary>
			/// готова ли награда.
			/// </summary>
			public bool IsRewardReady {
				get { return status == Status.Reward; }
			}
			
			/// <summary>
			/// летит ли сейчас элемент.
			/// </summary>
			public bool IsCollectibleFlying {
				get; 
				private set;
			}
			
			/// <summary>
			/// Проигрывается ли анимация пузыря.
			/// </summary>
			public bool IsCollectibleBubbleAnimating {
				get; 
				private set;
			}
			
			/// <summary>
			/// Было ли показано окно с коллекцией.
			/// </summary>
			public bool WasCharacterIntroduced {
				get; 
				private set;
			}
			
			/// <summary>
			/// Отображается ли пузырь.
			/// </summary>
			public bool IsBubbleVisible {
				get { return bubbleVisible; }
			}
			/// <summary>
			/// Проигрывается ли в данный момент анимация награды.
			/// </summary>
			public bool IsShowingRewardAnimation {
				get; 
				private set;
			}
			/// <summary>
			/// Registers itself with the owner, then resolves its root widget. If the reward was
			/// already collected it becomes Done, and either plays "ShownDone" or unlinks the root,
			/// after which Root returns null. Otherwise it subscribes to tier completion and wires
			/// the clicks and the counters. Example: 3 collected of 10 shows "3 / 10" with the
			/// previous value "2 / 10". With 0 collected, both read "0 / 10".
			/// </summary>
			public BasicCollectible (Map owner, bool characterAlreadyIntroduced, int baseLevel, string rootName = null, string iconTexturePath = null, CollectibleMetadata metadata = null, int itemsCount = TotalLevelsAmount, bool initialTextWithIcon = false, Func<bool> shouldShow = null) {
				collectibleMetadata = metadata;
				m = owner; 
				this.baseLevel = baseLevel;
				this.itemsCount = itemsCount;
				this.initialTextWithIcon = initialTextWithIcon;
				owner.basicCollectibles.Add (this);
				characterRoot = map [rootName ?? GetCharacterRootWidgetName ()];
				characterRoot ["BubbleGroup"].Layer = TotalLevelsAmount;
				if (IsRewardCollected ()) {
					status = Status.Done;
					RewardDropped = true;
					if (owner.City.UseAnimationForCompletedCollectibles ()) {
						characterRoot.TryRunAnimation ("ShownDone");
					} else {
						characterRoot.Unlink ();
						characterRoot = null;
					}
				} else {
					m.OnBeforeGoldReward += OnTierCompleted;
					int collectedItems = CalcCollectedItems ();
					characterRoot ["CharacterBtn"].DraggableClicked (CharacterClick);
					characterRoot ["BubbleXRed"].DraggableClicked (BubbleXRedClick);
					bubbleGroup = GetBubbleGroup (characterRoot);
					bubbleGroup.RunAnimation ("Progress");
					bubbleGroup ["Counter"].Text = $"{collectedItems} / {itemsCount}";
					bubbleGroup ["CounterPrev"].Text = $"{Math.Max (collectedItems - 1, 0)} / {itemsCount}";
					(bubbleGroup ["Text"] as IText).OverflowMode = TextOverflowMode.Minify;
					var bubbleDummyButton = bubbleGroup.TryFind<Button> ("BtnDummy");
					if (bubbleDummyButton != null) {
						bubbleDummyButton.Clicked = CharacterBubbleClicked;
					}
					// Characters not yet introduced stay hidden in NotShownYet until
					// IntroduceCharacter runs.
					if (!characterAlreadyIntroduced) {
						status = Status.NotShownYet;
						characterRoot.Visible = false;
					} else {
						WasCharacterIntroduced = true;
						// A null shouldShow counts as true, so the "Shown" animation runs by
						// default.
						if (shouldShow?.Invoke() ?? true) {
							characterRoot.RunAnimation ("Shown");
						}
						if (collectedItems >= itemsCount) {
							status = Status.Reward;
							characterClickGivesReward = true;
						} else {
							status = Status.Collecting;
							CreateGoal (iconTexturePath);
							// Bullet animation is deferred until the map has finished loading.
							owner.AfterLoad += () => m.BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration>().AnimateBullets(baseLevel, true);
						}
					}
					Widget character;
					if (characterRoot.TryFind<Widget>("Character", out character)) {
						character.AttachViewCuller().Bounds = new Rectangle(-maxCameraSpeed, -200f, maxCameraSpeed, maxCameraSpeed);
					}
					SetupCollectibleBubbleRewardGroup (characterRoot, GetCfgRewardResources (), baseLevel, GetTipString ());
					// The closure re-checks status on each query, so the resource location is
					// active only while Collecting or Reward.
					m.AddCollectibleResourceLocation (characterRoot, GetCfgRewardResources (), () => status == Status.Collecting || status == Status.Reward, baseLevel, ResourceLocationTag.Collectible);
				}
			}
			
			/// <summary>
			/// Обработчик клика на пузырь.
			/// </summary>
			protected void CharacterBubbleClicked () {
				// Ignored while camera dragging is locked, for example during an introduction
				// flight.
				if (m.Camera.IsDraggingLocked) {
					return;
				}
				ToggleBubble ();
				int[] itemLevels = GetLevelsWithUncollectedItems (false);
				if (itemLevels.Length == 0) {
					return;
				}
				// Reading modulo the current length tolerates a list that has shrunk since the
				// last click. Example: with levels [12,15,17] and the index at 4, the click picks
				// 4%3=1, level 15, and the index becomes 2.
				int i = itemLevels [currentBubbleBullet % itemLevels.Length];
				currentBubbleBullet = (currentBubbleBullet + 1) % itemLevels.Length;
				m.ZoomAndFlyToFromGoal (m.BulletsController [i].Button, false, false, false);
				var animationController = GetRotationController ();
				animationController?.StopRepetitions ();
				animationController?.RunBulletAnimation (i);
			}
			private BulletRotationAnimationController GetRotationController()
			{
				// The decoration is indexed by this collectible's base level. Either lookup may
				// yield null, and the caller checks for that.
				var controller = m.BulletsController.Decorations.GetDecorationOfType<Bullets.StoryItemBulletsDecoration> ();
				return controller?[BaseLevel];
			}
			/// <summary>
			/// Вызов после конструктора, инициализует группу общего виджета.
			/// </summary>
			public virtual void Initialize (int assignedIndex) {
				SetupBubbleGroup (assignedIndex);
			}
			
			/// <summary>
			/// Устанавливает иконку коллекции.
			/// </summary>
			private void SetupBubbleGroup (int assignedIndex) {
				// Applies only when the bubble group resolved to its "Info" child. The icon path
				// falls back to the city's path for the assigned index.
				if (bubbleGroup != null && bubbleGroup.Id == "Info") {
					var icon = new SerializableSprite (GetIconTexturePath () ?? CityExtensions.CollectibleItemIconPath (m.city, assignedIndex));
					bubbleGroup ["Icon"].Sprite = icon;
					bubbleGroup ["IconAdd"].Sprite = icon;
					bubbleGroup ["Text"].Text = GetInitialString ();
				}
			}
			private Widget GetBubbleGroup (Widget characterRoot) {
				Widget bubbleGroup = characterRoot ["BubbleGroup"];
				Widget infoBubbleGroup = bubbleGroup.TryFind<Widget> ("Info");
				if (infoBubbleGroup != null) {
					return infoBubbleGroup;
				}
				return bubbleGroup;
			}
			protected Resources GetCfgRewardResources () {
				// The city config is keyed by baseLevel + 1. Only a missing entry falls back to
				// the virtual GetRewardResources.
				var cfg = m.cityConfig.CollectibleByLevel (baseLevel + 1);
				if (cfg == null) {
					return GetRewardResources ();
				}
				return cfg.Reward;
			}
			/// <summary>
			/// выдает награду.
			/// </summary>
			protected virtual void GiveReward () {
				Resources reward = GetCfgRewardResources ();
				m.DropResources (characterRoot ["DropContainer"], reward, true);
				RewardDropped = true;
				IsShowingRewardAnimation = false;
				FireRewardCollectedEvent (reward);
			}
			/// <summary>
			/// Maps the reward into the tracker's positional arguments. Gold is passed as money,
			/// Art as both stars and repeatable, Tech as clocks and think, Science as vip and
			/// existing, and GreenGem as gems. All others are zero. vip is then reused as the level
			/// number for the economy event. Example: baseLevel 20 reports "21".
			/// </summary>
			protected void FireRewardCollectedEvent (Resources reward) {
				int posX = 0;
				int posY = 0;
				int negX = 0;
				int negY = 0;
				int diam = 0;
				int pull = 0;
				int hlp = 0;
				int energy = 0;
				int money = reward.Gold;
				int stars = reward.Art;
				int clocks = reward.Tech;
				int vip = reward.Science;
				int gems = reward.GreenGem;
				int repeatable = stars;
				int think = clocks;
				int existing = vip;
				int outside = 0;
				int previous = 0;
				int generated = 0;
				string preCNY = "htl";
				string level = (baseLevel + 1).ToString ();
				DataTracking.FireEventResourceTransaction (posX, posY, negX, negY, diam, pull, hlp, energy, money, gems, repeatable, think, existing, outside, previous, generated, preCNY, m.city, level);
				vip = baseLevel + 1;
				EconomyTracker.NewEvent (vip.ToString (), EconomyTracker.EconomyEventType.FinishCollectible, reward, m.City, The.Progress);
			}
			
			/// <summary>
			/// Собрано элементов коллекции.
			/// </summary>
			protected int CalcCollectedItems () {
				// Counts the levels in [baseLevel, baseLevel+10) that either have their key tier
				// completed in city data or have a current tier above the key tier. The result
				// ranges from 0 to 10.
				int num = 0;
				for (int i = baseLevel; i < baseLevel + TotalLevelsAmount; i++) {
					if ((i < cityData.Levels.Count && cityData.Levels [i].KeyTierAlreadyCompleted) || m.GetTier (i) > m.levels.GetKeyTier (i)) {
						num++;
					}
				}
				return num;
			}
			protected int[] GetLevelsWithUncollectedItems (bool includeLockedLevels) {
				List<int> list = new List<int> ();
				for (int i = baseLevel; i < baseLevel + TotalLevelsAmount; i++) {
					// Without includeLockedLevels, only levels up to cityData.Levels.Count are
					// listed.
					if (HasItemOnLevel (i) && (includeLockedLevels || i <= cityData.Levels.Count)) {
						list.Add (i);
					}
				}
				return list.ToArray ();
			}
			
			/// <summary>
			/// Возвращает информацию о том, есть ли еще неполученные элементы в коллекции.
			/// </summary>
			/// <param name="level">Level.</param>
			public bool HasItemOnLevel (int level) {
				// Levels outside the ten-level window never hold an item. In HomeTown, a locked
				// level with key tier 2 holds none either.
				if (level < baseLevel || level >= baseLevel + TotalLevelsAmount) {
					return false;
				}
				if (m.city == City.HomeTown && NormalLevelTracker.TierLocked (m.city, level, -1) && m.levels.GetKeyTier (level) == 2) {
					return false;
				}
				// Same collected test as CalcCollectedItems, so the two agree level by level.
				if ((level < cityData.Levels.Count && cityData.Levels [level].KeyTierAlreadyCompleted) || m.GetTier (level) > m.levels.GetKeyTier (level)) {
					return false;
				}
				return true;
			}
			
			/// <summary>
			/// Привязан ли элемент к уровню.
			/// </summary>
			public bool RelatedToLevel (int level) {
				return level >= baseLevel && level < baseLevel + TotalLevelsAmount;
			}
			protected void IntroduceCharacter () {
				// Valid only from NotShownYet. Any other status logs an error and changes nothing.
				// The status becomes Reward or Collecting, and the camera task is queued on the
				// map root.
				if (status == Status.NotShownYet) {
					characterClickGivesReward = (CalcCollectedItems () == TotalLevelsAmount);
					status = characterClickGivesReward ? Status.Reward : Status.Collecting;
					characterRoot.Visible = true;
					bubbleGroup.RunAnimation (defaultBubbleAnimation);
					m.Root.Tasks.Add (ShowCharacterFirstTimeTask);
					CreateGoal ();
					cityData.HasNewGoals = true;
					characterJustIntroduced = true;
				} else {
					Logger.Write (LogLevel.Error, "Attempted to show already visible character! ({0})", GetCharacterRootWidgetName ());
				}
			}
			/// <summary>
			/// Forces the default bubble open for any status except Done.
			/// </summary>
			public void ShowCharacterInitialTextCheat () {
				if (status == Status.Done) {
					return;
				}
				bubbleGroup.RunAnimation (defaultBubbleAnimation);
				if (!bubbleVisible) {
					ToggleBubble ();
				}
			}
			protected virtual IEnumerator<object> ShowCharacterFirstTimeTask() {
				// Waits until the map is the top dialog, dragging is free and no marathon
				// beginning is being handled, then locks dragging for the flight.
				while (!m.IsTopDialog () || m.Camera.IsDraggingLocked || m.handlingMarathonBeginningTask) {
					yield return 0;
				}
				m.Camera.ResetDragging ();
				m.Camera.LockDragging ();
				var scale = m.MapScaleBubble;
				var cameraTarget = characterRoot["BubbleCameraTarget"];

				// For cities at or after Tutorial210 in enum order, the zoom is the average of the
				// target's X and Y scale, clamped to the map limits. Example: (1.2, 1.4) gives
				// 1.3. A NaN result keeps MapScaleBubble.
				if(m.city >= City.Tutorial210) {
					var newScale = (cameraTarget.Scale.X + cameraTarget.Scale.Y) / 2;
					newScale = Mathf.Clamp(newScale, m.MapScaleMin, m.MapScaleMax);
					if (!newScale.IsNaN())
						scale = newScale;
				}

				m.ZoomAndFlyTo (characterRoot ["BubbleCameraTarget"], scale);
				while (m.IsCameraFlyingToViewTarget || m.handlingMarathonBeginningTask) {
					yield return 0;
				}
				m.BulletsController.GetDecorationOfType<Bullets.StoryItemBulletsDecoration> ().AnimateBullets(baseLevel, true);
				characterRoot.RunAnimation ("Show");
				var showBubble = true;
				// Subclasses can set showBubble to false to suppress the bubble on first
				// appearance.
				OnCharacterAppearFirstTime(ref showBubble);
				// Dragging stays locked for 1.5 s after the show animation. WasCharacterIntroduced
				// becomes true 0.7 s after the bubble step.
				yield return 1.5f;
				m.Camera.UnlockDragging ();
				if (!m.closing & showBubble) {
					ShowIntroductionBubble ();
				}
				yield return 0.7f;
				WasCharacterIntroduced = true;
			}
			protected virtual void ShowIntroductionBubble () {
				// ToggleBubble flips visibility, so it is called only when the bubble is hidden.
				if(!bubbleVisible) {
					bubbleGroup.RunAnimation (defaultBubbleAnimation);
					ToggleBubble ();
				}
			}
			protected void ReintroduceCharacter () {
				// Queued only while Collecting. A character awaiting its reward or already done is
				// not reintroduced.
				if (status == Status.Collecting) {
					m.Root.Tasks.Add (ShowIntroductionAgainTask);
				}
			}
			private IEnumerator<object> ShowIntroductionAgainTask () {
				// Same waiting as the first introduction, without the marathon check. Dragging is
				// unlocked only after the bubble step.
				while (!m.IsTopDialog () || m.Camera.IsDraggingLocked) {
					yield return 0;
				}
				m.Camera.ResetDragging ();
				m.Camera.LockDragging ();
				m.ZoomAndFlyTo (characterRoot ["BubbleCameraTarget"], m.MapScaleBubble);
				while (m.IsCameraFlyingToViewTarget) {
					yield return 0;
				}
				if (!m.closing) {
					ShowIntroductionBubble ();
				}
				m.Camera.UnlockDragging ();
			}
		}
	}
}
