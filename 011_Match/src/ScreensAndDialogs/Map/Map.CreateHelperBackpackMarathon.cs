/*
 * Builds the map dialog for a city and runs the backpack and marathon features on it. CreateHelper
 * picks a Map subclass for a City value. The backpack code adds a goal, a watchdog that removes
 * it, click handling that flies the camera to a bullet, and a tutorial sequence. The marathon code
 * shows flag and medal widgets on bullets, creates a marathon goal, plays an intro that flies over
 * each target medal (with tap-to-skip), removes the goal once the marathon ends, and claims
 * pending rewards. The backpackGoal and marathonGoal fields and the
 * isSkipMarathonStartAnimationButtonShown flag link the goal setup, click handlers and watchdog or
 * skip tasks.
 */
#pragma warning disable 436, 1591

namespace Match.ScreensAndDialogs.Map
{
    using System.Collections.Generic;
    using Lime;
    using Match.Tutorial;
    using Match.BuildYourIsland.TicketMania;
    using System.Linq;

    public partial class Map : AsyncDialog, IMapInternals, ICameraSettings, IIslandBadgeHandler
	{
        /// <summary>
        /// Returns a new map object for the given city. Explicit cases come first; only cities
        /// without a case reach the default branch's category checks. Most cases map one enum
        /// member to one class, but some share a class or use a class with a different name.
        /// </summary>
        private static Map CreateHelper(City city)
        {
            switch (city)
            {
                case City.Sydney:
                    return new SydneyNew();
                case City.Tokyo:
                    return new Tokyo();
                case City.SanFrancisco:
                    return new SanFrancisco();
                case City.NewYork:
                    return new NewYork();
                case City.Paris:
                    return new Paris();
                case City.London:
                    return new London();
                case City.Rome:
                    return new Rome();
                case City.Berlin:
                    return new Berlin();
                case City.NewOrleans:
                    return new NewOrleans();
                case City.Barcelona:
                    return new Barcelona();
                case City.Shanghai:
                    return new Shanghai();
                case City.LosAngeles:
                    return new LosAngeles();
                case City.Seoul:
                    return new Seoul();
                case City.Havana:
                    return new Havana();
                case City.RioDeJaneiro:
                    return new RioDeJaneiro();
                case City.SaintPetersburg:
                    return new SaintPetersburg();
                case City.MexicoCity:
                    return new MexicoCity();
                case City.CapeTown:
                    return new CapeTown();
                case City.Budapest:
                    return new Budapest();
                case City.Tahiti:
                    return new Tahiti();
                case City.Cairo:
                    return new Cairo();
                case City.Dubai:
                    return new Dubai();
                case City.Marrakech:
                    return new Marrakech();
                case City.Bangkok:
                    return new Bangkok();
                case City.Istanbul:
                    return new Istanbul();
                case City.Athens:
                    return new Athens();
                case City.Amsterdam:
                    return new Amsterdam();
                case City.Hawaii:
                    return new Hawaii();
                case City.HongKong:
                    return new HongKong();
                case City.Singapore:
                    return new Singapore();
                case City.NewDelhi:
                    return new NewDelhi();
                case City.Prague:
                    return new Prague();
                case City.Venice:
                    return new Venice();
                case City.Moscow:
                    return new Moscow();
                case City.Monaco:
                    return new Monaco();
                case City.Queenstown:
                    return new Queenstown();
                case City.Edinburgh:
                    return new Edinburgh();
                case City.Montreal:
                    return new Montreal();
                case City.Manila:
                    return new Manila();
                case City.Maldives:
                    return new Maldives();
                case City.Vienna:
                    return new Vienna();
                case City.Transilvania:
                    return new Transilvania();
                case City.NorthPole:
                    return new NorthPole();
                case City.Kathmandu:
                    return new Kathmandu();
                case City.Munich:
                    return new Munich();
                case City.KualaLumpur:
                    return new KualaLumpur();
                case City.SiemReap:
                    return new SiemReap();
                case City.Hanoi:
                    return new Hanoi();
                case City.Lisbon:
                    return new Lisbon();
                case City.Cancun:
                    return new Cancun();
                case City.Stockholm:
                    return new Stockholm();
                // Both Everest and HardEverest get the same Everest map, so any behaviour that
                // must differ between them has to be chosen inside Everest, not here.
                case City.Everest:
                case City.HardEverest:
                    return new Everest();
                case City.Dublin:
                    return new Dublin();
                case City.EmeraldGrove:
                    return new EmeraldGrove();
                case City.Casablanca:
                    return new Casablanca();
                case City.Amman:
                    return new Amman();
                case City.EasterBunnyIsland:
                    return new EasterBunnyIsland();
                case City.Bogota:
                    return new Bogota();
                case City.Cannes:
                    return new Cannes();
                case City.EnchantedBlossomValley:
                    return new EnchantedBlossomValley();
                case City.MidsummerMeadow:
                    return new MidsummerMeadow();
                case City.Vancouver:
                    return new Vancouver();
                case City.RoadTrip:
                    return new RoadTrip();
                case City.Boston:
                    return new Boston();
                case City.SummerCamp:
                    return new SummerCamp();
                case City.Lima:
                    return new Lima();
                case City.Vladivostok:
                    return new Vladivostok();
                case City.Transilvania2:
                    return new Transilvania2();
                case City.SantaFe:
                    return new SantaFe();
                case City.AbuDhabi:
                    return new AbuDhabi();
                case City.Copenhagen:
                    return new Copenhagen();
                case City.NorthPole2:
                    return new NorthPole2();
                case City.Melbourne:
                    return new Melbourne();
                case City.Toronto:
                    return new Toronto();
                case City.Miami:
                    return new Miami();
                case City.SweetheartIsland:
                    return new SweetheartIsland();
                case City.Beijing:
                    return new Beijing();
                case City.SkiValley:
                    return new SkiValley();
                case City.Milan:
                    return new Milan();
                case City.SerengetiSafari:
                    return new SerengetiSafari();
                case City.BuenosAires:
                    return new BuenosAires();
                case City.BigBarrierReef:
                    return new BigBarrierReef();
                case City.Yucatan:
                    return new Yucatan();
                case City.Kyoto:
                    return new Kyoto();
                case City.GardenParty:
                    return new GardenParty();
                case City.Johannesburg:
                    return new Johannesburg();
                case City.BBQParty:
                    return new BBQParty();
                case City.Macau:
                    return new Macau();
                case City.Dubrovnik:
                    return new Dubrovnik();
                case City.SpaceCamp:
                    return new SpaceCamp();
                case City.Nashville:
                    return new Nashville();
                // The enum member and the class name differ here: WeekendGetawayCity is built as
                // WeekendGetaway.
                case City.WeekendGetawayCity:
                    return new WeekendGetaway();
                case City.MutableCity:
                    return new MutableCity();
                case City.Florence:
                    return new Florence();
                case City.Seattle:
                    return new Seattle();
                case City.ComicCon:
                    return new ComicCon();
                case City.SaoPaulo:
                    return new SaoPaulo();
                case City.Reykjavik:
                    return new Reykjavik();
                case City.Halloween2018:
                    return new Halloween2018();
                case City.Ulaanbaatar:
                    return new Ulaanbaatar();
                case City.Chicago:
                    return new Chicago();
                case City.Minsk:
                    return new Minsk();
                case City.TheSweetShop:
                    return new TheSweetShop();
                case City.Mumbai:
                    return new Mumbai();
                case City.Luxembourg:
                    return new Luxembourg();
                case City.SweetheartIsland2:
                    return new SweetheartIsland2();
                case City.PhnomPenh:
                    return new PhnomPenh();
                case City.Chengdu:
                    return new Chengdu();
                case City.Austin:
                    return new Austin();
                case City.Novosibirsk:
                    return new Novosibirsk();
                case City.GardenParty2:
                    return new GardenParty2();
                case City.Merida:
                    return new Merida();
                case City.Brisbane:
                    return new Brisbane();
                case City.Route666:
                    return new Route666();
                case City.Philadelphia:
                    return new Philadelphia();
                case City.MoonLanding:
                    return new MoonLanding();
                case City.Tashkent:
                    return new Tashkent();
                case City.Nairobi:
                    return new Nairobi();
                case City.ComicCon2019_:
                    return new ComicCon2019_();
                case City.Hyderabad:
                    return new Hyderabad();
                case City.Birthday5:
                    return new Birthday5();
                case City.PanamaCity:
                    return new PanamaCity();
                case City.Quebec:
                    return new Quebec();
                case City.Monsterville2_:
                    return new Monsterville2_();
                case City.Wellington:
                    return new Wellington();
                case City.HarvestFestival2019:
                    return new HarvestFestival2019();
                case City.Quito:
                    return new Quito();
                case City.York:
                    return new York();
                case City.SantaWorkshop2019_:
                    return new SantaWorkshop2019_();
                case City.Anchorage:
                    return new Anchorage();
                case City.Tallinn:
                    return new Tallinn();
                case City.NewYearsEve2019:
                    return new NewYearsEve2019();
                case City.Alexandria:
                    return new Alexandria();
                case City.ValentinesDay2020:
                    return new ValentinesDay2020();
                case City.Madrid:
                    return new Madrid();
                case City.InternationalWomensDay:
                    return new InternationalWomensDay();
                case City.KeyWest:
                    return new KeyWest();
                case City.Kyiv:
                    return new Kyiv();
                case City.EggHunt2020:
                    return new EggHunt2020();
                case City.Antananarivo:
                    return new Antananarivo();
                case City.StLouis:
                    return new StLouis();
                case City.PetMonth:
                    return new PetMonth();
                case City.Valletta:
                    return new Valletta();
                case City.Jakarta:
                    return new Jakarta();
                case City.BBQParty2_:
                    return new BBQParty2_();
                case City.Santiago:
                    return new Santiago();
                case City.StateFair:
                    return new StateFair();
                case City.Atlanta:
                    return new Atlanta();
                case City.Oslo:
                    return new Oslo();
                case City.Birthday6:
                    return new Birthday6();
                case City.SpaceCamp2:
                    return new SpaceCamp2();
                case City.Kazan:
                    return new Kazan();
                case City.Salvador:
                    return new Salvador();
                case City.HalloweenCandyFactory:
                    return new HalloweenCandyFactory();
                case City.Cardiff:
                    return new Cardiff();
                case City.HarvestFestivalTimegate2020:
                    return new HarvestFestivalTimegate2020();
                case City.NizhnyNovgorod:
                    return new NizhnyNovgorod();
                case City.ChristmasTreeContest:
                    return new ChristmasTreeContest();
                case City.Minneapolis:
                    return new Minneapolis();
                case City.NewYearsEve2020:
                    return new NewYearsEve2020();
                case City.PortLouis:
                    return new PortLouis();
                case City.SkiValley2020:
                    return new SkiValley2020();
                case City.ChiangMai:
                    return new ChiangMai();
                case City.Edmonton:
                    return new Edmonton();
                case City.ValentinesDay2021:
                    return new ValentinesDay2021();
                case City.InternationalWomensDay2021:
                    return new InternationalWomensDay2021();
                case City.Denver:
                    return new Denver();
                case City.EmeraldGrove2021:
                    return new EmeraldGrove2021();
                case City.Pretoria:
                    return new Pretoria();
                case City.EggHunt2021:
                    return new EggHunt2021();
                case City.SerengetiSafari2021:
                    return new SerengetiSafari2021();
                case City.PetMonth2021:
                    return new PetMonth2021();
                case City.Vilnius:
                    return new Vilnius();
                case City.EnchantedBlossomValley2021:
                    return new EnchantedBlossomValley2021();
                case City.Brasilia:
                    return new Brasilia();
                case City.StateFair2021:
                    return new StateFair2021();
                case City.DarEsSalaam:
                    return new DarEsSalaam();
                case City.Route66EventCity2021:
                    return new Route66EventCity2021();
                case City.Bucharest:
                    return new Bucharest();
                case City.Zoo2021:
                    return new Zoo2021();
                case City.Durban:
                    return new Durban();
                case City.LaPaz:
                    return new LaPaz();
                case City.BackToSchool2021:
                    return new BackToSchool2021();
                case City.Dallas:
                    return new Dallas();
                case City.Birthday7:
                    return new Birthday7();
                case City.Kampala:
                    return new Kampala();
                case City.Perth:
                    return new Perth();
                case City.Halloween2021:
                    return new Halloween2021();
                case City.Warsaw:
                    return new Warsaw();
                case City.Houston:
                    return new Houston();
                case City.Montevideo:
                    return new Montevideo();
                case City.TheSweetShop2021:
                    return new TheSweetShop2021();
                case City.Calgary:
                    return new Calgary();
                case City.Nutcracker2021:
                    return new Nutcracker2021();
                case City.Zurich:
                    return new Zurich();
                case City.SkiValley2021:
                    return new SkiValley2021();
                case City.SweetheartIsland2021:
                    return new SweetheartIsland2021();
                case City.Monterrey:
                    return new Monterrey();
                case City.Detroit:
                    return new Detroit();
                case City.GqeberhaFormerPortElizabeth:
                    return new GqeberhaFormerPortElizabeth();
                case City.FoodFest2022:
                    return new FoodFest2022();
                case City.Bratislava:
                    return new Bratislava();
                case City.BunnyIsland2022:
                    return new BunnyIsland2022();
                case City.PetMonth2022:
                    return new PetMonth2022();
                case City.BBQParty3_:
                    return new BBQParty3_();
                case City.Route66EventCity2022:
                    return new Route66EventCity2022();
                case City.SpaceCamp2022:
                    return new SpaceCamp2022();
                case City.StateFair2022:
                    return new StateFair2022();
                case City.SerengetiSafari2022:
                    return new SerengetiSafari2022();
                case City.Cartagena:
                    return new Cartagena();
                case City.JackAndTheBeanStalk2022:
                    return new JackAndTheBeanStalk2022();
                case City.ComicCon2022:
                    return new ComicCon2022();
                case City.BackToSchool2022:
                    return new BackToSchool2022();
                case City.ChristmasTreeContest2022:
                    return new ChristmasTreeContest2022();
                case City.AlicesAdventuresInWonderland2023:
                    return new AlicesAdventuresInWonderland2023();
                // BBQParty2024 has no map class of its own and reuses BBQParty2023.
                case City.BBQParty2023:
                case City.BBQParty2024:
                    return new BBQParty2023();
                case City.BackToSchool2023:
                    return new BackToSchool2023();
                case City.Birthday9:
                    return new Birthday9();
                case City.HalloweenCandyFactory2023:
                    return new HalloweenCandyFactory2023();
                case City.JackAndTheBeanStalk2023:
                    return new JackAndTheBeanStalk2023();
                case City.SouthHemiHolidays:
                    return new SouthHemiHolidays();
                case City.SerengetiSafari2023:
                    return new SerengetiSafari2023();
                case City.SpaceCamp2024:
                    return new SpaceCamp2024();
                case City.NapaWineValley:
                    return new NapaWineValley();
                case City.GardenParty2024:
                    return new GardenParty2024();
                case City.AlicesAdventuresInWonderland2024:
                    return new AlicesAdventuresInWonderland2024();
                case City.ComicCon2024:
                    return new ComicCon2024();
                case City.BackToSchool2024:
                    return new BackToSchool2024();
                case City.Birthday10:
                    return new Birthday10();
                case City.Halloween2024:
                    return new Halloween2024();
                case City.JackAndTheBeanStalk2024:
                    return new JackAndTheBeanStalk2024();
                // The category checks run in a fixed order and the first match wins. A city that
                // is both a time-gate city and an event city gets TimedGatesCityMap, not
                // EventCityMap. A puzzle event city wins over both.
                default:
                    if (city.IsPuzzleEventCity())
                    {
                        // Only this fallback receives the city value in its constructor; the other
                        // fallbacks and all explicit cases take no arguments.
                        return new PuzzleEventCity(city);
                    }
                    if (city.IsTimeGateCity())
                    {
                        return new TimedGatesCityMap();
                    }
                    if (city.IsEventCity())
                    {
                        return new EventCityMap();
                    }
                    // Any city with no case and no matching category gets the plain base Map.
                    return new Map();
            }
        }

        /// <summary>
        /// Creates the backpack goal only when the backpack chosen for this city is active under
        /// the current progress. Otherwise nothing is created and backpackGoal stays as it was. The
        /// goal is set up by the backpack itself, wired to the click handler, and watched by
        /// BackpackGoalWatchdogTask, which removes it once the backpack stops being active.
        /// </summary>
        private void TrySetupBackpackGoal()
        {
            var backpack = Backpack.GetSuitableBackpack(city);
            if (backpack.IsActiveInCity(city, The.Progress))
            {
                backpackGoal = goals.CreateGoal(Goal.Priorities.Backpack, "Backpack");
                backpack.SetupBackpackGoal(backpackGoal);
                // The handler is added with +=, so each call that gets this far adds one more
                // subscription on the new goal.
                backpackGoal.Clicked += BackpackGoalClicked;
                Root.Tasks.Add(BackpackGoalWatchdogTask);
            }
        }

        /// <summary>
        /// Looks up the backpack again on every click rather than keeping one, so it reflects the
        /// current choice for the city. Progression-only backpacks fly the camera to the relevant
        /// bullet. Other backpacks close the goals panel and play the bullet tutorial with no
        /// bullet passed.
        /// </summary>
        private void BackpackGoalClicked()
        {
            var backpack = Backpack.GetSuitableBackpack(city);
            if (backpack.IsBackpackEnabledOnlyOnProgressionLevels())
            {
                TryFlyToBackpackBullet(backpack);
            }
            else
            {
                // The goals panel is closed before the tutorial starts.
                goals.Opened = false;
                Root.Tasks.Add(backpack.ShowBulletTutorialTask(null, city));
            }
        }

        /// <summary>
        /// Flies the camera to the bullet the backpack applies to. It does nothing unless the
        /// backpack is progression-only, the map is neither closing nor closed, and there are more
        /// entries in levels than cityData.Levels.Count. That count is used here and in
        /// MarathonIcoClicked as the index of the next bullet.
        /// </summary>
        public void TryFlyToBackpackBullet(Backpack backpack)
        {
            if (backpack.IsBackpackEnabledOnlyOnProgressionLevels() && !closing && !IsClosed && levels.Count > cityData.Levels.Count)
            {
                // Copies the field into a local so the check and the indexing below use the same
                // list.
                var currentFadingPartBullets = this.currentFadingPartBullets;
                // On every tenth level count, if the key building at count / 10 is not set yet and
                // there are fading-part bullets, those take priority. Example: with 20 levels,
                // KeyBuildings[2] is checked, and if it is false the camera flies to
                // currentFadingPartBullets[0]. With 0 levels, KeyBuildings[0] is checked.
                if (cityData.Levels.Count % 10 == 0 && !cityData.KeyBuildings[cityData.Levels.Count / 10]
                    && !currentFadingPartBullets.IsNullOrEmpty())
                {
                    ZoomAndFlyToFromGoal(currentFadingPartBullets[0], false);
                }
                else
                {
                    // In every other case the target is the current bullet button.
                    ZoomAndFlyToFromGoal(CurrentBulletButton, false);
                }
            }
        }

        /// <summary>
        /// Polls twice a second and ends the first time the backpack is no longer active in this
        /// city. On exit it removes the backpack goal if one was created. It stops only through
        /// that check, so the goal lives as long as the backpack stays active.
        /// </summary>
        public IEnumerator<object> BackpackGoalWatchdogTask()
        {
            while (true)
            {
                if (!Backpack.GetSuitableBackpack(city).IsActiveInCity(city, The.Progress))
                {
                    if (backpackGoal != null)
                    {
                        goals.RemoveGoal(backpackGoal);
                    }
                    yield break;
                }
                // A half-second wait between checks.
                yield return 0.5f;
            }
        }

        /// <summary>
        /// Plays the backpack map tutorial: first the bullet part, then the badge part. Afterwards
        /// it records the tutorial type that fits the city. Dragging is locked from the camera
        /// flight until the bullet tutorial has finished. LockingFrame blocks the root during the
        /// camera flight and during the short pause before the badge tutorial.
        /// </summary>
        private IEnumerator<object> ShowBackpackTutorials()
        {
            // The goals panel is slid closed first.
            if (goals.Opened)
            {
                goals.SlideCtl.Close();
            }

            // For BackToSchool2021 with no levels, if the first collectible's bubble is showing,
            // the sequence waits before moving on. It continues after 3 seconds or as soon as
            // input changes, whichever comes first.
            if (city == City.BackToSchool2021 && cityData.Levels.Count == 0)
            {
                var currentBullet = basicCollectibles.FirstOrDefault();
                if (currentBullet != null && currentBullet.IsBubbleVisible)
                {
                    float timer = 3;
                    while (!Window.Current.Input.Changed && timer > 0)
                    {
                        // Counts down by frame time. At 60 frames per second the 3-second timer
                        // lasts about 180 frames unless input arrives sooner.
                        timer -= Task.Current.Delta;
                        yield return null;
                    }
                }
            }
            var backpack = Backpack.GetSuitableBackpack(city);
            // The tutorials are marked as watched before any camera flight or tutorial step below
            // has run.
            backpack.SetBackpackMapTutorialsWatched(The.Progress);
            // Flies to the current bullet at the maximum map scale.
            ZoomAndFlyTo(CurrentBulletButton, MapScaleMax, false);
            Camera.LockDragging();
            using (new LockingFrame(Root, "ShowBackpackTutorials"))
            {
                yield return Task.WaitWhile(() => IsCameraFlyingToViewTarget);
            }
            // Runs the bullet tutorial on the current bullet. Camera dragging is released only
            // after it completes.
            yield return backpack.ShowBulletTutorialTask(GetCurrentBullet(), city);
            Camera.UnlockDragging();
            var badge = backpack.GetBackpackBadge(badgeManager);
            // Scrolls the badge bar to the backpack badge before the badge tutorial points at it.
            badgeManager.ScrollTo(badge, false);
            using (new LockingFrame(Root, "ShowBackpackTutorials"))
            {
                yield return 0.5f;
            }
            yield return backpack.ShowBadgeTutorialTask(badge, city);
            // Cities in the flow record the Backpack tutorial type; all others record
            // BackpackNonProgressionCity.
            if (city.IsInFlow())
            {
                TutorialType.Backpack.SetAsShown(null, true);
            }
            else
            {
                TutorialType.BackpackNonProgressionCity.SetAsShown(null, true);
            }
        }

        /// <summary>
        /// Sets up the marathon decorations on one level bullet and returns the widget that stands
        /// for it. A positive marathon level gives the flag group. A non-negative target index
        /// gives the medal group, which wins when both apply. If neither applies, the plain bullet
        /// is returned. Both groups get a hide animation here, so the caller receives them hidden.
        /// </summary>
        private Widget AutoHideMarathonBullet(Widget bullet, int level, Widget marathonWidget)
        {
            int marathonLevel = GetMarathonLevel(level);
            int marathonTarget = GetMarathonTarget(level);
            Widget gotMarathonWidget = null;
            // For long marathons the flag keeps its current animation, and only the medal subgroup
            // is hidden rather than the whole medal group.
            bool longMarathon = The.Progress.MarathonType == MarathonType.Long;
            // When the config value is 1, the flag group plays "Hidden" instead of "Hide".
            bool flagsOnlyOnTarget = The.Config.MarathonShowFlagsOnlyOnTargets == 1; 
            if (marathonLevel > 0)
            {
                string flagName = GetMarathonFlagNameByLevel(level);
                var flagWidget = marathonWidget["FlagGroup"];
                if (!longMarathon)
                {
                    flagWidget["Flag"].RunAnimation(flagName);
                }
                flagWidget.RunAnimation(flagsOnlyOnTarget ? "Hidden" : "Hide");
                gotMarathonWidget = flagWidget;
            }

            // A negative target means this level is not a marathon target, so no medal is set up.
            if (marathonTarget >= 0)
            {
                // The medal picture for this target index is chosen through GetMarathonMedalName.
                string medalName = GetMarathonMedalName(marathonTarget);
                var medalWidget = marathonWidget["MedalGroup"];
                medalWidget["Medal"].RunAnimation(medalName);
                if (longMarathon)
                {
                    medalWidget["MedalSubGroup"].RunAnimation("Hide");
                }
                else
                {
                    medalWidget.RunAnimation("Hide");
                }
                gotMarathonWidget = medalWidget;
            }
            // Because the medal assignment comes after the flag assignment, a level that is both a
            // flag level and a target returns the medal group.
            return gotMarathonWidget ?? bullet;
        }

        /// <summary>
        /// True when the event manager reports the marathon as active for this map's city.
        /// </summary>
        private bool IsMarathonActive()
        {
            return The.EventManager.Marathon.IsActiveAt(city);
        }

        private string GetMarathonFlagNameByLevel(int level)
        {
            return The.EventManager.Marathon.GetMarathonFlagNameByLevel(city, level);
        }
        
        /// <summary>
        /// Looks up the medal animation name for a target index under the current marathon type.
        /// </summary>
        private string GetMarathonMedalName(int target)
        {
            return The.EventManager.Marathon.GetMarathonMedalName(target, The.Progress.MarathonType);
        }

        /// <summary>
        /// Forwards to the event manager with this city and the current marathon type.
        /// AutoHideMarathonBullet treats a negative result as "no target at this level".
        /// </summary>
        private int GetMarathonTarget(int level)
        {
            return The.EventManager.Marathon.GetMarathonTarget(city, level, The.Progress.MarathonType);
        }

        /// <summary>
        /// Forwards to the event manager with this city and the current marathon type.
        /// AutoHideMarathonBullet shows a flag only when the result is greater than zero.
        /// </summary>
        private int GetMarathonLevel(int level)
        {
            return The.EventManager.Marathon.GetMarathonLevel(city, level, The.Progress.MarathonType);
        }

        /// <summary>
        /// Creates the marathon goal only when the marathon is active and progress records that its
        /// beginning has been handled.
        /// </summary>
        private void TryCreateMarathonGoal()
        {
            if (IsMarathonActive() && The.Progress.MarathonBeginningHandled)
            {
                CreateMarathonGoal();
            }
        }

        /// <summary>
        /// Creates the marathon goal and shows on it the medal of the first target not yet reached.
        /// It also starts MarathonEndedWatchdog, which removes the goal when the marathon ends.
        /// </summary>
        private void CreateMarathonGoal()
        {
            // Stays 0 if every target level is already below the completed count, so the goal then
            // shows the first medal.
            int startFromTargetIndex = 0;
            var targets = The.EventManager.Marathon.GetMarathonTargets(The.Progress.MarathonType);
            for (int i = 0; i < targets.Length; i++)
            {
                // Converts a target count into a level index counted from the marathon start.
                // Example: start 5, targets {10, 20, 30}, 15 levels done. Target 0 gives 14, which
                // is below 15. Target 1 gives 24, so index 1 is chosen.
                var currentTargetLevel = The.Progress.MarathonStartLevel + targets[i] - 1;
                if (currentTargetLevel >= cityData.Levels.Count)
                {
                    startFromTargetIndex = i;
                    break;
                }
            }

            marathonGoal = goals.CreateGoal(Goal.Priorities.Marathon, "Marathon");
            // Assigned with =, replacing any handler already on the goal.
            marathonGoal.Clicked = MarathonIcoClicked;
            marathonGoal.Slot["Path"].RunAnimation(GetMarathonMedalName(startFromTargetIndex));
            Root.Tasks.Add(MarathonEndedWatchdog());
        }

        /// <summary>
        /// Plays the marathon intro: the camera flies to each target's decoration in turn and
        /// reveals its medal, and then the goal and the marathon message are shown. A tap-to-skip
        /// task runs alongside and can speed this up; it is removed at the end.
        /// </summary>
        private IEnumerator<object> HandleMarathonBeginningTask()
        {
            var skipGroup = Root["SkipAniButtonGroup"];
            // Started before the wait below, so taps are caught while the intro is still waiting
            // to begin.
            var handleTapToSkipTask = Root.Tasks.Add(HandleMarathonBeginningTapToSkip());
            // Waits each frame until popups may be shown and no camera flight is running.
            while (!CanShowPopups() || IsCameraFlyingToViewTarget)
            {
                yield return null;
            }

            var targets = The.EventManager.Marathon.GetMarathonTargets(The.Progress.MarathonType);
            // Set for the duration of the medal sequence and cleared after the marathon message.
            handlingMarathonBeginningTask = true;
            var marathonBulletsDecoration = BulletsController.GetDecorationOfType<Match.Bullets.MarathonBulletsDecoration>();
            var decorations = marathonBulletsDecoration?.Decorations;
            // With no marathon decoration set, this logs an error and stops before any medal is
            // shown.
            if (decorations == null)
            {
                Logger.Error("Can't find marathon decorations");
                yield break;
            }
            for (int i = 0; i < targets.Length; i++)
            {
                // Same start-relative index as in CreateMarathonGoal. A level with no decoration
                // ends the whole intro after an error is logged.
                var level = The.Progress.MarathonStartLevel + targets[i] - 1;
                if (!decorations.TryGetValue(level, out Match.Bullets.MarathonBulletDecoration decoration))
                {
                    Logger.Error($"Can't find marathon decoration for bullet {i}");
                    yield break;
                }
                var medal = GetMarathonMedalName(i);
                var marathonWidget = decoration.Asset;
                ZoomAndFlyTo(marathonWidget, -1, false);
                // Waits for the camera to arrive so the medal is revealed on screen.
                while (IsCameraFlyingToViewTarget)
                {
                    yield return null;
                }
                marathonWidget["MedalGroup"]["Medal"].RunAnimation(medal);
                // Long marathons reveal only the medal subgroup; other types reveal the whole
                // medal group. This mirrors the hiding in AutoHideMarathonBullet.
                if (The.Progress.MarathonType == MarathonType.Long)
                {
                    marathonWidget["MedalSubGroup"].RunAnimation("Show");
                }
                else
                {
                    marathonWidget["MedalGroup"].RunAnimation("Show");
                }
                // A pause of 0.7 between medals. A skip raises the root animation speed, which
                // shortens this sequence.
                yield return 0.7f;
            }
            // The goal is created only if the marathon is active and its beginning is already
            // recorded as handled.
            TryCreateMarathonGoal();
            // The marathon message is held back until the goals panel is closed.
            while (goals.Opened)
            {
                yield return null;
            }
            ShowMarathonMessage(true);
            handlingMarathonBeginningTask = false;
            // Hides the skip button if a first tap showed it but no second tap used it.
            if (isSkipMarathonStartAnimationButtonShown)
            {
                skipGroup.RunAnimation("Hide");
            }
            // Stops the tap task and resets the animation speed. A skip sets the speed to 3, and
            // this reset returns it to 1.
            Root.Tasks.Remove(handleTapToSkipTask);
            Root.AnimationSpeed = 1;
        }

        /// <summary>
        /// Two-tap skip for the marathon intro, checked every frame. The first tap shows the skip
        /// button. The next tap while the button is shown hides it, sets the root animation speed
        /// to 3, and ends the task. isSkipMarathonStartAnimationButtonShown tells
        /// HandleMarathonBeginningTask whether it still has to hide the button.
        /// </summary>
        private IEnumerator<object> HandleMarathonBeginningTapToSkip()
        {
            bool shouldHandle = true;
            Widget skipGroup = Root["SkipAniButtonGroup"];
            // Made visible up front so the Show and Hide animations below can play on it.
            skipGroup.Visible = true;
            while (shouldHandle)
            {
                if (The.Window.Input.WasMousePressed())
                {
                    if (isSkipMarathonStartAnimationButtonShown)
                    {
                        shouldHandle = false;
                        skipGroup.RunAnimation("Hide");
                        Root.AnimationSpeed = 3;
                        isSkipMarathonStartAnimationButtonShown = false;
                    }
                    else
                    {
                        skipGroup.RunAnimation("Show");
                        isSkipMarathonStartAnimationButtonShown = true;
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// Moves the camera to the next marathon bullet and shows the marathon message; does
        /// nothing once the marathon is over. The next level is the larger of the completed count
        /// and the marathon start level. Example: 3 levels done and start level 7 gives bullet 7.
        /// </summary>
        private void MarathonIcoClicked()
        {
            if (IsMarathonActive())
            {
                int nextLevel = System.Math.Max(cityData.Levels.Count, The.Progress.MarathonStartLevel);
                // The camera moves only for an index inside the bullet list. The message is shown
                // even when the index is out of range.
                if (nextLevel >= 0 && nextLevel < BulletsController.Bullets.Count)
                {
                    ZoomAndFlyToFromGoal(BulletsController.Bullets[nextLevel].Button, false);
                }
                ShowMarathonMessage(false);
            }
        }

        /// <summary>
        /// Checks every frame until the marathon is no longer active, then removes the marathon
        /// goal if one was created.
        /// </summary>
        private IEnumerator<object> MarathonEndedWatchdog()
        {
            while (IsMarathonActive())
            {
                yield return null;
            }
            if (marathonGoal != null)
            {
                goals.RemoveGoal(marathonGoal);
            }
        }

        /// <summary>
        /// Claims every pending marathon reward one by one. Coins and the four resource types are
        /// summed into one resource total. All other bonuses are applied separately. Progress is
        /// saved and a tracking event is sent for each reward, and a reward dialog is shown if
        /// requested.
        /// </summary>
        private IEnumerator<object> ClaimMarathonRewardsTask(bool showRewardDialog)
        {
            // Iterates over a snapshot, so removing each reward from the live list inside the loop
            // is allowed.
            foreach (var reward in The.Progress.PendingMarathonRewards.ToArray())
            {
                The.Progress.PendingMarathonRewards.Remove(reward);
                // The reward's list is replaced with the filtered version before it is split,
                // tracked and shown, so all three use the same bonuses.
                reward.Rewards = reward.Rewards.ReplaceBonusesThatShouldNotBeShown(false).ToArray();
                var resources = Resources.Zero;
                var otherBonuses = new List<ChestBonus>();
                // Gold, tech, science, art and green gems add up in resources. Any other bonus
                // type goes to otherBonuses.
                foreach (var bonus in reward.Rewards)
                {
                    if (bonus.Type == ChestBonusType.Coins)
                    {
                        resources.Gold += bonus.Amount;
                    }
                    else if (bonus.Type == ChestBonusType.Tech)
                    {
                        resources.Tech += bonus.Amount;
                    }
                    else if (bonus.Type == ChestBonusType.Science)
                    {
                        resources.Science += bonus.Amount;
                    }
                    else if (bonus.Type == ChestBonusType.Art)
                    {
                        resources.Art += bonus.Amount;
                    }
                    else if (bonus.Type == ChestBonusType.GreenGems)
                    {
                        resources.GreenGem += bonus.Amount;
                    }
                    else
                    {
                        otherBonuses.Add(bonus);
                    }
                }
                otherBonuses.Apply(null);
                ApplyResources(resources, true);
                // Marks the marathon complete when this reward is for the last target. Example:
                // with 3 targets, the reward for target index 2 completes it and raises the
                // completion count.
                if (reward.MarathonTarget + 1 == The.EventManager.Marathon.GetMarathonTargetsCount(The.Progress.MarathonType))
                {
                    The.Progress.MarathonCompleted = true;
                    The.Progress.MarathonCompleteCount++;
                }
                // Saved after each reward and before any dialog, so claims made so far are already
                // saved if a later step does not finish.
                The.ApplicationData.Save();
                DataTracking.FireEventCollectChestBonus(reward.Rewards, "marathon", city);
                if (showRewardDialog)
                {
                    var marathonRewardDialog = new Match.RewardDialogs.New.MarathonRewardDialog(The.EventManager.Marathon,
                        The.Progress.MarathonType, reward.MarathonTarget, reward.Rewards, true);
                    // When the dialog closes, the money and resource display and the lives
                    // component are refreshed.
                    marathonRewardDialog.Closed += () =>
                        {
                            RefreshMoneyAndResources();
                            livesComponent.LivesChanged();
                        };
                    yield return marathonRewardDialog.WaitForDisappear();
                    // After the dialog, the resource tip for the current city is shown only when
                    // this map's city is not in the flow.
                    if (!city.IsInFlow())
                    {
                        PopupTip.ShowIfHasResources(The.Progress.GetCurrentCity(), reward.Rewards);
                    }
                }
            }
        }
    }
}
#pragma warning restore 436, 1591
