/*
 * Sets up the North Pole event map: where the arrival path starts, six collectible quests, and
 * when city music may play. SetupArrival, when the base accepts the arrival, turns off
 * start-of-map music and hooks the arrival animation's "Stopped" marker to start it later. Until
 * then PlayCityMusic stops music instead of playing it. The first collectible introduces its
 * character through a polling task once the map is idle, and the other five each wait on a fixed
 * key-building id.
 */
using System.Collections.Generic;
using Lime;

namespace Match.ScreensAndDialogs.Map
{
	class NorthPole : EventCityMap
	{
		/// <summary>
		/// Puts the start point at (1.3, -2.5) with zero tangent angle and zero weight, so no
		/// tangent pulls the path as it leaves. The end point keeps the position it was passed and
		/// only has its angle zeroed.
		/// </summary>
		protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
		{
			startPoint.Position = new Vector2(1.3f, -2.5f);
			startPoint.TangentAngle = 0;
			startPoint.TangentWeight = 0;
			endPoint.TangentAngle = 0;
		}


		/// <summary>
		/// Each constructor gets this map as owner, and the new objects are not kept in this
		/// method.
		/// </summary>
		protected override void CreateCollectibles()
		{
            new NorthPoleMagicMoss(this);
            new NorthPoleTeddyBears(this);
            new NorthPoleCubesOfMeteorite(this);
            new NorthPoleDolls(this);
            new NorthPoleCubesOfSugar(this);
            new NorthPoleBags(this);
        }

        /// <summary>
        /// Starts true and is only ever set false, by SetupArrival, so the silencing works only
        /// when SetupArrival runs before PlayCityMusic.
        /// </summary>
        bool musicAtStartEnabled = true;
        public override void PlayCityMusic()
        {
            if (musicAtStartEnabled) base.PlayCityMusic();
            else The.SoundManager.StopMusic();
        }

        protected override bool SetupArrival()
        {
            if (base.SetupArrival())
            {
                musicAtStartEnabled = false;
                // Calls base.PlayCityMusic rather than the override, so the cleared flag does not
                // block the music once the arrival animation reaches its Stopped marker.
                Root["ArrivalAni"].DefaultAnimation.Markers["Stopped"].CustomAction = () => base.PlayCityMusic();
                return true;
            }
            return false;
        }

        class NorthPoleMagicMoss : ExtendedCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level01-SantaHorseshoes"; }
            /// <summary>
            /// Static, so every instance shares it and it outlives a rebuilt map; once set, later
            /// instances pass true to the base even when the city has no recorded levels.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetInitialString() { return "[8090]North Pole: Santa asks for magic moss at level 1"; }
            protected override string GetGoalString() { return "[8091]North Pole: collect all portions of magic moss"; }
            
            /// <summary>
            /// Example: with zero levels and the flag still false, the base gets false; one level,
            /// or an introduction already done, gives true.
            /// </summary>
            public NorthPoleMagicMoss(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced) {
                if (status == CollectibleStatus.Inactive)
                    m.Root.Tasks.Add(IntroduceTask);
            }

            /// <summary>
            /// The do-while waits at least one pass and keeps waiting while another dialog is on
            /// top or the camera has a target widget. If the map closed meanwhile, the flag stays
            /// false and no introduction runs.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do {
                    yield return 1f;
                } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        class NorthPoleTeddyBears : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level11-ElfTeddyBears"; }

            protected override string GetInitialString() { return "[8092]North Pole: Elf asks for teddy bears at level 11"; }
            protected override string GetGoalString() { return "[8093]North Pole: collect all teddy bears"; }

            /// <summary>
            /// Key-building ids rise from 0 to 4 across the five later collectibles, in the order
            /// CreateCollectibles builds them.
            /// </summary>
            const int AppearsAfterKeyBuildingId = 0;
            public NorthPoleTeddyBears(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class NorthPoleCubesOfMeteorite : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level21-IceCreamSellerSpace"; }

            protected override string GetInitialString() { return "[8094]North Pole: Ice cream seller asks for cubes of meteorite at level 21"; }
            protected override string GetGoalString() { return "[8095]North Pole: collect all cubes of meteorite"; }

            const int AppearsAfterKeyBuildingId = 1;
            public NorthPoleCubesOfMeteorite(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class NorthPoleDolls : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level31-ElfDolls"; }

            protected override string GetInitialString() { return "[8098]North Pole: Elf asks for dolls at level 41"; }
            protected override string GetGoalString() { return "[8099]North Pole: collect all dolls"; }

            const int AppearsAfterKeyBuildingId = 2;
            public NorthPoleDolls(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class NorthPoleCubesOfSugar : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level41-IceCreamSellerRedSugar"; }

            protected override string GetInitialString() { return "[8100]North Pole: Ice cream seller asks for cubes of sugar at level 51"; }
            protected override string GetGoalString() { return "[8101]North Pole: collect all cubes of sugar"; }

            const int AppearsAfterKeyBuildingId = 3;
            public NorthPoleCubesOfSugar(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }

        class NorthPoleBags : AfterBuildingCollectible
        {
            protected override string GetCharacterRootWidgetName() { return "Level51-SantaBags"; }

            protected override string GetInitialString() { return "[8096]North Pole: Santa asks for bags at level 31"; }
            protected override string GetGoalString() { return "[8097]North Pole: collect all bags"; }

            const int AppearsAfterKeyBuildingId = 4;
            public NorthPoleBags(Map owner) : base(owner, AppearsAfterKeyBuildingId) { }
        }
    }
}
