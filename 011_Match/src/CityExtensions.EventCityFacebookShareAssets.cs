/*
 * Maps a City enum value to the four strings that make up its completion share (message, icon file
 * name, completion text and optional title) and wraps them in a CityExtensions.FacebookShareAsset.
 * One switch fills four local slots, and every case that ends in break reaches the single
 * constructor call at the bottom, so a case only has to assign and break. Most cases use string
 * literals, and many enum values are stacked on one case so that repeat runs of an event share one
 * set of keys and one icon. MutableCity and WeekendGetawayCity instead read their values from
 * ReskinnableCityConfig.GetConfig. The method returns null in two ways: for a city with no case,
 * and for a configurable city whose config reports IsUnknown.
 */
using Lime;
using Match.ReskinnableCity;

namespace Match;

public static partial class CityExtensions
{
    /// <summary>
    /// Returns the sharing content for a finished event city, or null when the city has no sharing
    /// content. Callers must treat null as "share nothing".
    /// </summary>
    public static CityExtensions.FacebookShareAsset GetEventCityFacebookShareAssets(this City city)
    {
        // The four slots start as null so that any case which does not set one passes null for it.
        // Only the title is actually left unset by some cases.
        string message = null;
        // Every literal case assigns text, so after a literal case it is never null. It can only
        // reach the constructor as null through the config path, if the config's Text is null.
        string text = null;
        // Every literal case assigns icon. In the StateFair and BackToSchool groups it is assigned
        // twice, and the later assignment is the one that reaches the constructor.
        string icon = null;
        // title is optional. Cities from HardEverest through BigBarrierReef, apart from
        // SkiValley and GardenParty, never assign it, so their share has a null title.
        string title = null;
        // Each case fills the same four slots. Several enum values often share one case, so later
        // runs of an event reuse the first run's texts and one common icon.
        switch (city)
        {
            // HardEverest has a case of its own, with keys and an icon that are separate from
            // Everest's, so editing this case leaves the Everest share unchanged.
            case City.HardEverest:
                // Only the share message is passed through Localize() here. The completion
                // text and the title are passed on as raw bracketed keys in every
                // hard-coded case.
                message = "[12646]I just beat the Hard Everest Challenge in Gummy Drop! Can you?".Localize();
                // The icon is a plain file name with no path. Most are .png, but BigBarrierReef
                // uses a .jpg, so the extension is not fixed.
                icon = "hard_everest_fb_ico.png";
                // Within a case the slots can be assigned in any order, because no slot reads
                // another. Only the argument order of the final constructor call matters.
                text = "[12647]Hard Everest finish message placeholder";
                // Leaving the switch through break is what sends the filled slots to the
                // constructor. Inside the switch, only the config check and default return early.
                break;
            // Everest's icon name ends in "fb_icon" while most others end in "fb_ico". The code
            // applies no naming rule, so each name must match its asset file exactly as written.
            case City.Everest:
                message = "[10204]I just beat the Everest Challenge in Gummy Drop! Can you?".Localize();
                icon = "everest_fb_icon.png";
                text = "[9784]Everest finish message placeholder";
                break;
            // The message and text keys of this case, [10445] and [10446], are reused by
            // BunnyIsland2022, so a change to the text behind those keys shows in both shares.
            case City.EasterBunnyIsland:
                message = "[10445]I found all the eggs on Easter Bunny Island! How many can you find?".Localize();
                icon = "easter_bunny_island_fb_ico.png";
                text = "[10446]Easter Bunny Island completed message placeholder";
                break;
            // MidsummerMeadow2024 reuses the [11114] message key and the [11115] text key of this
            // case, and adds a title key of its own.
            case City.MidsummerMeadow:
                message = "[11114]Midsummer Meadow fb message placeholder".Localize();
                icon = "midsummer_meadow_fb_ico.png";
                text = "[11115]Midsummer Meadow completed message placeholder";
                break;
            // The Route666 group reuses the [11136] and [11137] keys of this case, so these two
            // shares depend on the same key entries.
            case City.RoadTrip:
                message = "[11136]Road Trip fb message placeholder".Localize();
                icon = "road_trip_fb_ico.png";
                text = "[11137]Road Trip completed message placeholder";
                break;
            // The SummerCamp2022 group reuses the [11431] and [11432] keys of this case, but it
            // has its own icon and its own title key.
            case City.SummerCamp:
                message = "[11431]SummerCamp fb message placeholder".Localize();
                icon = "summer_camp_fb_ico.png";
                text = "[11432]SummerCamp completed message placeholder";
                break;
            // The Monsterville2_ group reuses the [11952] and [11953] keys of this case. Only the
            // icon and title differ between the two shares.
            case City.Transilvania2:
                message = "[11952]Transilvania2 fb message placeholder".Localize();
                icon = "transilvania2_fb_ico.png";
                text = "[11953]Transilvania2 completed message placeholder";
                break;
            // The [12581] and [12582] keys of this case are reused by both SantaWorkshop2019_ and
            // SantaWorkshop2023.
            case City.NorthPole2:
                message = "[12581]North Pole 2 fb message placeholder".Localize();
                icon = "north_pole2_fb_ico.png";
                text = "[12582]North Pole 2 completed message placeholder";
                break;
            // The [13135] and [13136] keys of this case are reused by the SweetheartIsland2 case
            // and by the SweetheartIsland2021 group.
            case City.SweetheartIsland:
                message = "[13135]Sweetheart Island message placeholder".Localize();
                icon = "sweetheart_island_fb_ico.png";
                text = "[13136]Sweetheart Island completed message placeholder";
                break;
            // All five Ski Valley runs share one message, icon and title. Changing any of these
            // strings changes the share for every run in this group.
            case City.SkiValley:
            case City.SkiValley2020:
            case City.SkiValley2021:
            case City.SkiValley2023:
            case City.SkiValley2024:
                // Localize() runs every time this method is called. Nothing here caches its
                // result, so each call produces a fresh message string.
                message = "[13328]Ski Valley message placeholder".Localize();
                // The icon name carries one run's suffix but serves the whole group. Renaming or
                // removing that asset affects all five runs.
                icon = "ski_valley2021_fb_ico.png";
                text = "[13329]Ski Valley completed message placeholder";
                // Because the whole group shares one title assignment, a separate title for one
                // run would need a city check after this line, as the StateFair group does for its
                // icon.
                title = "[21476]Ski Valley2020 completed fb title placeholder";
                break;
            // The four Serengeti runs share one message, one icon and one completion text, and
            // leave title null.
            case City.SerengetiSafari:
            case City.SerengetiSafari2021:
            case City.SerengetiSafari2022:
            case City.SerengetiSafari2023:
                message = "[13522]Serengeti Safari message placeholder".Localize();
                icon = "serengeti_safari_fb_ico.png";
                text = "[13518]Serengeti Safari completed message placeholder";
                break;
            // GardenParty is one of only two early groups that set a title. All four stacked runs
            // get the same one.
            case City.GardenParty:
            case City.GardenParty2:
            case City.GardenParty2023:
            case City.GardenParty2024:
                message = "[13846]Garden Party message placeholder".Localize();
                // This single icon name serves all four stacked runs, so renaming or removing that
                // asset changes the share for every GardenParty value.
                icon = "garden_party2024_fb_ico.png";
                text = "[13847]Garden Party completed message placeholder";
                title = "[13882]Garden Party completed fb title placeholder";
                break;
            case City.BigBarrierReef:
                message = "[13886]Great Barrier Reef sharing message placeholder".Localize();
                icon = "big_barrier_reef_fb_ico.jpg";
                text = "[13887]Great Barrier Reef completed message placeholder";
                break;
            // Like the early cases, Yucatan assigns no title, so its share also has a null title.
            // Its keys, [17154] and [17155], are its own.
            case City.Yucatan:
                message = "[17154]Great Barrier Reef sharing message placeholder".Localize();
                icon = "yucatan_fb_ico.png";
                text = "[17155]Great Barrier Reef completed message placeholder";
                break;
            // From this case to the end of the switch, every literal case assigns all four slots,
            // so only the cases above it can produce a null title.
            case City.BBQParty:
                message = "[14191]BBQ Party sharing message placeholder".Localize();
                icon = "bbq_party_fb_ico.png";
                text = "[14192]BBQ Party completed message placeholder";
                title = "[14246]BBQ party completed fb title placeholder";
                break;
            // The SpaceCamp2 group repeats every value of this case, so the two cases must be
            // edited together to keep their shares identical.
            case City.SpaceCamp:
                message = "[14392]Space Camp sharing message placeholder".Localize();
                icon = "space_camp_fb_ico.png";
                text = "[14393]Space Camp completed message placeholder";
                title = "[14394]Space Camp completed fb title placeholder";
                break;
            // Configurable destinations take all four values from their own config rather than
            // from literals. This makes them the only case where the title and icon can vary
            // without a code change.
            case City.MutableCity:
            // Both stacked values follow the same config path, and the city passed to GetConfig is
            // the one that decides which config is read.
            case City.WeekendGetawayCity:
                // The config is looked up per city, so MutableCity and WeekendGetawayCity can
                // resolve to different configs.
                Match.ReskinnableCity.ReskinnableCityConfig config = Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city);
                // This check must come before any FacebookShare access. An unknown config returns
                // null here, just as unlisted cities do, instead of reading share fields that may
                // not be set.
                if (config.IsUnknown)
                    return null;
                // As in the literal cases, only the message is localized. Text, IcoName and Title
                // pass through exactly as the config holds them, and Title may be null.
                message = config.FacebookShare.Message.Localize();
                // IcoName takes the place of the literal icon file names, so it fills the second
                // constructor argument just as those names do.
                icon = config.FacebookShare.IcoName;
                text = config.FacebookShare.Text;
                title = config.FacebookShare.Title;
                // After this break the config values go through the same constructor call as the
                // literal cases, with no further checks on them.
                break;
            // This case and the ComicCon2019_ group share all three keys. Only the icon file
            // differs.
            case City.ComicCon:
                message = "[14736]Comic Con sharing message placeholder".Localize();
                icon = "comic_con_fb_ico.png";
                text = "[14737]Comic Con completed message placeholder";
                title = "[14738]Comic Con completed fb title placeholder";
                break;
            // The Halloween2021 group reuses all three keys of this case, [15184], [15185] and
            // [15186], but uses its own icon.
            case City.Halloween2018:
                message = "[15184]Halloween2018 sharing message placeholder".Localize();
                icon = "halloween2018_fb_ico.png";
                text = "[15185]Halloween2018 completed message placeholder";
                title = "[15186]Halloween2018 completed fb title placeholder";
                break;
            // All three stacked Sweet Shop runs share one set of keys and one icon.
            case City.TheSweetShop:
            case City.TheSweetShop2021:
            case City.TheSweetShop2023:
                message = "[15544]The Sweet Shop sharing message placeholder".Localize();
                // The icon carries one run's suffix but serves every stacked value, so that asset
                // must stay in place for all three runs.
                icon = "the_sweet_shop_2021_fb_ico.png";
                text = "[15545]The Sweet Shop completed message placeholder";
                title = "[15546]The Sweet Shop completed fb title placeholder";
                break;
            // SweetheartIsland2 reuses the keys of the first Sweetheart Island message and
            // completion text, with its own title key. Editing those shared keys changes both
            // events.
            case City.SweetheartIsland2:
                message = "[13135]Sweetheart Island2 sharing message placeholder".Localize();
                icon = "sweetheart_island_fb_ico.png";
                text = "[13136]Sweetheart Island2 completed message placeholder";
                // Title key [13131] is also used by the SweetheartIsland2021 group, so the two
                // cases show the same title entry.
                title = "[13131]Sweetheart Island2 completed fb title placeholder";
                break;
            // Route666 and the Route 66 event cities all share one group. The completed text and
            // the title here carry the same bracketed key.
            case City.Route666:
            case City.Route66EventCity2021:
            case City.Route66EventCity2022:
            case City.Route66EventCity2024:
                // The message and text keys here are the RoadTrip keys. RoadTrip and these four
                // values therefore share the text behind them and differ in icon and title.
                message = "[11136]Route666 sharing message placeholder".Localize();
                // One icon file serves Route666 and all three Route66EventCity values.
                icon = "route66_2024_fb_ico.png";
                text = "[11137]Route666 completed message placeholder";
                title = "[11137]Route666 completed fb title placeholder";
                break;
            // The three Moon Landing runs share one set of keys. The icon name follows one run's
            // suffix, but all three use it.
            case City.MoonLanding:
            case City.MoonLanding2023:
            case City.MoonLanding2024:
                message = "[17178]Moon Landing sharing message placeholder".Localize();
                icon = "moon_landing2024_fb_ico.png";
                text = "[17179]Moon Landing completed message placeholder";
                title = "[17180]Moon Landing completed fb title placeholder";
                break;
            // The later Comic Con runs use the same keys as the ComicCon case above but a newer
            // icon. The two cases differ only in the icon file.
            case City.ComicCon2019_:
            case City.ComicCon2022:
            case City.ComicCon2024:
                message = "[14736]Comic Con sharing message placeholder".Localize();
                icon = "comic_con2024_fb_ico.png";
                text = "[14737]Comic Con completed message placeholder";
                title = "[14738]Comic Con completed fb title placeholder";
                break;
            // Each BirthdayN value has its own case with its own keys and icon, so the birthday
            // shares never overlap.
            case City.Birthday5:
                message = "[17625]Birthday5 sharing message placeholder".Localize();
                icon = "birthday5_fb_ico.png";
                text = "[17626]Birthday5 completed message placeholder";
                title = "[17627]Birthday5 completed fb title placeholder";
                break;
            // Message and text reuse the Transilvania2 keys. The title reuses the same key as the
            // text, as the Route666 group does.
            case City.Monsterville2_:
            case City.Monsterville2023:
                message = "[11952]Monsterville2_ sharing message placeholder".Localize();
                icon = "monsterville2023_fb_ico.png";
                text = "[11953]Monsterville2_ completed message placeholder";
                title = "[11953]Monsterville2_ completed fb title placeholder";
                break;
            // Five stacked values share one set of keys. The icon file is named after one run but
            // covers all five.
            case City.HarvestFestival2019:
            case City.HarvestFestivalTimegate2020:
            case City.HarvestFestivalTimegate2022:
            case City.HarvestFestivalTimegate2023:
            case City.HarvestFestivalTimegate2024:
                message = "[18099]Harvest Festival2019 sharing message placeholder".Localize();
                icon = "harvest_festival_2024_fb_ico.png";
                text = "[18100]Harvest Festival2019 completed message placeholder";
                title = "[18101]Harvest Festival2019 completed fb title placeholder";
                break;
            // Message and text reuse the NorthPole2 keys. Title key [18430] is shared only with
            // SantaWorkshop2023.
            case City.SantaWorkshop2019_:
                message = "[12581]Santa Workshop2019_ sharing message placeholder".Localize();
                // The double underscore in the file name sits before "fb", matching the trailing
                // underscore of the enum name. The asset name must contain it exactly.
                icon = "santa_workshop2019__fb_ico.png";
                text = "[12582]Santa Workshop2019_ completed message placeholder";
                title = "[18430]Santa Workshop2019_ completed fb title placeholder";
                break;
            // NewYearsEve2022 has its own case but reuses these three keys, [18452], [18453] and
            // [18454], with a different icon.
            case City.NewYearsEve2019:
            case City.NewYearsEve2020:
                message = "[18452]New Years Eve2019 sharing message placeholder".Localize();
                icon = "new_years_eve2019_fb_ico.png";
                text = "[18453]New Years Eve2019 completed message placeholder";
                title = "[18454]New Years Eve2019 completed fb title placeholder";
                break;
            // Three stacked runs share one set of keys. The icon name follows one run's suffix.
            case City.ValentinesDay2020:
            case City.ValentinesDay2021:
            case City.ValentinesDay2023:
                message = "[18888]Valentines Day2020 sharing message placeholder".Localize();
                icon = "valentines_day2023_fb_ico.png";
                text = "[18889]Valentines Day2020 completed message placeholder";
                title = "[18890]Valentines Day2020 completed fb title placeholder";
                break;
            // Only these two values share this case. Each later International Womens Day run has
            // its own case with its own keys and icon.
            case City.InternationalWomensDay:
            case City.InternationalWomensDay2021:
                message = "[19073]International Womens Day sharing message placeholder".Localize();
                icon = "international_womens_day2021_fb_ico.png";
                text = "[19074]International Womens Day completed message placeholder";
                title = "[19075]International Womens Day completed fb title placeholder";
                break;
            // Four stacked Egg Hunt runs share one set of keys and the one icon named in this
            // case.
            case City.EggHunt2020:
            case City.EggHunt2021:
            case City.EggHunt2023:
            case City.EggHunt2024:
                message = "[19361]Egg Hunt2020 sharing message placeholder".Localize();
                icon = "egg_hunt2021_fb_ico.png";
                text = "[19362]Egg Hunt2020 completed message placeholder";
                title = "[19363]Egg Hunt2020 completed fb title placeholder";
                break;
            // Five stacked Pet Month runs share everything here. Any run that needs different
            // values must be split into its own case.
            case City.PetMonth:
            case City.PetMonth2021:
            case City.PetMonth2022:
            case City.PetMonth2023:
            case City.PetMonth2024:
                message = "[19707]Pet Month sharing message placeholder".Localize();
                icon = "pet_month2024_fb_ico.png";
                text = "[19708]Pet Month completed message placeholder";
                title = "[19709]Pet Month completed fb title placeholder";
                break;
            // BBQParty2_ and the BBQParty3_ group both reuse the three BBQParty keys. The three
            // cases differ only in their icon file.
            case City.BBQParty2_:
                message = "[14191]B B Q Party2_ sharing message placeholder".Localize();
                icon = "bbq_party_2__fb_ico.png";
                text = "[14192]B B Q Party2_ completed message placeholder";
                title = "[14246]B B Q Party2_ completed fb title placeholder";
                break;
            // Three stacked values share the newest BBQ icon and the same keys as BBQParty and
            // BBQParty2_.
            case City.BBQParty3_:
            case City.BBQParty2023:
            case City.BBQParty2024:
                message = "[14191]B B Q Party3_ sharing message placeholder".Localize();
                icon = "bbq_party2024_fb_ico.png";
                text = "[14192]B B Q Party3_ completed message placeholder";
                title = "[14246]B B Q Party3_ completed fb title placeholder";
                break;
            // The StateFair group sets a default icon first, and then one run replaces it. The
            // override must stay after the default assignment, or the default would win.
            case City.StateFair:
            case City.StateFair2021:
            case City.StateFair2022:
            case City.StateFair2023:
            case City.StateFair2024:
                message = "[20172]State Fair sharing message placeholder".Localize();
                // This assignment is the group default. Every stacked value gets it first, before
                // the check below can replace it.
                icon = "state_fair2022_fb_ico.png";
                // Only StateFair2024 gets its own icon. StateFair through StateFair2023 all keep
                // the 2022 icon.
                if (city == City.StateFair2024)
                    icon = "state_fair2024_fb_ico.png";
                // Text and title are the same for all five runs, whichever icon was chosen above.
                text = "[20173]State Fair completed message placeholder";
                title = "[20174]State Fair completed fb title placeholder";
                break;
            // Birthday6 has its own case and its own keys, [20470] through [20472].
            case City.Birthday6:
                message = "[20470]Birthday6 sharing message placeholder".Localize();
                icon = "birthday6_fb_ico.png";
                text = "[20471]Birthday6 completed message placeholder";
                title = "[20472]Birthday6 completed fb title placeholder";
                break;
            // These later Space Camp runs repeat the SpaceCamp case's strings and icon exactly.
            // They are kept as a separate case, so editing one does not update the other.
            case City.SpaceCamp2:
            case City.SpaceCamp2022:
            case City.SpaceCamp2024:
                message = "[14392]Space Camp sharing message placeholder".Localize();
                icon = "space_camp_fb_ico.png";
                text = "[14393]Space Camp completed message placeholder";
                title = "[14394]Space Camp completed fb title placeholder";
                break;
            // Both Halloween Candy Factory runs share one icon and one set of keys.
            case City.HalloweenCandyFactory:
            case City.HalloweenCandyFactory2023:
                message = "[20783]Halloween Candy Factory sharing message placeholder".Localize();
                icon = "halloween_candy_factory_fb_ico.png";
                text = "[20784]Halloween Candy Factory completed message placeholder";
                title = "[20785]Halloween Candy Factory completed fb title placeholder";
                break;
            // Both Christmas Tree Contest runs share one icon and one set of keys.
            case City.ChristmasTreeContest:
            case City.ChristmasTreeContest2022:
                message = "[21153]Christmas Tree Contest sharing message placeholder".Localize();
                icon = "christmas_tree_contest_fb_ico.png";
                text = "[21154]Christmas Tree Contest completed message placeholder";
                title = "[21155]Christmas Tree Contest completed fb title placeholder";
                break;
            // Both Emerald Grove runs use the icon named for the earlier run.
            case City.EmeraldGrove2021:
            case City.EmeraldGrove2023:
                message = "[21914]Emerald Grove2021 sharing message placeholder".Localize();
                icon = "emerald_grove2021_fb_ico.png";
                text = "[21915]Emerald Grove2021 completed message placeholder";
                title = "[21916]Emerald Grove2021 completed fb title placeholder";
                break;
            // Both Enchanted Blossom Valley runs share one set of keys and one icon.
            case City.EnchantedBlossomValley2021:
            case City.EnchantedBlossomValley2023:
                message = "[22156]Enchanted Blossom Valley2021 sharing message placeholder".Localize();
                icon = "enchanted_blossom_valley2021_fb_ico.png";
                text = "[22157]Enchanted Blossom Valley2021 completed message placeholder";
                title = "[22158]Enchanted Blossom Valley2021 completed fb title placeholder";
                break;
            // Zoo2022 and Zoo2023 have cases of their own, but they reuse these three keys,
            // [22523] to [22525], and change only the icon.
            case City.Zoo2021:
                message = "[22523]Zoo2021 sharing message placeholder".Localize();
                icon = "zoo2021_fb_ico.png";
                text = "[22524]Zoo2021 completed message placeholder";
                title = "[22525]Zoo2021 completed fb title placeholder";
                break;
            // LaPaz is a single-value case with its own keys and icon.
            case City.LaPaz:
                message = "[22855]LaPaz sharing message placeholder".Localize();
                icon = "la_paz_fb_ico.png";
                text = "[22856]LaPaz completed message placeholder";
                title = "[22857]LaPaz completed fb title placeholder";
                break;
            // Same default-then-override pattern as StateFair. Every run through 2023 uses the
            // 2021 icon, and only BackToSchool2024 switches.
            case City.BackToSchool2021:
            case City.BackToSchool2022:
            case City.BackToSchool2023:
            case City.BackToSchool2024:
                message = "[22866]Back To School2021 sharing message placeholder".Localize();
                // Every value in this group gets this icon first. The check below then decides
                // whether it stays.
                icon = "back_to_school2021_fb_ico.png";
                // This check must follow the default assignment. Moving it above would let the
                // 2021 icon overwrite the 2024 one.
                if (city == City.BackToSchool2024)
                    icon = "back_to_school2024_fb_ico.png";
                // Text and title do not depend on which icon was chosen above, so all four runs
                // share them.
                text = "[22867]Back To School2021 completed message placeholder";
                title = "[22868]Back To School2021 completed fb title placeholder";
                break;
            // Birthday7 has its own case and keys, separate from the other birthday cases.
            case City.Birthday7:
                message = "[23087]Birthday7 sharing message placeholder".Localize();
                icon = "birthday7_fb_ico.png";
                text = "[23088]Birthday7 completed message placeholder";
                title = "[23089]Birthday7 completed fb title placeholder";
                break;
            // This group reuses all three Halloween2018 keys and uses the icon named for the later
            // run.
            case City.Halloween2021:
            case City.Halloween2024:
                message = "[15184]Halloween2021 sharing message placeholder".Localize();
                icon = "halloween2024_fb_ico.png";
                text = "[15185]Halloween2021 completed message placeholder";
                title = "[15186]Halloween2021 completed fb title placeholder";
                break;
            // Both Holiday Bazar runs share one set of keys and one icon.
            case City.HolidayBazar2021:
            case City.HolidayBazar2022:
                message = "[23561]Holiday Bazar2021 sharing message placeholder".Localize();
                icon = "holiday_bazar2021_fb_ico.png";
                text = "[23562]Holiday Bazar2021 completed message placeholder";
                title = "[23563]Holiday Bazar2021 completed fb title placeholder";
                break;
            // Nutcracker2021 is a single-value case with its own keys and icon.
            case City.Nutcracker2021:
                message = "[23938]Nutcracker2021 sharing message placeholder".Localize();
                icon = "nutcracker2021_fb_ico.png";
                text = "[23939]Nutcracker2021 completed message placeholder";
                title = "[23940]Nutcracker2021 completed fb title placeholder";
                break;
            // This group reuses the SweetheartIsland message and text keys and the [13131] title
            // key of the SweetheartIsland2 case, with its own icon.
            case City.SweetheartIsland2021:
            case City.SweetheartIsland2024:
                message = "[13135]Sweetheart Island2021 sharing message placeholder".Localize();
                icon = "sweetheart_island2021_fb_ico.png";
                text = "[13136]Sweetheart Island2021 completed message placeholder";
                title = "[13131]Sweetheart Island2021 completed fb title placeholder";
                break;
            // This run of International Womens Day has its own keys and icon and shares nothing
            // with the earlier group.
            case City.InternationalWomensDay2022:
                message = "[24601]International Womens Day2022 sharing message placeholder".Localize();
                icon = "international_womens_day2022_fb_ico.png";
                text = "[24602]International Womens Day2022 completed message placeholder";
                title = "[24603]International Womens Day2022 completed fb title placeholder";
                break;
            // Both Food Fest runs share one set of keys and the icon named for the later run.
            case City.FoodFest2022:
            case City.FoodFest2023:
                message = "[24627]Food Fest2022 sharing message placeholder".Localize();
                icon = "food_fest2023_fb_ico.png";
                text = "[24628]Food Fest2022 completed message placeholder";
                title = "[24629]Food Fest2022 completed fb title placeholder";
                break;
            // Message and text reuse the EasterBunnyIsland keys. Title key [24821] belongs to this
            // case alone.
            case City.BunnyIsland2022:
                message = "[10445]Bunny Island2022 sharing message placeholder".Localize();
                icon = "bunny_island2022_fb_ico.png";
                text = "[10446]Bunny Island2022 completed message placeholder";
                title = "[24821]Bunny Island2022 completed fb title placeholder";
                break;
            // Same three keys as Zoo2021. Only the icon differs.
            case City.Zoo2022:
                message = "[22523]Zoo2022 sharing message placeholder".Localize();
                icon = "zoo2022_fb_ico.png";
                text = "[22524]Zoo2022 completed message placeholder";
                title = "[22525]Zoo2022 completed fb title placeholder";
                break;
            // Three stacked runs share one set of keys and the icon named for the first run.
            case City.JackAndTheBeanStalk2022:
            case City.JackAndTheBeanStalk2023:
            case City.JackAndTheBeanStalk2024:
                message = "[24996]Jack And The Bean Stalk2022 sharing message placeholder".Localize();
                icon = "jack_and_the_bean_stalk2022_fb_ico.png";
                text = "[24997]Jack And The Bean Stalk2022 completed message placeholder";
                title = "[24998]Jack And The Bean Stalk2022 completed fb title placeholder";
                break;
            // Message and text reuse the SummerCamp keys. Title key [25550] is set only in this
            // case.
            case City.SummerCamp2022:
            case City.SummerCamp2023:
                message = "[11431]Summer Camp2022 sharing message placeholder".Localize();
                icon = "summer_camp2022_fb_ico.png";
                text = "[11432]Summer Camp2022 completed message placeholder";
                title = "[25550]Summer Camp2022 completed fb title placeholder";
                break;
            // Birthday8 has its own case and keys, [25575] through [25577].
            case City.Birthday8:
                message = "[25575]Birthday8 sharing message placeholder".Localize();
                icon = "birthday8_fb_ico.png";
                text = "[25576]Birthday8 completed message placeholder";
                title = "[25577]Birthday8 completed fb title placeholder";
                break;
            // Both Creepy Village runs share one set of keys and the icon named for the first run.
            case City.CreepyVillage2022:
            case City.CreepyVillage2024:
                message = "[25726]Creepy Village2022 sharing message placeholder".Localize();
                icon = "creepy_village2022_fb_ico.png";
                text = "[25727]Creepy Village2022 completed message placeholder";
                title = "[25728]Creepy Village2022 completed fb title placeholder";
                break;
            // Unlike the other Santa Workshop cases, this one uses keys of its own rather than the
            // NorthPole2 keys.
            case City.SantaWorkshop2022:
                message = "[26086]Santa Workshop2022 sharing message placeholder".Localize();
                icon = "santa_workshop2022_fb_ico.png";
                text = "[26087]Santa Workshop2022 completed message placeholder";
                title = "[26088]Santa Workshop2022 completed fb title placeholder";
                break;
            // Same three keys as the NewYearsEve2019 group. Only the icon file differs.
            case City.NewYearsEve2022:
                message = "[18452]New Years Eve2022 sharing message placeholder".Localize();
                icon = "new_years_eve2022_fb_ico.png";
                text = "[18453]New Years Eve2022 completed message placeholder";
                title = "[18454]New Years Eve2022 completed fb title placeholder";
                break;
            // International Womens Day2023 has keys and an icon of its own.
            case City.InternationalWomensDay2023:
                message = "[26896]International Womens Day2023 sharing message placeholder".Localize();
                icon = "international_womens_day2023_fb_ico.png";
                text = "[26897]International Womens Day2023 completed message placeholder";
                title = "[26898]International Womens Day2023 completed fb title placeholder";
                break;
            // NaturalWondersOfTheWorld2024 has a separate case with different keys, so the two
            // runs' shares are edited independently.
            case City.NaturalWondersOfTheWorld2023:
                message = "[27527]Natural Wonders Of The World2023 sharing message placeholder".Localize();
                icon = "natural_wonders_of_the_world2023_fb_ico.png";
                text = "[27528]Natural Wonders Of The World2023 completed message placeholder";
                title = "[27529]Natural Wonders Of The World2023 completed fb title placeholder";
                break;
            // Both Alice runs share one set of keys and the icon named for the first run.
            case City.AlicesAdventuresInWonderland2023:
            case City.AlicesAdventuresInWonderland2024:
                message = "[27554]Alices Adventures In Wonderland2023 sharing message placeholder".Localize();
                icon = "alices_adventures_in_wonderland2023_fb_ico.png";
                text = "[27555]Alices Adventures In Wonderland2023 completed message placeholder";
                title = "[27556]Alices Adventures In Wonderland2023 completed fb title placeholder";
                break;
            // Both Childrens Day runs share one set of keys and one icon.
            case City.ChildrensDay2023:
            case City.ChildrensDay2024:
                message = "[27900]Childrens Day2023 sharing message placeholder".Localize();
                icon = "childrens_day2023_fb_ico.png";
                text = "[27901]Childrens Day2023 completed message placeholder";
                title = "[27902]Childrens Day2023 completed fb title placeholder";
                break;
            // Both Galapagos runs use the same icon and keys.
            case City.GalapagosIslandExploration:
            case City.GalapagosIslandExploration2024:
                message = "[28231]Galapagos Island Exploration sharing message placeholder".Localize();
                icon = "galapagos_island_exploration_fb_ico.png";
                text = "[28232]Galapagos Island Exploration completed message placeholder";
                title = "[28233]Galapagos Island Exploration completed fb title placeholder";
                break;
            // Euro Bike Tour is a single-value case with its own keys and icon.
            case City.EuroBikeTour:
                message = "[28513]Euro Bike Tour sharing message placeholder".Localize();
                icon = "euro_bike_tour_fb_ico.png";
                text = "[28514]Euro Bike Tour completed message placeholder";
                title = "[28515]Euro Bike Tour completed fb title placeholder";
                break;
            // Womens World Cup is a single-value case with its own keys and icon.
            case City.WomensWorldCup:
                message = "[28658]Womens World Cup sharing message placeholder".Localize();
                icon = "womens_world_cup_fb_ico.png";
                text = "[28659]Womens World Cup completed message placeholder";
                title = "[28660]Womens World Cup completed fb title placeholder";
                break;
            // Third case on the Zoo2021 keys. Again only the icon differs.
            case City.Zoo2023:
                message = "[22523]Zoo2023 sharing message placeholder".Localize();
                icon = "zoo2023_fb_ico.png";
                text = "[22524]Zoo2023 completed message placeholder";
                title = "[22525]Zoo2023 completed fb title placeholder";
                break;
            // Birthday9 has its own case and keys, [29113] through [29115].
            case City.Birthday9:
                message = "[29113]Birthday9 sharing message placeholder".Localize();
                icon = "birthday9_fb_ico.png";
                text = "[29114]Birthday9 completed message placeholder";
                title = "[29115]Birthday9 completed fb title placeholder";
                break;
            // Both Oktoberfest runs share one set of keys and the icon named for the first run.
            case City.Oktoberfest2023:
            case City.Oktoberfest2024:
                message = "[29316]Oktoberfest2023 sharing message placeholder".Localize();
                icon = "oktoberfest2023_fb_ico.png";
                text = "[29317]Oktoberfest2023 completed message placeholder";
                title = "[29318]Oktoberfest2023 completed fb title placeholder";
                break;
            // Both Orient Express runs share one set of keys and the icon named for the first run.
            case City.OrientExpressTimeGate2023:
            case City.OrientExpressTimeGate2024:
                message = "[29815]Orient Express Time Gate2023 sharing message placeholder".Localize();
                icon = "orient_express_time_gate2023_fb_ico.png";
                text = "[29816]Orient Express Time Gate2023 completed message placeholder";
                title = "[29817]Orient Express Time Gate2023 completed fb title placeholder";
                break;
            // SantaWorkshop2023 reuses the SantaWorkshop2019_ keys for all three texts and changes
            // only the icon.
            case City.SantaWorkshop2023:
                message = "[12581]Santa Workshop2019_ sharing message placeholder".Localize();
                icon = "santa_workshop2023_fb_ico.png";
                text = "[12582]Santa Workshop2019_ completed message placeholder";
                title = "[18430]Santa Workshop2019_ completed fb title placeholder";
                break;
            // South Hemi Holidays is a single-value case with its own keys and icon.
            case City.SouthHemiHolidays:
                message = "[30075]South Hemi Holidays sharing message placeholder".Localize();
                icon = "south_hemi_holidays_fb_ico.png";
                text = "[30076]South Hemi Holidays completed message placeholder";
                title = "[30077]South Hemi Holidays completed fb title placeholder";
                break;
            // The icon name and strings begin with "days_of_christmas" rather than the enum name,
            // so the asset file has to be found by this literal and not by the enum name.
            case City.TwelveDaysOfChristmas2024:
                message = "[30271]Days Of Christmas2024 sharing message placeholder".Localize();
                icon = "days_of_christmas2024_fb_ico.png";
                text = "[30272]Days Of Christmas2024 completed message placeholder";
                title = "[30273]Days Of Christmas2024 completed fb title placeholder";
                break;
            // School Field Trip2023 has its own keys and icon.
            case City.SchoolFieldTrip2023:
                message = "[30327]School Field Trip2023 sharing message placeholder".Localize();
                icon = "school_field_trip2023_fb_ico.png";
                text = "[30328]School Field Trip2023 completed message placeholder";
                title = "[30329]School Field Trip2023 completed fb title placeholder";
                break;
            // Ancient Wonders2023 has its own keys and icon.
            case City.AncientWonders2023:
                message = "[30468]Ancient Wonders2023 sharing message placeholder".Localize();
                icon = "ancient_wonders2023_fb_ico.png";
                text = "[30469]Ancient Wonders2023 completed message placeholder";
                title = "[30470]Ancient Wonders2023 completed fb title placeholder";
                break;
            // Yellowstone2024 has its own keys and icon.
            case City.Yellowstone2024:
                message = "[30641]Yellowstone2024 sharing message placeholder".Localize();
                icon = "yellowstone2024_fb_ico.png";
                text = "[30642]Yellowstone2024 completed message placeholder";
                title = "[30643]Yellowstone2024 completed fb title placeholder";
                break;
            // Gummy Olympics has its own keys and icon.
            case City.GummyOlympics:
                message = "[30916]Gummy Olympics sharing message placeholder".Localize();
                icon = "gummy_olympics_fb_ico.png";
                text = "[30917]Gummy Olympics completed message placeholder";
                title = "[30918]Gummy Olympics completed fb title placeholder";
                break;
            // Separate keys again from every earlier International Womens Day case.
            case City.InternationalWomensDay2024:
                message = "[30841]International Womens Day2024 sharing message placeholder".Localize();
                icon = "international_womens_day2024_fb_ico.png";
                text = "[30842]International Womens Day2024 completed message placeholder";
                title = "[30843]International Womens Day2024 completed fb title placeholder";
                break;
            // Keys [30937] to [30939] are separate from the NaturalWondersOfTheWorld2023 keys.
            case City.NaturalWondersOfTheWorld2024:
                message = "[30937]Natural Wonders Of The World2024 sharing message placeholder".Localize();
                icon = "natural_wonders_of_the_world2024_fb_ico.png";
                text = "[30938]Natural Wonders Of The World2024 completed message placeholder";
                title = "[30939]Natural Wonders Of The World2024 completed fb title placeholder";
                break;
            // Napa Wine Valley is a single-value case with its own keys and icon.
            case City.NapaWineValley:
                message = "[31077]Napa Wine Valley sharing message placeholder".Localize();
                icon = "napa_wine_valley_fb_ico.png";
                text = "[31078]Napa Wine Valley completed message placeholder";
                title = "[31079]Napa Wine Valley completed fb title placeholder";
                break;
            // Icelandic Voyage is a single-value case with its own keys and icon.
            case City.IcelandicVoyage:
                message = "[31171]Icelandic Voyage sharing message placeholder".Localize();
                icon = "icelandic_voyage_fb_ico.png";
                text = "[31172]Icelandic Voyage completed message placeholder";
                title = "[31173]Icelandic Voyage completed fb title placeholder";
                break;
            // Mekong River Voyage is a single-value case with its own keys and icon.
            case City.MekongRiverVoyage:
                message = "[31499]Mekong River Voyage sharing message placeholder".Localize();
                icon = "mekong_river_voyage_fb_ico.png";
                text = "[31500]Mekong River Voyage completed message placeholder";
                title = "[31501]Mekong River Voyage completed fb title placeholder";
                break;
            // Aquarium2024 is a single-value case with its own keys and icon.
            case City.Aquarium2024:
                message = "[31666]Aquarium2024 sharing message placeholder".Localize();
                icon = "aquarium2024_fb_ico.png";
                text = "[31667]Aquarium2024 completed message placeholder";
                title = "[31668]Aquarium2024 completed fb title placeholder";
                break;
            // Message and text reuse the MidsummerMeadow keys, while title key [31988] and the
            // icon belong to this case alone.
            case City.MidsummerMeadow2024:
                message = "[11114]Midsummer Meadow2024 sharing message placeholder".Localize();
                icon = "midsummer_meadow2024_fb_ico.png";
                text = "[11115]Midsummer Meadow2024 completed message placeholder";
                title = "[31988]Midsummer Meadow2024 completed fb title placeholder";
                break;
            // The icon name and strings keep the enum's run-together spelling, split at capitals,
            // so the asset file must be named the same way.
            case City.AroundtheWorldin80Days2024:
                message = "[32007]Aroundthe Worldin80 Days2024 sharing message placeholder".Localize();
                icon = "aroundthe_worldin80_days2024_fb_ico.png";
                text = "[32008]Aroundthe Worldin80 Days2024 completed message placeholder";
                title = "[32009]Aroundthe Worldin80 Days2024 completed fb title placeholder";
                break;
            // Silk Road2024 has its own keys and icon.
            case City.SilkRoad2024:
                message = "[32042]Silk Road2024 sharing message placeholder".Localize();
                icon = "silk_road2024_fb_ico.png";
                text = "[32043]Silk Road2024 completed message placeholder";
                title = "[32044]Silk Road2024 completed fb title placeholder";
                break;
            // Honoring Ancestors2024 has its own keys and icon.
            case City.HonoringAncestors2024:
                message = "[32370]Honoring Ancestors2024 sharing message placeholder".Localize();
                icon = "honoring_ancestors2024_fb_ico.png";
                text = "[32371]Honoring Ancestors2024 completed message placeholder";
                title = "[32372]Honoring Ancestors2024 completed fb title placeholder";
                break;
            // Cryptids2024 has its own keys and icon.
            case City.Cryptids2024:
                message = "[32399]Cryptids2024 sharing message placeholder".Localize();
                icon = "cryptids2024_fb_ico.png";
                text = "[32400]Cryptids2024 completed message placeholder";
                title = "[32401]Cryptids2024 completed fb title placeholder";
                break;
            // Birthday10 has its own case and keys, [32432] through [32434].
            case City.Birthday10:
                message = "[32432]Birthday10 sharing message placeholder".Localize();
                icon = "birthday10_fb_ico.png";
                text = "[32433]Birthday10 completed message placeholder";
                title = "[32434]Birthday10 completed fb title placeholder";
                break;
            // Halloween Time Gated2024 has keys of its own rather than reusing the Halloween2018
            // keys.
            case City.HalloweenTimeGated2024:
                message = "[32756]Halloween Time Gated2024 sharing message placeholder".Localize();
                icon = "halloween_time_gated2024_fb_ico.png";
                text = "[32757]Halloween Time Gated2024 completed message placeholder";
                title = "[32758]Halloween Time Gated2024 completed fb title placeholder";
                break;
            // Odyssey Time Gated2024 has its own keys and icon.
            case City.OdysseyTimeGated2024:
                message = "[32895]Odyssey Time Gated2024 sharing message placeholder".Localize();
                icon = "odyssey_time_gated2024_fb_ico.png";
                text = "[32896]Odyssey Time Gated2024 completed message placeholder";
                title = "[32897]Odyssey Time Gated2024 completed fb title placeholder";
                break;
            // Thanksgiving2024 is the last literal case. Like every literal case from BBQParty on,
            // it sets all four slots.
            case City.Thanksgiving2024:
                message = "[33039]Thanksgiving2024 sharing message placeholder".Localize();
                icon = "thanksgiving2024_fb_ico.png";
                text = "[33040]Thanksgiving2024 completed message placeholder";
                title = "[33041]Thanksgiving2024 completed fb title placeholder";
                break;
            // Any city without a case, including non-event cities and new enum values not yet
            // added here, gets null. Such a city shares nothing until a case is written for it.
            default:
                // Returning here skips the constructor entirely, so the caller gets null rather
                // than an asset whose fields are all null.
                return null;
        }
        // The constructor order is message, icon, completion text, title. This is why icon comes
        // second, before text. Swapping the arguments would put an image name where
        // text is expected.
        return new CityExtensions.FacebookShareAsset(message, icon, text, title);
    }

}
