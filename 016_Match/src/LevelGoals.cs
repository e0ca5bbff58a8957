/*
 * Shows a level's goals before play, with a Sam or secretary character, and closes itself after a
 * short delay or a tap. The constructor builds everything once: Sam's skin, hard-level decoration,
 * the goal panel and which character group is shown. A per-frame Update handler counts down a
 * timer that AfterShow arms. Close zeroes that timer and then raises Closed.
 */
namespace Match
{
    using Lime;
    using System;
    using Match.ScreensAndDialogs.Map;
    using Match.ScreensAndDialogs.GameScreen;

    public class LevelGoals : Dialog
    {
        private float timer;

        public Action Closed;

        /// <summary>
        /// Carnival styling is suppressed when the caller asks for it or when the level has a
        /// secretary override.
        /// </summary>
        public LevelGoals(City city, LevelInfo levelInfo, GoalsPanelFiller goalsPanelFiller, bool suppressCarnival, int soLevelIndex) : base(GetScenePath(city), "Show", Layer.Dialog, ShouldSuppressCarnival(levelInfo) || suppressCarnival, city, false)
        {
            var hardLevel = levelInfo.IsHard;
            var samSkin = hardLevel ? Sam.Skin.HardLevel : city.GetSamSkin();
            var samAnimation = Sam.Animation.FastTapping;
            Sam.Clip(Root);
            Sam.ApplySkin(Root, samSkin, samAnimation);
            if (hardLevel) {
                Root["HardLevel"].Visible = true;
                Toolbox.ApplyHardLevelDecoration(Root);
            }
            Root.Updating += Update;

            goalsPanelFiller.FillGoalPanel(Root);

            if (!city.IsEverest() || Everest.AllowSecretaryGroup)
            {
                // A soLevelIndex of -1 means no configured character, so the secretary-override or
                // hidden-group branches are used instead.
                if (city.UsingNewLVLRotation() && soLevelIndex != -1)
                {
                    Root["Sam"].Visible = false;
                    var secretaryGroup = Root["SecretaryGroupNew"];
                    var soConfig = city.GetSOConfigs()[soLevelIndex];
                    var characterFrame = new Frame(city.GetCharactersScenePath());
                    characterFrame.RunAnimation(soConfig.Character);
                    if (city == City.Halloween2018)
                    {
                        Halloween2018.TransformCharacterForDialogs(characterFrame);
                        (secretaryGroup as Frame).ClipByWidget = Root["ClippingGroup"];
                        (secretaryGroup as Frame).ClipChildren = ClipMethod.ScissorTest;
                    }
                    var fixPosition = characterFrame.TryFind<Widget>("FixPositionOnLevelGoals");
                    if (fixPosition != null) {
                        // A zero-time update lets the animation just started set the marker before
                        // its position is copied onto the frame.
                        characterFrame.Update(0);
                        characterFrame.Position = fixPosition.Position;
                    }
                    secretaryGroup.PushNode(characterFrame);
                    secretaryGroup.Visible = true;
                } else if (!string.IsNullOrEmpty(levelInfo.secretaryOverride)) {
                    var posId = city.ConvertLegacySecretaryOverrides(levelInfo.secretaryOverride);
                    var group = Root["SecretaryGroup"];
                    Root["Sam"].Visible = false;
                    group.Visible = true;
                    group.RunAnimation(posId);
                    if (city == City.BBQParty) {
                        (group as Frame).ClipChildren = ClipMethod.ScissorTest;
                    }
                    // TryRunAnimation lets a missing carnival variant of the pose be skipped.
                    if (!suppressCarnival && Toolbox.CarnivalSkin())
                        group.TryRunAnimation("Carnival" + posId);
                } else {
                    // With no character and no override, Sam stays as the only visible figure.
                    Root["SecretaryGroup"].Visible = false;
                }
            }
            Root["LvlTypeClearCells"].Visible = levelInfo.cellBreakAnimationOnLevelGoals;
            (Root["Title"] as Lime.IText).OverflowMode = Lime.TextOverflowMode.Minify;
        }

        private static bool ShouldSuppressCarnival(LevelInfo levelInfo) {
            return !string.IsNullOrEmpty(levelInfo.secretaryOverride);
        }

        protected override void AfterShow()
        {
            base.AfterShow();
            // The countdown starts only after the show animation ends, so the dialog cannot close
            // during it.
            timer = 1.5f;
        }

        public override void Close()
        {
            // Zeroing the timer first stops Update from calling Close again if the dialog is
            // closed from outside.
            timer = 0.0f;
            base.Close();
            Closed.SafeInvoke();
        }

        void Update(float delta)
        {
            if (timer > 0.0f)
            {
                timer -= delta;
                // With 0.5-second frames, the timer goes 1.5, 1.0, 0.5, 0.0, so Close runs on the
                // third update unless a press comes sooner.
                if (timer <= 0.0f || Root.Input.WasMousePressed())
                    Close();
            }
        }

        static string GetScenePath(City city)
        {
            // The same scene is returned for every city.
            return "Shell/LevelGoals.Sam.scene";
        }
    }
}
