/*
 * Sets up a second city map in the same shape as the other city maps. It has a public static
 * SoConfigs table of twelve entries, a cached key-building upgrade list, an arrival spline start
 * point, and ten collectibles. One collectible is introduced through a polling task guarded by a
 * static per-class flag; the other nine open after key buildings 0, 1, 2, 4, 5, 6, 8, 9 and 10.
 * Only the KBUpgrades property keeps state between reads, in the kbUpgrades field.
 */
using System;
using System.Collections.Generic;
using Lime;
using Vox;

namespace Match.ScreensAndDialogs.Map
{
    public class Macau : Map
    {
        /// <summary>
        /// Twelve entries in index order. "MacauDragonBoat_Team" appears four times,
        /// "MacauExperienced_ChineseChef" and "MacauBusinessMan" three times each, and
        /// "MacauGirlWithPanda" twice. CardImage values rise from "5" to "117". The static readonly
        /// field fixes the reference only, not the elements.
        /// </summary>
        public static readonly SoConfig[] SoConfigs = new[] {
            new SoConfig {
                Title = "[14102]Macau SO1 Title", Description = "[14103]Macau SO1 Desc",
                Character = "MacauExperienced_ChineseChef",
                CardName = "[14104]Macau SO1 Card", CardImage = "5"
            },

            new SoConfig {
                Title = "[14105]Macau SO2 Title", Description = "[14106]Macau SO2 Desc",
                Character = "MacauDragonBoat_Team",
                CardName = "[14107]Macau SO2 Card", CardImage = "12"
            },

            new SoConfig {
                Title = "[14108]Macau SO3 Title", Description = "[14109]Macau SO3 Desc",
                Character = "MacauExperienced_ChineseChef",
                CardName = "[14110]Macau SO3 Card", CardImage = "28"
            },

            new SoConfig {
                Title = "[14111]Macau SO4 Title", Description = "[14112]Macau SO4 Desc",
                Character = "MacauDragonBoat_Team",
                CardName = "[14113]Macau SO4 Card", CardImage = "38"
            },

            new SoConfig {
                Title = "[14114]Macau SO5 Title", Description = "[14115]Macau SO5 Desc",
                Character = "MacauBusinessMan",
                CardName = "[14116]Macau SO5 Card", CardImage = "47"
            },

            new SoConfig {
                Title = "[14117]Macau SO6 Title", Description = "[14118]Macau SO6 Desc",
                Character = "MacauExperienced_ChineseChef",
                CardName = "[14119]Macau SO6 Card", CardImage = "53"
            },

            new SoConfig {
                Title = "[14120]Macau SO7 Title", Description = "[14121]Macau SO7 Desc",
                Character = "MacauDragonBoat_Team",
                CardName = "[14122]Macau SO7 Card", CardImage = "65"
            },

            new SoConfig {
                Title = "[14123]Macau SO8 Title", Description = "[14124]Macau SO8 Desc",
                Character = "MacauBusinessMan",
                CardName = "[14125]Macau SO8 Card", CardImage = "76"
            },

            new SoConfig {
                Title = "[14126]Macau SO9 Title", Description = "[14127]Macau SO9 Desc",
                Character = "MacauGirlWithPanda",
                CardName = "[14128]Macau SO9 Card", CardImage = "83"
            },

            new SoConfig {
                Title = "[14129]Macau SO10 Title", Description = "[14130]Macau SO10 Desc",
                Character = "MacauBusinessMan",
                CardName = "[14131]Macau SO10 Card", CardImage = "95"
            },

            new SoConfig {
                Title = "[14132]Macau SO11 Title", Description = "[14133]Macau SO11 Desc",
                Character = "MacauGirlWithPanda",
                CardName = "[14134]Macau SO11 Card", CardImage = "107"
            },

            new SoConfig {
                Title = "[14135]Macau SO12 Title", Description = "[14136]Macau SO12 Desc",
                Character = "MacauDragonBoat_Team",
                CardName = "[14137]Macau SO12 Card", CardImage = "117"
            }
        };

        /// <summary>
        /// Null until KBUpgrades is first read; after that it holds the one array every read
        /// returns.
        /// </summary>
        private Tuple<string, int>[] kbUpgrades;

        /// <summary>
        /// Lazily builds the array on the first read and returns the same instance after that.
        /// Unlike the Dubrovnik map, repeated reads don't allocate. The pairs hold the numbers 1
        /// and 3.
        /// </summary>
        protected override Tuple<string, int>[] KBUpgrades
        {
            get
            {
                if (kbUpgrades == null) {
                    kbUpgrades = new[] {
                        new Tuple<string, int>("Upgrade_1", 1),
                        new Tuple<string, int>("Upgrade_2", 3)
                    };
                }
                return kbUpgrades;
            }
        }

        /// <summary>
        /// The start is at (0, -2) with angle 0 and zero tangent weight. The end point only gets
        /// angle 0.
        /// </summary>
        protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
        {
            startPoint.Position = new Vector2(0, -2f);
            startPoint.TangentAngle = 0;
            startPoint.TangentWeight = 0;
            endPoint.TangentAngle = 0;
        }

        /// <summary>
        /// Ten collectibles, created in dialog-marker order 1 to 10 and not stored. Key buildings 3
        /// and 7 have no collectible.
        /// </summary>
        protected override void CreateCollectibles()
        {
            new MacauSafeJackets(this);
            new MacauSharpKnifes(this);
            new MacauVests(this);
            new MacauPiecesOfSoap(this);
            new MacauRolls(this);
            new MacauBambooBoxes(this);
            new MacauPacksOfCards(this);
            new MacauDrums(this);
            new MacauApples(this);
            new MacauWoodMushrooms(this);
        }

        /// <summary>
        /// The only intro-gated collectible. Its base gets true once cityData.Levels has any entry
        /// or characterIntroduced is set, plus 0.
        /// </summary>
        class MacauSafeJackets : ExtendedCollectible
        {
            /// <summary>
            /// Static per nested class, so this flag is separate from the flags in other maps'
            /// collectibles. It stays set for the rest of the process once the intro starts.
            /// </summary>
            static bool characterIntroduced;

            protected override string GetCharacterRootWidgetName() => "Level1-Collectible";
            
            public override string GetDialogMarkerName() => "MacauCollectible1";

            protected override string GetInitialString() => "[14082]Macau: Dragon boat rowing team asks for safe jackets at level 1";
            protected override string GetGoalString() => "[14083]Macau: Collect all safe jackets";

            /// <summary>
            /// The intro task is scheduled only when the base left the status as NotIntroduced. For
            /// example, a city whose levels list is non-empty passes true and usually skips it.
            /// </summary>
            public MacauSafeJackets(Map owner) : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0)
            {
                if (status == BasicCollectible.Status.NotIntroduced) {
                    m.tasks.Add(IntroduceTask());
                }
            }

            /// <summary>
            /// Polls with a 1.0f yield before each check until m.IsTopDialog() is true and m.camera
            /// is null. If m.closing is set by then, neither the flag nor the intro happens.
            /// </summary>
            IEnumerator<object> IntroduceTask()
            {
                do {
                    yield return 1.0f;
                } while (!(m.IsTopDialog() && m.camera == null));
                if (!m.closing) {
                    characterIntroduced = true;
                    IntroduceCharacter();
                }
            }
        }

        /// <summary>
        /// Building-gated collectibles follow Level(10 × id + 11). Id 0 gives Level11 and dialog
        /// marker 2.
        /// </summary>
        class MacauSharpKnifes : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 0;

            protected override string GetCharacterRootWidgetName() => "Level11-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible2";
            protected override string GetInitialString() => "[14084]Macau: Experienced Chinese chef asks for sharp knifes at level 11";
            protected override string GetGoalString() => "[14085]Macau: Collect all sharp knifes";

            public MacauSharpKnifes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 1 gives Level21. The base constructor is the only place that uses the id.
        /// </summary>
        class MacauVests : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 1;

            protected override string GetCharacterRootWidgetName() => "Level21-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible3";
            protected override string GetInitialString() => "[14086]Macau: Casino Worker - please do not show images of actual gambling asks for vests at level 21";
            protected override string GetGoalString() => "[14087]Macau: Collect all vests";

            public MacauVests(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 2 gives Level31. After this, id 3 is skipped.
        /// </summary>
        class MacauPiecesOfSoap : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 2;

            protected override string GetCharacterRootWidgetName() => "Level31-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible4";
            protected override string GetInitialString() => "[14088]Macau: Girl with red panda asks for pieces of soap at level 31";
            protected override string GetGoalString() => "[14089]Macau: Collect all pieces of soap";

            public MacauPiecesOfSoap(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 4 gives 10 × 4 + 11 = 51, so there is no Level41 widget in this map.
        /// </summary>
        class MacauRolls : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 4;

            protected override string GetCharacterRootWidgetName() => "Level51-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible5";
            protected override string GetInitialString() => "[14090]Macau: Dragon boat rowing team asks for rolls at level 51";
            protected override string GetGoalString() => "[14091]Macau: Collect all rolls";

            public MacauRolls(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 5 gives Level61, marker 6.
        /// </summary>
        class MacauBambooBoxes : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 5;

            protected override string GetCharacterRootWidgetName() => "Level61-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible6";
            protected override string GetInitialString() => "[14092]Macau: Experienced Chinese chef asks for bamboo boxes at level 61";
            protected override string GetGoalString() => "[14093]Macau: Collect all bamboo boxes";

            public MacauBambooBoxes(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 6 gives Level71. The next collectible skips building 7.
        /// </summary>
        class MacauPacksOfCards : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 6;

            protected override string GetCharacterRootWidgetName() => "Level71-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible7";
            protected override string GetInitialString() => "[14094]Macau: Casino Worker - please do not show images of actual gambling asks for packs of cards at level 71";
            protected override string GetGoalString() => "[14095]Macau: Collect all packs of cards";

            public MacauPacksOfCards(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 8 gives Level91, the second gap in the building ids.
        /// </summary>
        class MacauDrums : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 8;

            protected override string GetCharacterRootWidgetName() => "Level91-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible8";
            protected override string GetInitialString() => "[14096]Macau: Dragon boat rowing team asks for drums at level 91";
            protected override string GetGoalString() => "[14097]Macau: Collect all drums";

            public MacauDrums(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// Id 9 gives Level101 and dialog marker 9.
        /// </summary>
        class MacauApples : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 9;

            protected override string GetCharacterRootWidgetName() => "Level101-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible9";
            protected override string GetInitialString() => "[14098]Macau: Girl with red panda asks for apples at level 101";
            protected override string GetGoalString() => "[14099]Macau: Collect all apples";

            public MacauApples(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }

        /// <summary>
        /// The last collectible: id 10 gives Level111 and marker 10, matching the final line of
        /// CreateCollectibles.
        /// </summary>
        class MacauWoodMushrooms : AfterBuildingCollectible
        {
            const int AppearsAfterKeyBuildingId = 10;

            protected override string GetCharacterRootWidgetName() => "Level111-Collectible";
            public override string GetDialogMarkerName() => "MacauCollectible10";
            protected override string GetInitialString() => "[14100]Macau: Experienced Chinese chef asks for wood mushrooms at level 111";
            protected override string GetGoalString() => "[14101]Macau: Collect all wood mushrooms";

            public MacauWoodMushrooms(Map owner) : base(owner, AppearsAfterKeyBuildingId)
            {
            }
        }
    }
}
