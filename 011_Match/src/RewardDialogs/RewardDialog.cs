/*
 * Base for the older reward dialogs, with static helpers that fill a loaded scene with reward
 * widgets and play its opening sequence. SetupRewards finds the box node and runs the box-type
 * animation, clones RewardTemplate into each numbered slot and fills it through
 * SetupRewardTemplate. It then either opens at once or waits for the open button, optionally with
 * a short automatic open. OpenReward and BtnOpenClicked share the root widget and the count of
 * placed rewards, and that count picks the Get animation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.RewardDialogs
{
    public class RewardDialog : AsyncDialog
    {
        /// <summary>
        /// Each name is run as an animation marker on the box node by the enum overload of
        /// SetupRewards.
        /// </summary>
        public enum BoxType
        {
            Small,
            Medium,
            Large,
            Super,
            Prize
        }

        /// <summary>
        /// Nothing to load at this level; RandomReward awaits this before its own setup.
        /// </summary>
        protected override IEnumerator<object> InitializeTask()
        {
            yield break;
        }

        /// <summary>
        /// This constructor is normally used for standard dialogs which also open in-game and have an open animation.
        /// </summary>
        protected RewardDialog(string scenePath, string animation, bool suppressCarnival = true, City city = City.Sydney) : base(
                scenePath, 
                animation, 
                Layer.Dialog)
        {
        }

        /// <summary>
        /// This constructor is used in menu dialogs and stamp dialogs.
        /// </summary>
        protected RewardDialog(string scenePath, City city = City.Sydney, bool showManually = false) : base(
                scenePath, 
                "Show",
                Layer.Dialog,
                showManually)
        {
        }

        /// <summary>
        /// The box type becomes its marker name, and auto-open stays off.
        /// </summary>
        protected static void SetupRewards(
            Widget root,
            List<ChestBonus> rewards,
            BoxType boxType,
            bool setupDescriptions = false,
            bool tapToOpen = false,
            bool useEoCTournamentBoxes = false)
        {
            SetupRewards(root, rewards, boxType.ToString(), setupDescriptions, tapToOpen, false, useEoCTournamentBoxes);
        }

        protected static void SetupRewards(
            Widget root,
            List<ChestBonus> rewards,
            string boxType,
            bool setupDescriptions = false,
            bool tapToOpen = false,
            bool autoOpen = false,
            bool useEoCTournamentBoxes = false)
        {
            // Trying to find BoxGroup used in old school reward dialogs
            // If not found trying to find GiftBag which is used in new school reward dialogs (City / Star / Friend Means World)
            Node boxGroup = !useEoCTournamentBoxes ? root.TryFindNode("BoxGroup") ?? root.TryFindNode("GiftBag") : root["EoCGiftBox"];

            // With no box node the box step is skipped. Otherwise both the node and its parent get
            // an animation blender before the box-type marker runs, and a missing marker is
            // tolerated.
            if (boxGroup != null)
            {
                Toolbox.AttachSimpleAnimationBlender(boxGroup.Parent.AsWidget, 5);
                Toolbox.AttachSimpleAnimationBlender(boxGroup.AsWidget, 5);

                boxGroup.TryRunAnimation(boxType);
            }

            // Filtering happens before slots are filled, so slot numbers follow the filtered list.
            rewards = Toolbox.ReplaceBonusesThatShouldNotBeShown(rewards, false);

            int rewardCount = 0;
            // Rewards fill Reward01, Reward02 and so on until a slot is missing, and any rewards
            // left over are not shown: five rewards on a scene with three slots place three, and
            // rewardCount ends at 3.
            for (int i = 0; i < rewards.Count; i++)
            {
                var rewardHost = root.TryFind<Widget>("Reward0" + (i + 1) + "/FrameGroup");
                if (rewardHost == null) break;
                var widget = rewardHost["Frame"];
                // Each slot gets its own deep copy of the shared RewardTemplate, with the copy's
                // button disabled and hidden.
                var rewardWidget = root["RewardTemplate"].DeepCloneFast().AsWidget;
                rewardWidget["Button"].Enabled = false;
                rewardWidget["Button"].Visible = false;
                rewardWidget.Visible = true;
                widget.AddNode(rewardWidget);
                rewardWidget.CenterOnParent();
                (rewardWidget["EffectTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;

                // reward and tipName are locals of this iteration, so each click handler describes
                // its own reward.
                var reward = rewards[i];
                var tipName = reward.Type.ToString();

                SetupRewardTemplate(rewardWidget, reward);

                if (setupDescriptions)
                {
                    // A slot click updates DescriptionGroup only when descriptions are on; timed
                    // bonuses also pass their duration as a text argument.
                    rewardHost.Clicked += () =>
                    {
                        if (reward.IsTimedBonus)
                        {
                            (root["DescriptionGroup/Text"] as IText).SetLocalizeArguments(Toolbox.FormatHoursAndMinutesSimultaneously(reward.Amount));
                        }

                        if (!root["DescriptionGroup"].TryRunAnimation(tipName))
                        {
                            Logger.Error("Description animation marker not found for " + tipName);
                        }
                    };
                }

                // Counts only placed rewards, so it equals the index at which the loop stopped.
                rewardCount++;
            }

            // With tap-to-open the rewards wait for BtnOpen. Without it they open immediately, and
            // the Open animations in BtnOpenClicked are not played.
            if (tapToOpen)
            {
                var btn = root["Dialog/BtnOpen"] as Button;
                // A tap disables the button and stops the pending auto_open task, so the opening
                // runs once.
                btn.Clicked += () => 
                {
                    btn.Enabled = false;
                    root.Tasks.StopByTag("auto_open");
                    BtnOpenClicked(root, rewardCount, setupDescriptions);
                };

                if (autoOpen)
                {    
                    // Tagged auto_open so a tap within 0.35 s can cancel it; when it fires it
                    // disables the button as well.
                    root.Tasks.Add(Toolbox.RunWithDelayTask(0.35f, () => {
                        btn.Enabled = false;
                        BtnOpenClicked(root, rewardCount, setupDescriptions);
                    }), "auto_open");
                }
            }
            else
            {
                OpenReward(root, rewardCount, setupDescriptions);
            }
        }

        /// <summary>
        /// Stops a playing PassportJingleShort with a half-second fade, then opens the rewards
        /// before the Open animations run.
        /// </summary>
        private static void BtnOpenClicked(Widget root, int rewardCount, bool setupDescriptions)
        {
            var passportJingle = root.TryFind<Audio>("PassportJingleShort");
            if (passportJingle != null && passportJingle.IsPlaying())
            {
                passportJingle.FadeTime = 0.5f;
                passportJingle.Stop();
            }

            // OpenReward goes first so its hook on the StartRewardAnim marker is in place before
            // the parent's Open animation starts.
            OpenReward(root, rewardCount, setupDescriptions);

            root["Rewards"].Parent.RunAnimation("Open");
            var shadeGroup = root.TryFind<Widget>("ShadeGroup");
            if (shadeGroup != null)
            {
                shadeGroup.TryRunAnimation("Open");
            }
        }

        public static void OpenReward(Widget root, int rewardCount, bool setupDescriptions)
        {
            var boxGroup = root.TryFindNode("BoxGroup");
            if (boxGroup != null)
            {
                // Only the first visible child of BoxGroup is started; hidden box variants are
                // skipped.
                var box = boxGroup.Nodes.FirstOrDefault(n => n.AsWidget?.Visible == true);
                box?.TryRunAnimation("Start");
            }

            // With no placed rewards there is no Get animation to run.
            if (rewardCount > 0)
            {
                // If the parent's default animation has a StartRewardAnim marker, the reveal waits
                // until that marker is reached; otherwise it plays now, e.g. Get3 for three
                // rewards.
                var marker = root["Rewards"].Parent.DefaultAnimation.Markers.TryFind("StartRewardAnim");
                if (marker != null)
                {
                    marker.CustomAction += () =>
                    {
                        root["Rewards"].RunAnimation("Get" + rewardCount);
                    };
                }
                else
                {
                    root["Rewards"].RunAnimation("Get" + rewardCount);
                }
            }

            // TextGroup animates only when descriptions are on.
            if (setupDescriptions && root.TryFind("TextGroup", out Widget textGroup))
            {
                textGroup.TryRunAnimation("StartRewardAnim");
            }
        }

        /// <summary>
        /// Picks the template's animation marker from the bonus type and fills the matching text,
        /// counter or timer from Amount. Markers use the enum names except where the cases below
        /// say otherwise.
        /// </summary>
        public static void SetupRewardTemplate(Widget widget, ChestBonus bonus)
        {
            var type = bonus.Type;
            var count = bonus.Amount;
            switch (type)
            {
                case ChestBonusType.GreenGems:
                    // One green gem or fewer uses the single marker. More jump to the Coins case,
                    // which runs the GreenGems marker and shows the amount, e.g. 50, formatted
                    // with N0.
                    if(count <= 1)
                    {
                        widget.RunAnimation("SingleGreenGem");
                        break;
                    }
                    goto case ChestBonusType.Coins;
                case ChestBonusType.Coins:
                case ChestBonusType.Tech:
                case ChestBonusType.Science:
                case ChestBonusType.Art:
                case ChestBonusType.BuildYourIslandTickets:
                    widget.RunAnimation(type.ToString());
                    widget["Value"].Text = count.Localize("N0");
                    break;
                case ChestBonusType.Vouchers:
                    // Vouchers use the TravelVouchers marker rather than their enum name.
                    widget.RunAnimation("TravelVouchers");
                    widget["Value"].Text = count.Localize("N0");
                    break;
                case ChestBonusType.Lives:
                    // Only exactly one life uses SingleLife; zero or several use Lives with a
                    // counter.
                    widget.RunAnimation(count == 1 ? "SingleLife" : "Lives");
                    widget["CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().
                        SetCount(count, TextOverflowMode.Ellipsis);
                    break;
                case ChestBonusType.InfiniteLives:
                case ChestBonusType.ExtraLives1:
                case ChestBonusType.ExtraLives2:
                case ChestBonusType.ExtraLives6:
                    widget.RunAnimation(type.ToString());
                    widget["EffectTime"].Text = Toolbox.GetFormattedTime(count);
                    (widget["EffectTime"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
                    break;
                case ChestBonusType.BronzeChest:
                case ChestBonusType.SilverChest:
                case ChestBonusType.GoldChest:
                case ChestBonusType.SilverKey:
                case ChestBonusType.GoldKey:
                    widget.RunAnimation(type.ToString());
                    break;
                case ChestBonusType.DiamondChest:
                    // Templates without a DiamondChest marker fall back to the GoldChest look.
                    if (!widget.TryRunAnimation(type.ToString()))
                    {
                        widget.RunAnimation(ChestBonusType.GoldChest.ToString());
                    }
                    break;
                case ChestBonusType.InfiniteEnergy:
                case ChestBonusType.InfiniteLightning:
                case ChestBonusType.InfiniteKites:
                case ChestBonusType.InfinitePlasmaBall:
                    // All four unlimited boosters share the TimedBooster marker. The icon comes
                    // from the matching normal booster type, and the timer shows Amount as time.
                    widget.RunAnimation("TimedBooster");
                    (widget["TimerGroup/TimeLeftToGeta"] as IText).OverflowMode = TextOverflowMode.Ellipsis;
                    var consumableType = ChestBonus.ConvertFromTimedToNormalBooster(type);
                    widget["BoosterType"].RunAnimation(consumableType.ToString());
                    widget["TimerGroup/TimeLeftToGeta"].Text = Toolbox.GetFormattedTime(count, false, true, false);

                    break;
                case ChestBonusType.BingoBall:
                    // More than one ball uses the plural marker; one or fewer use SingleBingoBall.
                    // The counter shows the amount either way.
                    widget.RunAnimation(count > 1 ? "BingoBall" : "SingleBingoBall");
                    widget["Counter"].Text = count.Localize("N0");
                    widget["BallGroup"].RunAnimation("Letter", "State");
                    break;
                case ChestBonusType.BuildYourIslandSpotSkin:
                    // One skin or fewer uses the Single-prefixed marker, e.g.
                    // SingleBuildYourIslandSpotSkin.
                    widget.RunAnimation(count > 1 ? type.ToString() : $"Single{type.ToString()}");
                    widget["CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().
                        SetCount(count, TextOverflowMode.Ellipsis);
                    break;
                case ChestBonusType.BuildYourIslandMonumentStatueSkin:
                    widget.RunAnimation(type.ToString());
                    widget["MonumentGroup/Ico"].Sprite = new SerializableSprite($"{The.EventManager.BuildYourIsland.GetMonumentStatueDirectory(bonus.StatueId)}/RewardIconBig");
                    break;
                case ChestBonusType.AvatarElement:
                    widget.RunAnimation(type.ToString());
                    var avatarLibrary = new AvatarLibrary(The.Config.AvatarsConfig);

                    // An unknown avatar element leaves the template with only its type animation.
                    if (!avatarLibrary.TryGetModelByAvatarElementId(bonus.AvatarElementId, out var model)) break;
                    widget.Find<Image>(type.ToString()).Sprite = new SerializableSprite(model.AssetPath);

                    // Only the image in Avatar that matches the model's element type is shown with
                    // the model sprite; the others are hidden.
                    foreach (var avatarElement in Toolbox.GetEnumValues<Avatars.AvatarElementType>())
                    {
                        var element = widget["Avatar"].Find<Image>(avatarElement.ToString());
                        var SpriteContainsAvatar = avatarElement == model.Data.Type;

                        if (SpriteContainsAvatar)
                        {
                            element.Visible = true;
                            element.Sprite = new SerializableSprite(model.AssetPath);
                        }
                        else
                        {
                            element.Visible = false;
                        }
                    }
                    break;
                default:
                    // Any other type is shown as a booster: exactly one uses SingleBooster, the
                    // icon marker is the type name, and the counter shows Amount.
                    widget.RunAnimation(count == 1 ? "SingleBooster" : "Booster");
                    widget["BoosterType"].RunAnimation(type.ToString());
                    widget["CounterGroup"].Components.Get<TravelMatch.Types.Components.CounterComponent>().
                        SetCount(count, TextOverflowMode.Ellipsis);
                    break;
            }
        }
    }
}
