/*
 * State of one decoration spot in the event dialog: its stage, its number, its price, its button
 * and visual widgets, and the chosen decoration type, where -1 means nothing is built. AspectRatio
 * is static and shared by all spots, and is recomputed on orientation change.
 */
using System;
using System.Collections.Generic;
using Lime;
using TravelMatch.Types.Sam;


namespace Match.DecorativeEvents;


partial class DecorativeEvent
{
    public partial class Spot
    {
        private const int NonSelectedType = -1;
        private readonly int price;

        private Widget defaultFocusTarget, portraitFocusTarget, landscapeFocusTarget;

        public static float AspectRatio;
        public DecorativeEventDialog Dialog;
        public Widget Button { get; private set; }
        public Widget Visual { get; private set; }
        public Dictionary<int, Dictionary<int, int>> StageProgress;

        /// <summary>
        /// Holds NonSelectedType until a decoration is chosen, which is exactly what IsBuilt
        /// checks.
        /// </summary>
        public int Type { get; private set; } = NonSelectedType;
        private int pendingType = NonSelectedType;
        public int Stage { get; }
        public int Num { get; }
        public bool IsBuilt => Type != NonSelectedType;
        public Spot(int stage, int num, int price)
        {
            Stage = stage;
            Num = num;
            this.price = price;
        }

        public System.Action SpotButtonClicked;
        public System.Action VisualClicked;

        public static void OnOrientationChanged() => RecalculateAspectRatio();

        /// <summary>
        /// Always stores long side over short side. Example: a 1024×768 world gives 1.333, and a
        /// 768×1024 world gives 0.75, which is then inverted to 1.333.
        /// </summary>
        private static void RecalculateAspectRatio()
        {
            var worldSize = The.World.Size;
            AspectRatio = worldSize.X / worldSize.Y;
            if (worldSize.X < worldSize.Y)
            {
                AspectRatio = 1.0f / AspectRatio;
            }
        }

        private IEnumerator<object> WaitVisualAniAndRunGlowTask(int type)
        {
            // Waits on the Visual widget before starting the glow.
            yield return Visual;
            if (type != NonSelectedType)
            {
                var decs = Visual["Decs"];
                // Types are zero-based, so type 0 uses the Dec1Ani animation.
                decs.SwitchAnimation("Glow", "Dec" + (type + 1) + "Ani", true);
            }
        }
    }
}
