/*
 * Sets up a horizontally scrolling event map with eight key buildings and no collectibles. After
 * base control setup finishes, a per-frame task ties a parallax animation to the camera position.
 * CalcScrollMinMax lets the map scroll further as the key buildings listed in cityData get built.
 * It uses scrollThresholds, whose entries line up by index with KbConfigs. Map scale is also
 * reduced on screens wider than 1.7:1.
 */
using System.Collections.Generic;
using Lime;
using static Match.Camera;
using TravelMatch.Types;
using TravelMatch.Types.Configs;

namespace Match.ScreensAndDialogs.Map
{
    public class Birthday6 : TimedGatesCityMap
    {
		/// <summary>
		/// Only the start point is moved, with zero tangent angle and weight; the end point keeps
		/// its position and gets a flat tangent angle.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(-6.6f, 0.6f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;

			endPoint.TangentAngle = 0;
		}

        /// <summary>
        /// Right-edge scroll limits, one per key building: entry i applies while building i is the
        /// first unbuilt one, so this table has the same length as KbConfigs (eight).
        /// </summary>
        private static readonly float[] scrollThresholds = { 5200f, 5200f, 7800f, 10300f, 12800f, 15800f, 18400f, 21800f };
        
        public static readonly KeyBuildingConfig[] KbConfigs =
        {
			new KeyBuildingConfig
            {
                Name = "[20474]Birthday6: kb 1 name",
                Description = "[20475]Birthday6: kb 1 desc",
                HelperMessage = "[20476]Welcome to 6 years anniversary party! Get the prizes all over the way!",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_01"
            },
            new KeyBuildingConfig
            {
                Name = "[20477]Birthday6: kb 2 name",
                Description = "[20478]Birthday6: kb 2 desc",
                HelperMessage = "[20491]Birthday6: kb 2 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_02"
            },
            new KeyBuildingConfig
            {
                Name = "[20479]Birthday6: kb 3 name",
                Description = "[20480]Birthday6: kb 3 desc",
                HelperMessage = "[20491]Birthday6: kb 3 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_03"
            },
            new KeyBuildingConfig
            {
                Name = "[20481]Birthday6: kb 4 name",
                Description = "[20482]Birthday6: kb 4 desc",
                HelperMessage = "[20491]Birthday6: kb 4 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_04"
            },
            new KeyBuildingConfig
            {
                Name = "[20483]Birthday6: kb 5 name",
                Description = "[20484]Birthday6: kb 5 desc",
                HelperMessage = "[20491]Birthday6: kb 5 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_05"
            },
            new KeyBuildingConfig
            {
                Name = "[20485]Birthday6: kb 6 name",
                Description = "[20486]Birthday6: kb 6 desc",
                HelperMessage = "[20491]Birthday6: kb 6 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_06"
            },
            new KeyBuildingConfig
            {
                Name = "[20487]Birthday6: kb 7 name",
                Description = "[20488]Birthday6: kb 7 desc",
                HelperMessage = "[20491]Birthday6: kb 7 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_07"
            },
            new KeyBuildingConfig
            {
                Name = "[20489]Birthday6: kb 8 name",
                Description = "[20490]Birthday6: kb 8 desc",
                HelperMessage = "[20491]Birthday6: kb 8 helper message",
                Image = "Game/Levels/Birthday6/Data/KeyBuildings/KB_08"
            }
        };

        protected override Camera.ScrollMode DefaultScrollingMode => ScrollMode.HorizontalMixed;

        /// <summary>
        /// Zero, so the steps in CalcScrollMinMax that add or subtract it leave the limits
        /// unchanged on this map.
        /// </summary>
        public override float MaxScrollOffset => 0;

        public override float MapScaleMax
        {
            get
            {
                // On screens wider than 1.7:1, landscape gets half the base scale and portrait
                // keeps it; narrower screens get 0.6 of it in either orientation, e.g. a base of 2
                // gives 1.0, 2 or 1.2.
                if (The.Application.LandscapeAspectRatio > 1.7f)
                {
                    if (!The.Application.IsPortraitOrientation)
                    {
                        return base.MapScaleMax * 0.5f;
                    }
                    return base.MapScaleMax;
                }
                return base.MapScaleMax * 0.6f;
            }
        }

        protected override void CreateCollectibles() { }

        protected override IEnumerator<object> SetupControlsAsync()
        {
            // Base setup is yielded first, so the parallax task and the balloon animation below
            // start only after it completes.
            yield return base.SetupControlsAsync();
            Root.Tasks.Add(ParallaxUpdateTask("MapParallax"));
            if (cityData.ArrivalShown)
            {
                // When the arrival has already been shown, the balloon goes straight to its Idle
                // animation.
                map["MapParallax/BigBalloon"].RunAnimation("Idle");
            }
        }

        /// <summary>
        /// Scrubs the named widget's default animation with the camera: each frame until the map
        /// closes, camera X as a share of map width picks a time between the Start and End markers.
        /// E.g. markers 0 and 10, width 10000, ViewPos.X 2500 gives 0.25, time 2.5.
        /// </summary>
        IEnumerator<object> ParallaxUpdateTask(string name) 
        {
            Widget widget = Root[name];
            widget.ApplyAnimationImmediately();
            double minTime = widget.DefaultAnimation.Markers["Start"].Time;
            double maxTime = widget.DefaultAnimation.Markers["End"].Time;
            while (!IsClosed)
            {
                var partCompleted = Camera.ViewPos.X / map.Width;
                widget.DefaultAnimation.Time = minTime + (maxTime - minTime) * partCompleted;
                yield return null;
            }
        }
        
        /// <summary>
        /// Lowers max.X to the threshold of the first key building that is unbuilt or missing from
        /// the list. E.g. [true, true, false] stops at i = 2 and picks 7800; a 1000-wide view makes
        /// that 7300, then it is clamped between min.X + 5 and max.X + 10.
        /// </summary>
        public override void CalcScrollMinMax(Vector2 viewSize, out Vector2 min, out Vector2 max, bool addScrollArea = true)
        {
            base.CalcScrollMinMax(viewSize, out min, out max, addScrollArea);
            min.X += MaxScrollOffset;
            max.X -= MaxScrollOffset;
            float maxX = max.X;
            var buildChangedList = cityData.KeyBuildings;
            for (int i = 0; i < scrollThresholds.Length; i++)
            {
                if (buildChangedList.Count < i)
                {
                    break;
                }

                // i == Count covers a short list: an empty list picks 5200 at i = 0, while eight
                // true entries keep the base max.X.
                if (i == buildChangedList.Count || buildChangedList[i] == false)
                {
                    maxX = scrollThresholds[i];
                    break;
                }
            }

            // Half the view width comes off only when a threshold was picked, not when the base
            // limit is kept.
            if (maxX != max.X)
                maxX -= viewSize.X / 2f;
            max.X = Mathf.Clamp(maxX - MaxScrollOffset, min.X + 5, max.X + 10);
        }
	}
}
