/*
 * Toggles an options panel. Each click on the options widget plays Show or Hide on both its
 * Direction child and the content, alternating by a shown flag.
 */
using Lime;

namespace Match.Source
{
    public class Match3Options
    {
        private readonly Widget options;
        private readonly Widget content;
        private bool contentShown;

        public Match3Options(Widget options, Widget content)
        {
            this.options = options;
            this.content = content;

            options.Clicked += ToggleContent;
        }

        private void ToggleContent()
        {
            var animationName = contentShown ? "Hide" : "Show";
            options["Direction"].RunAnimation(animationName);
            content.RunAnimation(animationName);
            
            contentShown = !contentShown;
        }

        /// <summary>
        /// Snaps both widgets to Hidden and clears the flag, so the next click shows the panel.
        /// </summary>
        public void Reset()
        {
            options["Direction"].RunAnimation("Hidden");
            content.RunAnimation("Hidden");
            contentShown = false;
        }
    }
}
