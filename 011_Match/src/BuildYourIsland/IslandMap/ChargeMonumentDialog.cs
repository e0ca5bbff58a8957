/*
 * Shows a purchase dialog for charging a monument's statue, with one slot per charge pack in the
 * current skin's config. Initialization loads the statue preview, builds the slots from a
 * template, sets up the gold counter and bonus text, then starts MainTask. Button clicks and the
 * Android back button only enqueue events, and EventLoop handles them one at a time, so purchases
 * never overlap. On first display a tutorial walks the player through charging the last pack
 * before the normal loop begins. IsPurchased reports whether a charge went through once the dialog
 * has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.BuildYourIsland.IslandMap.ChargeMonument;
using Match.Tutorial;
using TravelMatch.Types.Sam;

namespace Match.BuildYourIsland.IslandMap
{
    public class ChargeMonumentDialog : AsyncDialog
    {
        /// <summary>
        /// Set only when a purchase or tutorial charge succeeds, so it stays false when the player
        /// closes the dialog without buying.
        /// </summary>
        public bool IsPurchased { get; private set; }

        private BuildYourIsland @event;
        private readonly Monument monument;
        /// <summary>
        /// Resolved on every access, so it follows the monument's current skin rather than the skin
        /// present at construction.
        /// </summary>
        private EconomyManager.MonumentStatueModel statue => monument.CurrentSkin.Model;
        private List<ChargePackSlot> slots = new List<ChargePackSlot>();
        /// <summary>
        /// UI callbacks only enqueue events here, and the coroutine in EventLoop dequeues and
        /// handles them.
        /// </summary>
        private EventQueue uiEventQueue = new EventQueue();
        private ScoreUpdater goldCounter;
        /// <summary>
        /// Set by ChargePurchaseTutorialTask; while true, TryPurchaseTask applies the charge
        /// without the gold check.
        /// </summary>
        private bool isTutorial;

        public ChargeMonumentDialog(BuildYourIsland @event, Monument monument) :
            base(@event.GetFolderPath() + "/ChargeMonumentDialog")
        {
            this.@event = @event;
            this.monument = monument;

            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            var previewLoader = monument.CurrentSkin.GetInfoPreviewSceneLoader();
            yield return previewLoader.LoadAsyncTask();
            Root["StatuePlaceholder"].ReplaceContentSafe(previewLoader.Asset);
            previewLoader.Asset.Dispose();


            // The template is cloned once per pack and then disposed, so the Slots container ends
            // up with one slot per pack config, in config order.
            var slotTemplate = Root["SlotTemplate"];
            foreach (var packConfig in monument.CurrentSkin.Model.Config.ChargePackConfigs)
            {
                var slotWidget = slotTemplate.Clone<Widget>();
                var slot = new ChargePackSlot(
                    slotWidget,
                    packConfig,
                    statue.BonusType.ToActivationType());
                // The slot variable is declared inside the loop, so each handler enqueues its own
                // slot.
                slot.Clicked += () => uiEventQueue.Enqueue(new PurchaseClicked
                {
                    Value = slot
                });
                Root["Slots"].AddNode(slot.Root);
                slots.Add(slot);
            }
            slotTemplate.UnlinkAndDispose();

            // The counter starts at 0 and is set to the current gold without animation.
            goldCounter = new ScoreUpdater(Root["OurCoins"], 0);
            goldCounter.Set(The.Progress.Gold, immediate: true);

            Root.RunAnimation(statue.BonusType, "BonusType");
            ((IText) Root["BonusDescription"]).SetLocalizeArguments(
                statue.BonusType.GetLocalizeArgument(statue.Config.InitialEffect),
                statue.BonusType.GetLocalizeArgument(statue.Config.ChargedEffect)
            );

            Root["BtnClose"].Clicked += () => uiEventQueue.Enqueue(
                BasicEventInstanced<ExitClicked>.Instance);

            // Added only after every slot exists, because the tutorial targets the last slot.
            Root.Tasks.Add(MainTask);
        }

        protected override bool HandleAndroidBackButton()
        {
            // imitate close button
            uiEventQueue.Enqueue(BasicEventInstanced<ExitClicked>.Instance);
            return base.HandleAndroidBackButton();
        }

        private IEnumerator<object> MainTask()
        {
            // The tutorial is marked as shown before it runs, not after it finishes.
            if (!TutorialType.BuildYourIslandMonumentChargePurchase.IsShown())
            {
                TutorialType.BuildYourIslandMonumentChargePurchase.SetAsShown();
                yield return ChargePurchaseTutorialTask();
            }

            // The loop ends on exit or after a successful purchase, and the dialog then closes
            // itself.
            yield return EventLoop();
            Close();
        }

        private IEnumerator<object> EventLoop()
        {
            while (true)
            {
                // When the queue is empty the loop waits one frame and polls again.
                if (uiEventQueue.TryDequeue(out var e))
                {
                    switch (e)
                    {
                        case ExitClicked _:
                            yield break;
                        case PurchaseClicked eClicked:
                            var slot = eClicked.Value;
                            var result = new TaskResult<bool>();
                            // The purchase, including any detour to the shop, finishes before the
                            // next event is dequeued, so clicks made meanwhile wait in the queue.
                            yield return TryPurchaseTask(slot, result);
                            // After a failed or cancelled purchase the dialog stays open so the
                            // player can choose again.
                            if (result.Value)
                            {
                                IsPurchased = true;
                                yield break;
                            }
                            break;
                        default:
                            EventQueue.HandleUnknownEvent(e, this);
                            break;
                    }
                }
                else
                {
                    yield return null;
                }
            }
        }

        private IEnumerator<object> TryPurchaseTask(ChargePackSlot slot, TaskResult<bool> purchaseResult)
        {
            // Tutorial path: reports the charge with the third argument set to true and applies it
            // directly. Periodical rewards are charged by uses, and other bonuses by duration.
            if (isTutorial)
            {
                @event.EconomyManager.FireEventMonumentCharge(statue, slot.Pack, true);
                if (statue.BonusType.IsPeriodicalReward())
                    @event.EconomyManager.ChargeMonumentStatue(statue, slot.Pack.ChargeUses);
                else
                    @event.EconomyManager.ChargeMonumentStatue(statue, slot.Pack.ChargeDuration);
                purchaseResult.Value = true;
                yield break;
            }

            // Normal path: on success the counter rolls to the reduced gold balance.
            if (@event.EconomyManager.TryPurchaseMonumentStatueCharge(statue, slot.Pack))
            {
                purchaseResult.Value = true;
                goldCounter.RollTo(The.Progress.Gold);
                yield break;
            }

            // Gold is short, so the balance animation and the slot's shortage animation play
            // together before the shop is offered.
            yield return TaskExtensions.WaitAll(
                Task.WaitForAnimation(Root["CoinsBalance"].RunAnimation("NotEnoughAni", "NotEnoughAni")),
                slot.RunNotEnoughAni()
            );

            var retry = false;
            bool calledBack = false;
            // When the shop is shown, the coroutine waits for its callback, and the callback's
            // success flag decides whether to retry.
            if (CompactShopBuilder.ShowCoinsOrDefault(
                    City.BuildYourIsland,
                    slot.Pack.Cost,
                    (_, success) => {retry = success; calledBack = true;},
                    $"charge.{statue.UniqueId.ToLower()}",
                    true,
                    true,
                    null
                ))
            {
                yield return Task.WaitWhile(() => !calledBack);
            }

            // Gold may have changed in the shop, so the counter snaps to the current value.
            goldCounter.Set(The.Progress.Gold, true);
            if (retry)
            {
                // The retry repeats the whole check. For example, with a cost of 500 and 300 gold,
                // buying up to 1300 gold makes the retry succeed and the counter rolls to 800. If
                // gold is still short, the animations and shop run again.
                yield return TryPurchaseTask(slot, purchaseResult);
            }
            else
            {
                purchaseResult.Value = false;
            }
        }

        private IEnumerator<object> ChargePurchaseTutorialTask()
        {
            isTutorial = true;
            // Held until the target slot's free animation has played and disposed explicitly then;
            // the using statement covers an early exit.
            using var lockingFrame = new LockingFrame();

            yield return new NodeAssetLoader<Frame>(@event.TutorialSilentScenePath, out var loadResult).LoadAsyncTask();
            using var frame = loadResult.Asset;

            // The tutorial always targets the last pack slot.
            var target = slots.Last();
            var layer = Layer.Options;

            // Filled through CustomHighlightSetup when the tutorial scene creates its finger
            // highlight, and used after the slot animation.
            Widget? finger = default;
            var tutorialScene = ShowTutorialScene(new TutorialInfo
                {
                    Accent = TutorialAccent.Fade,
                    DimMode = TutorialBackgroundDim.ExtraDark,
                    CloseMode = TutorialCloseMode.ManualNonBlocking,
                    Highlight = TutorialHighlight.FingerTap,
                    CustomHighlightSetup = w => finger = w,
                    CalcTargetPoint = () => target.Root["Button"].GlobalCenter,
                    UpdateHighlightEveryFrame = true
                },
                City.BuildYourIsland,
                customScene: frame
            );

            // While this method runs, the monument group and the target slot stay on the Options
            // layer, and input is limited to the target button.
            using var _1 = Root["MonumentGroupGroup"].PushToLayer(layer);
            using var _2 = target.Root.PushToLayer(layer);
            using var _3 = target.Button.RestrictInputScopeForTutorialClick(tutorialScene);
            yield return target.RunTutorialFreeAni();
            lockingFrame.Dispose();

            TutorialScene.CommonSetupCustomHighlight(finger!, layer);
            // Other events queued meanwhile, such as exit, are discarded. The click is then
            // re-enqueued so that EventLoop performs the charge through TryPurchaseTask while
            // isTutorial is true.
            TaskResult<PurchaseClicked>? clicked = new TaskResult<PurchaseClicked>();
            yield return uiEventQueue.WaitAndDiscardAllExceptTask(clicked!);
            uiEventQueue.Enqueue(clicked!.Value);

            tutorialScene.Close(false);
            yield return tutorialScene.WaitForDisappear();
        }
    }
}
