/*
 * When the top dialog is a game screen, shows its level tuning output as one line; otherwise shows
 * nothing.
 */
using Match.ScreensAndDialogs.GameScreen;

namespace Match.Overlay.Modes
{
    public class LevelTuning : OverlayMode
    {
        public LevelTuning() : base("LevelTuning")
        {
        }

        public override void Update(float delta)
        {
            if (Dialog.GetTopDialog() is GameScreen gameScreen)
            {
                AddInfoString(gameScreen.OutputLevelTuning());
            }
        }
    }
}
