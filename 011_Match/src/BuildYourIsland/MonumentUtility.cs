/*
 * Works out which rewards an event city still grants and, when a monument statue skin is among
 * them, fills the "MonumentPlaceholder" frame with the statue's promo badge. TryGetCityRewards
 * yields the rewards as a sequence. TrySetupMonumentPlaceholder takes the reward objects, wires
 * the badge button to open a MonumentInterstitialDialog and starts
 * TryShowMonumentMainPrizeTutorial as a task on the root. That coroutine temporarily takes over
 * the same button's Clicked handler.
 */
using System.Collections.Generic;
using System.Linq;
using TravelMatch;
using TravelMatch.Types;
using TravelMatch.Types.Sam;
using Lime;

namespace Match.BuildYourIsland
{
    public static class MonumentUtility
    {
        public static bool TryGetCityRewards(
            City city,
            out IEnumerable<ChestBonusConfig> rewards
        )
        {
            rewards = null;

            // Rewards are offered only for an event city whose reward is not yet claimed; every
            // other city returns false with rewards left null.
            if (city.IsEventCity() && !city.Data(The.Progress).ClaimedReward)
                try
                {
                    // Completion bonuses come first, then each key building's non-null reward list
                    // flattened in order. The Where and SelectMany steps run only when the caller
                    // enumerates, so the catch below covers only building the sequence.
                    rewards = city.GetEventCityCompletionBonuses()
                        .Concat(
                            city.GetConfig()
                                .KeyBuildings
                                .Where(k => k.Reward != null)
                                .SelectMany(k => k.Reward)
                        );
                    return true;
                }
                catch (NotImplementedForCityException)
                {
                }

            return false;
        }
        
        public static bool TrySetupMonumentPlaceholder(Widget root, IEnumerable<ChestBonus> rewards)
        {
            if (!root.TryFind("MonumentPlaceholder", out Frame placeholder))
                return false;
            
            // Only the first statue-skin reward is used; any further statue rewards are ignored.
            var statue = rewards.FirstOrDefault(r => r.Type == ChestBonusType.BuildYourIslandMonumentStatueSkin);

            var event_ = The.EventManager.BuildYourIsland;
            if (statue != null && event_.IsActive() && event_.TryGetModel(out var model) &&
                model.MonumentStatues.TryGetValue(statue.StatueId, out var statueModel))
            {
                using (Node interstitial = Node.Load(event_.GetMonumentStatueDirectory(statueModel.Id) + "/PromoBadge"))
                {
                    // Guards against stacking: while one interstitial dialog is open, further
                    // clicks do nothing until its Closed event resets the flag.
                    var hasDialog = false;

                    void InterstitialClicked()
                    {
                        if (!hasDialog)
                        {
                            hasDialog = true;

                            var dialog = new MonumentInterstitialDialog(event_, statueModel);
                            dialog.Closed += () => hasDialog = false;
                        }
                    }

                    placeholder.ReplaceContentSafe(interstitial);
                    placeholder.RunAnimation("Show");
                    
                    placeholder["BtnInterstitial"].Clicked += InterstitialClicked;

                    root.Tasks.Add(TryShowMonumentMainPrizeTutorial(event_, statueModel, placeholder)).Advance();

                    return true;
                }
            }

            // Hidden whenever there is no statue, the event is inactive, no model exists or the
            // statue id is unknown.
            placeholder.Visible = false;
            return false;
        }

        private static IEnumerator<object> TryShowMonumentMainPrizeTutorial(BuildYourIsland @event, EconomyManager.MonumentStatueModel statue,
            Widget placeholder)
        {
            // The tutorial plays once per statue UniqueId. The id is recorded before anything
            // loads, so an interrupted tutorial is not shown again.
            if (@event.Progress.IntroducedNewMonumentsOnPromo.Contains(statue.UniqueId))
            {
                yield break;
            }

            @event.Progress.IntroducedNewMonumentsOnPromo.Add(statue.UniqueId);
            
            var locker = new LockingFrame();
            var loader = new NodeAssetLoader<Frame>(@event.TutorialNoSamScenePath);
            var sceneLoader = loader.LoadAsync();
            yield return placeholder;
            yield return sceneLoader;
            
            var text = "[30293]Click here to learn more about the Main Prize!";

            var info = new TutorialInfo
            {
                Text = text,
                DimMode = TutorialBackgroundDim.ExtraDark,
                Accent = TutorialAccent.Fade,
                Highlight = TutorialHighlight.Arrow,
                CustomHighlightSetup = w => TutorialScene.CommonSetupCustomHighlight(w, Layer.Options),
                CalcHighlightRotationAngle = () => -90f,
                CalcTargetPoint = () => placeholder["TutorialTarget"].GlobalCenter,
                CloseMode = TutorialCloseMode.ManualNonBlocking,
                UpdateHighlightEveryFrame = true
            };
            
            //Questionable, but sorry for stacking dialogs, I don't want to introduce more invasive changes
            var btn = placeholder["BtnInterstitial"];
            // The handler is detached so a tutorial click does not open the dialog underneath the
            // tutorial. It is restored and invoked once the tutorial is gone, which opens the
            // dialog.
            var clicked = btn.Clicked;
            btn.Clicked = null;
            var tutor = Dialog.Top.ShowTutorialScene(info, null, null, loader.Asset);
            using (placeholder.PushToLayer(Layer.Options))
            using (btn.RestrictInputScopeForTutorialClick(tutor))
            {
                yield return 0.4f;
                // The input lock taken before loading is released only after the 0.4 wait, once
                // the tutorial scene is in place.
                locker.Dispose();

                yield return tutor.WaitForDisappear();
            }
                
            loader.Asset.Dispose();
            btn.Clicked = clicked;
            clicked?.Invoke();
        }
    }
}
