/*
 * Turns a City value into the farewell shown when that city's play window ends, both as a
 * localized in-game message and as a raw map-screen string, and adds small predicates that sort
 * cities into progression, event and special-mode groups. Both message methods first hand puzzle
 * event cities to ReskinnableCityConfig, then switch over case groups that mirror each other. They
 * differ at the end: the in-game method throws for an uncovered city, while the map-screen one
 * returns a generic line. The predicates combine IsEventCity, IsReskinnableCity, IsEverest, IsReef
 * and a fixed list of five special modes.
 */
using System;
using Lime;
using Match.ReskinnableCity;

namespace Match
{
	public static partial class CityExtensions
	{
		/// <summary>
		/// Builds the localized farewell shown when an event city's unlock period ends. Puzzle
		/// event cities and the reskinnable cities take their text from ReskinnableCityConfig, and
		/// every other case has its own text. Only Transilvania, NorthPole and Cancun use
		/// unclaimedVouchers; every other city ignores the count, even when it is positive. Any
		/// city with no case throws, so adding an event city to City without a case here breaks
		/// this call at runtime.
		/// </summary>
		public static string UnlockTimeoutMessageForEventCity(this City city, int unclaimedVouchers = 0)
		{
			// This check runs before the switch, so a puzzle event city gets its config message
			// even if it also matches a case below. Moving the check after the switch would let a
			// hard-coded case win over the config.
			if (city.IsPuzzleEventCity())
				return ReskinnableCityConfig.GetConfig(city).UnlockExpireMessage.Localize();

			// Several enum values often share one case: yearly reruns of the same destination show
			// the first run's text. Add a new rerun to its existing group rather than giving it a
			// new case, unless it needs different wording.
			switch (city)
			{
				case City.Transilvania:
					// The voucher text appears only for a strictly positive count; zero or a
					// negative count gives the plain thanks. With 3 unclaimed vouchers, {0} is
					// filled with 3 by Localize.
					return unclaimedVouchers > 0 ?
							"[7895]Thanks for helping the citizens of Transylvania! We hope to see you next year for an even spookier Halloween! You forgot to collect {0} vouchers.We've added them to your total!".Localize(unclaimedVouchers) :
							"[7695]Thanks for helping Transylvania! We hope you scare up a visit again next year!".Localize();
				// Same two-branch form as Transilvania: the voucher text and the plain text have
				// different bracketed prefixes, and only the voucher text is given the count. The
				// default count of 0 always lands on the plain text.
				case City.NorthPole:
					return unclaimedVouchers > 0 ?
							"[8087]Thanks for helping the citizens of North Pole! You forgot to collect {0} vouchers. We've added them to your total!".Localize(unclaimedVouchers) :
							"[8088]Thanks for helping North Pole! We hope you scare up a visit again next year!".Localize();
				// Cancun is the last case that reads unclaimedVouchers. Another city that should
				// mention leftover vouchers needs this same ternary, and putting it into a shared
				// group would give every member of the group the voucher wording.
				case City.Cancun:
					return unclaimedVouchers > 0 ?
							"[9545]Thanks for helping the citizens of Cancun! You forgot to collect {0} vouchers. We've added them to your total!".Localize(unclaimedVouchers) :
							"[9546]Thanks for helping Cancun! We hope you scare up a visit again next year!".Localize();
				// Both the normal and hard variants share one message, and no voucher count is
				// shown for either.
				case City.Everest:
				case City.HardEverest:
					return "[9777]Thanks for helping Everest! We hope you scare up a visit again next year!".Localize();
				// All three values reach one return, so they get the same text, prefix included. A
				// value that needs its own wording must be moved to its own case and return.
				case City.EmeraldGrove:
				case City.EmeraldGrove2021:
				case City.EmeraldGrove2023:
					return "[9973]Thanks for helping Emerald Grove! We hope you scare up a visit again next year!".Localize();
				// BunnyIsland2022 has a shorter enum name but still gets the Easter Bunny Island
				// text through this group.
				case City.EasterBunnyIsland:
				case City.BunnyIsland2022:
					return "[10395]Thanks for helping Easter Bunny Island! We hope you scare up a visit again next year!".Localize();
				case City.EnchantedBlossomValley:
				case City.EnchantedBlossomValley2021:
				case City.EnchantedBlossomValley2023:
					return "[10814]Thanks for helping Enchanted Blossom Valley! We hope you scare up a visit again next year!".Localize();
				// This prefix appears again in the MidsummerMeadow2024 case with a different city
				// name in the English, so the two share a bracketed key across separate cases.
				case City.MidsummerMeadow:
					return "[10873]Thanks for helping Midsummer Meadow! We hope you scare up a visit again next year!".Localize();
				// The Route666 group below reuses this prefix, with English that names Route666
				// instead of Road Trip.
				case City.RoadTrip:
					return "[11133]Thanks for helping Road Trip! We hope you scare up a visit again next year!".Localize();
				case City.SummerCamp:
				case City.SummerCamp2022:
				case City.SummerCamp2023:
					return "[11428]Thanks for helping SummerCamp! We hope you scare up a visit again next year!".Localize();
				// The Monsterville2_ group below returns a string with this same prefix but names
				// Monsterville2_ in the English.
				case City.Transilvania2:
					return "[11949]Thanks for helping Transylvania2! We hope you scare up a visit again next year!".Localize();
				// The SantaWorkshop2019_ group carries this same prefix with its own English
				// wording.
				case City.NorthPole2:
					return "[12578]Thanks for helping North Pole 2! We hope you scare up a visit again next year!".Localize();
				// Three returns use this prefix: this case, the SweetheartIsland2 case and the
				// SweetheartIsland2021 group, each with its own English.
				case City.SweetheartIsland:
					return "[13132]Thanks for helping Sweetheart Island! We hope you scare up a visit again next year!".Localize();
				// Five values share one return whose English names only Ski Valley, so every
				// member shows the same city name.
				case City.SkiValley:
				case City.SkiValley2020:
				case City.SkiValley2021:
				case City.SkiValley2023:
				case City.SkiValley2024:
					return "[13325]Thanks for helping Ski Valley! We hope you scare up a visit again next year!".Localize();
				// Its bracketed prefix is used unchanged by the matching case in
				// UnlockTimeoutMessageForMapScreen, as with the GardenParty cases. Most other
				// cities have different prefixes in the two methods.
				case City.SerengetiSafari:
				case City.SerengetiSafari2021:
				case City.SerengetiSafari2022:
				case City.SerengetiSafari2023:
					return "[13519]Thanks for helping Serengeti Safari! We hope you scare up a visit again next yar!".Localize();
				// The enum name and the English name the reef differently, so look for the enum
				// value when adding a rerun and for the shown text when editing the wording.
				case City.BigBarrierReef:
					return "[13884]Thanks for helping Great Barrier Reef! We hope you scare up a visit again next year!".Localize();
				case City.Yucatan:
					return "[17941]Thanks for helping Yucatan! We hope you scare up a visit again next year!".Localize();
				// The GardenParty2 group returns a string with this same prefix, and the
				// map-screen method repeats it for both, so four returns in this file share it.
				case City.GardenParty:
					return "[13844]Thanks for helping Garden Party! We hope you scare up a visit again next year!".Localize();
				// The BBQParty2_ group reuses this prefix with different English.
				case City.BBQParty:
					return "[14188]Thanks for helping BBQ Party! We hope you scare up a visit again next year!".Localize();
				// The SpaceCamp2 group returns this exact string, prefix and English alike, so the
				// message cannot tell SpaceCamp from its reruns.
				case City.SpaceCamp:
					return "[14389]Thanks for helping Space Camp! We hope you scare up a visit again next year!".Localize();
				// These two cities are reskinnable, so their wording lives in config like the
				// puzzle event cities above. They are kept in the switch because IsPuzzleEventCity
				// is not shown to cover them.
				case City.MutableCity:
				case City.WeekendGetawayCity:
					return ReskinnableCityConfig.GetConfig(city).UnlockExpireMessage.Localize();
				// The ComicCon2019_ group reuses this prefix with its own English.
				case City.ComicCon:
					return "[14726]Thanks for helping Comic Con! We hope you scare up a visit again next year!".Localize();
				// The Halloween2021 group reuses this prefix with its own English.
				case City.Halloween2018:
					return "[15181]Thanks for helping Halloween2018! We hope you scare up a visit again next year!".Localize();
				case City.TheSweetShop:
				case City.TheSweetShop2021:
				case City.TheSweetShop2023:
					return "[15541]Thanks for helping The Sweet Shop! We hope you scare up a visit again next year!".Localize();
				// This case reuses the bracketed key from the SweetheartIsland case with different
				// English text. Any change to one should be checked against the other, since both
				// pass through Localize under the same prefix.
				case City.SweetheartIsland2:
					return "[13132]Thanks for helping Sweetheart Island2! We hope you scare up a visit again next year!".Localize();
				// Same prefix as the GardenParty case above; only the English adds the 2.
				case City.GardenParty2:
				case City.GardenParty2023:
				case City.GardenParty2024:
					return "[13844]Thanks for helping Garden Party2! We hope you scare up a visit again next year!".Localize();
				// Shares its prefix with RoadTrip, so these four values and RoadTrip sit under one
				// bracketed key with two English wordings.
				case City.Route666:
				case City.Route66EventCity2021:
				case City.Route66EventCity2022:
				case City.Route66EventCity2024:
					return "[11133]Thanks for helping Route666! We hope you scare up a visit again next year!".Localize();
				// This prefix is used by no other case in this method.
				case City.MoonLanding:
				case City.MoonLanding2023:
				case City.MoonLanding2024:
					return "[17175]Thanks for helping Moon Landing! We hope you scare up a visit again next year!".Localize();
				// The trailing underscore of the enum name is carried into the English text as it
				// stands.
				case City.ComicCon2019_:
				case City.ComicCon2022:
				case City.ComicCon2024:
					return "[14726]Thanks for helping Comic Con2019_! We hope you scare up a visit again next year!".Localize();
				// Each Birthday value has its own case and prefix. None of them are grouped,
				// unlike the reruns of other cities.
				case City.Birthday5:
					return "[17622]Thanks for helping Birthday5! We hope you scare up a visit again next year!".Localize();
				case City.Monsterville2_:
				case City.Monsterville2023:
					return "[11949]Thanks for helping Monsterville2_! We hope you scare up a visit again next year!".Localize();
				// Five values, the Timegate ones among them despite their different names, all get
				// the single HarvestFestival2019 text.
				case City.HarvestFestival2019:
				case City.HarvestFestivalTimegate2020:
				case City.HarvestFestivalTimegate2022:
				case City.HarvestFestivalTimegate2023:
				case City.HarvestFestivalTimegate2024:
					return "[18096]Thanks for helping Harvest Festival2019! We hope you scare up a visit again next year!".Localize();
				// Shares its prefix with the NorthPole2 case.
				case City.SantaWorkshop2019_:
				case City.SantaWorkshop2023:
					return "[12578]Thanks for helping Santa Workshop2019_! We hope you scare up a visit again next year!".Localize();
				case City.NewYearsEve2019:
				case City.NewYearsEve2020:
				case City.NewYearsEve2022:
					return "[18449]Thanks for helping New Years Eve2019! We hope you scare up a visit again next year!".Localize();
				case City.ValentinesDay2020:
				case City.ValentinesDay2021:
				case City.ValentinesDay2023:
					return "[18885]Thanks for helping Valentines Day2020! We hope you scare up a visit again next year!".Localize();
				case City.InternationalWomensDay:
				case City.InternationalWomensDay2021:
					return "[19070]Thanks for helping International Womens Day! We hope you scare up a visit again next year!".Localize();
				case City.EggHunt2020:
				case City.EggHunt2021:
				case City.EggHunt2023:
				case City.EggHunt2024:
					return "[19358]Thanks for helping Egg Hunt2020! We hope you scare up a visit again next year!".Localize();
				// All five PetMonth values return the same text.
				case City.PetMonth:
				case City.PetMonth2021:
				case City.PetMonth2022:
				case City.PetMonth2023:
				case City.PetMonth2024:
					return "[19704]Thanks for helping Pet Month! We hope you scare up a visit again next year!".Localize();
				// All four values, two with trailing underscores, use the prefix of the BBQParty
				// case above.
				case City.BBQParty2_:
				case City.BBQParty3_:
				case City.BBQParty2023:
				case City.BBQParty2024:
					return "[14188]Thanks for helping B B Q Party2_! We hope you scare up a visit again next year!".Localize();
				// Five StateFair values under one text, with a prefix no other case uses.
				case City.StateFair:
				case City.StateFair2021:
				case City.StateFair2022:
				case City.StateFair2023:
				case City.StateFair2024:
					return "[20169]Thanks for helping State Fair! We hope you scare up a visit again next year!".Localize();
				case City.Birthday6:
					return "[20467]Thanks for helping Birthday6! We hope you scare up a visit again next year!".Localize();
				// Identical to the SpaceCamp return, so editing one without the other makes the
				// two groups show different text.
				case City.SpaceCamp2:
				case City.SpaceCamp2022:
				case City.SpaceCamp2024:
					return "[14389]Thanks for helping Space Camp! We hope you scare up a visit again next year!".Localize();
				case City.HalloweenCandyFactory:
				case City.HalloweenCandyFactory2023:
					return "[20780]Thanks for helping Halloween Candy Factory! We hope you scare up a visit again next year!".Localize();
				case City.ChristmasTreeContest:
				case City.ChristmasTreeContest2022:
					return "[21150]Thanks for helping Christmas Tree Contest! We hope you scare up a visit again next year!".Localize();
				case City.Zoo2021:
				case City.Zoo2022:
				case City.Zoo2023:
					return "[22520]Thanks for helping Zoo2021! We hope you scare up a visit again next year!".Localize();
				case City.BackToSchool2021:
				case City.BackToSchool2022:
				case City.BackToSchool2023:
				case City.BackToSchool2024:
					return "[22863]Thanks for helping Back To School2021! We hope you scare up a visit again next year!".Localize();
				case City.Birthday7:
					return "[23084]Thanks for helping Birthday7! We hope you scare up a visit again next year!".Localize();
				// Shares its prefix with Halloween2018, and the English names Halloween2021 for
				// both members.
				case City.Halloween2021:
				case City.Halloween2024:
					return "[15181]Thanks for helping Halloween2021! We hope you scare up a visit again next year!".Localize();
				case City.HolidayBazar2021:
				case City.HolidayBazar2022:
					return "[23559]Thanks for helping Holiday Bazar2021! We hope you scare up a visit again next year!".Localize();
				case City.Nutcracker2021:
					return "[23935]Thanks for helping Nutcracker2021! We hope you scare up a visit again next year!".Localize();
				// A third return under the SweetheartIsland prefix.
				case City.SweetheartIsland2021:
				case City.SweetheartIsland2024:
					return "[13132]Thanks for helping Sweetheart Island2021! We hope you scare up a visit again next year!".Localize();
				// The InternationalWomensDay values are spread over four returns: the first two
				// values grouped, then one case per later value, each with its own prefix.
				case City.InternationalWomensDay2022:
					return "[24599]Thanks for helping International Womens Day2022! We hope you scare up a visit again next year!".Localize();
				case City.FoodFest2022:
				case City.FoodFest2023:
					return "[24624]Thanks for helping Food Fest2022! We hope you scare up a visit again next year!".Localize();
				case City.Birthday8:
					return "[25572]Thanks for helping Birthday8! We hope you scare up a visit again next year!".Localize();
				case City.CreepyVillage2022:
				case City.CreepyVillage2024:
					return "[25723]Thanks for helping Creepy Village2022! We hope you scare up a visit again next year!".Localize();
				case City.JackAndTheBeanStalk2022:
				case City.JackAndTheBeanStalk2023:
				case City.JackAndTheBeanStalk2024:
					return "[24993]Thanks for helping Jack And The Bean Stalk2022! We hope you scare up a visit again next year!".Localize();
				case City.SantaWorkshop2022:
					return "[26083]Thanks for helping Santa Workshop2022! We hope you scare up a visit again next year!".Localize();
				case City.InternationalWomensDay2023:
					return "[26894]Thanks for helping International Womens Day2023! We hope you scare up a visit again next year!".Localize();
				// The two NaturalWondersOfTheWorld values have separate cases and prefixes rather
				// than a group, so each has its own English.
				case City.NaturalWondersOfTheWorld2023:
					return "[27525]Thanks for helping Natural Wonders Of The World2023! We hope you scare up a visit again next year!".Localize();
				case City.AlicesAdventuresInWonderland2023:
				case City.AlicesAdventuresInWonderland2024:
					return "[27551]Thanks for helping Alices Adventures In Wonderland2023! We hope you scare up a visit again next year!".Localize();
				case City.ChildrensDay2023:
				case City.ChildrensDay2024:
					return "[27897]Thanks for helping Childrens Day2023! We hope you scare up a visit again next year!".Localize();
				case City.GalapagosIslandExploration:
				case City.GalapagosIslandExploration2024:
					return "[28228]Thanks for helping Galapagos Island Exploration! We hope you scare up a visit again next year!".Localize();
				case City.EuroBikeTour:
					return "[28510]Thanks for helping Euro Bike Tour! We hope you scare up a visit again next year!".Localize();
				case City.WomensWorldCup:
					return "[28655]Thanks for helping Womens World Cup! We hope you scare up a visit again next year!".Localize();
				case City.Birthday9:
					return "[29110]Thanks for helping Birthday9! We hope you scare up a visit again next year!".Localize();
				case City.Oktoberfest2023:
				case City.Oktoberfest2024:
					return "[29313]Thanks for helping Oktoberfest2023! We hope you scare up a visit again next year!".Localize();
				case City.OrientExpressTimeGate2023:
				case City.OrientExpressTimeGate2024:
					return "[29813]Thanks for helping Orient Express Time Gate2023! We hope you scare up a visit again next year!".Localize();
				case City.SouthHemiHolidays:
					return "[30072]Thanks for helping South Hemi Holidays! We hope you scare up a visit again next year!".Localize();
				case City.TwelveDaysOfChristmas2024:
					return "[30269]Thanks for helping Days Of Christmas2024! We hope you scare up a visit again next year!".Localize();
				case City.SchoolFieldTrip2023:
					return "[30325]Thanks for helping School Field Trip2023! We hope you scare up a visit again next year!".Localize();
				case City.AncientWonders2023:
					return "[30465]Thanks for helping Ancient Wonders2023! We hope you scare up a visit again next year!".Localize();
				case City.Yellowstone2024:
					return "[30638]Thanks for helping Yellowstone2024! We hope you scare up a visit again next year!".Localize();
				case City.InternationalWomensDay2024:
					return "[30839]Thanks for helping International Womens Day2024! We hope you scare up a visit again next year!".Localize();
				case City.NaturalWondersOfTheWorld2024:
					return "[30934]Thanks for helping Natural Wonders Of The World2024! We hope you scare up a visit again next year!".Localize();
				case City.NapaWineValley:
					return "[31074]Thanks for helping Napa Wine Valley! We hope you scare up a visit again next year!".Localize();
				case City.IcelandicVoyage:
					return "[31168]Thanks for helping Icelandic Voyage! We hope you scare up a visit again next year!".Localize();
				case City.MekongRiverVoyage:
					return "[31497]Thanks for helping Mekong River Voyage! We hope you scare up a visit again next year!".Localize();
				case City.Aquarium2024:
					return "[31664]Thanks for helping Aquarium2024! We hope you scare up a visit again next year!".Localize();
				// Reuses the MidsummerMeadow prefix, as noted on that case.
				case City.MidsummerMeadow2024:
					return "[10873]Thanks for helping Midsummer Meadow2024! We hope you scare up a visit again next year!".Localize();
				case City.AroundtheWorldin80Days2024:
					return "[32005]Thanks for helping Aroundthe Worldin80 Days2024! We hope you scare up a visit again next year!".Localize();
				case City.SilkRoad2024:
					return "[32040]Thanks for helping Silk Road2024! We hope you scare up a visit again next year!".Localize();
				case City.HonoringAncestors2024:
					return "[32368]Thanks for helping Honoring Ancestors2024! We hope you scare up a visit again next year!".Localize();
				case City.Cryptids2024:
					return "[32397]Thanks for helping Cryptids2024! We hope you scare up a visit again next year!".Localize();
				case City.Birthday10:
					return "[32429]Thanks for helping Birthday10! We hope you scare up a visit again next year!".Localize();
				case City.HalloweenTimeGated2024:
					return "[32754]Thanks for helping Halloween Time Gated2024! We hope you scare up a visit again next year!".Localize();
				case City.OdysseyTimeGated2024:
					return "[32893]Thanks for helping Odyssey Time Gated2024! We hope you scare up a visit again next year!".Localize();
				// Last explicit case. New cases go above default, grouped the same way as in the
				// map-screen switch.
				case City.Thanksgiving2024:
					return "[33037]Thanks for helping Thanksgiving2024! We hope you scare up a visit again next year!".Localize();
				// This is reached for any city without a case. Event cities throw
				// NotImplementedForCityException, so a missing case names the city. Every other
				// city throws InvalidOperationException, because a non-event city never expires
				// and so has no farewell.
				default:
					if (city.IsEventCity())
						throw new NotImplementedForCityException(city);
					throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// This is the map-screen version of the farewell. Unlike UnlockTimeoutMessageForEventCity,
		/// it never calls Localize, takes no voucher count and never throws. Any city without a
		/// case, event or not, gets the generic fallback below. Case groups mirror the
		/// event-message method, so keep the two switches in step when adding a city.
		/// </summary>
		public static string UnlockTimeoutMessageForMapScreen(this City city)
		{
			// As in the event-message method, config wins for puzzle event cities because this
			// runs before the switch.
			if (city.IsPuzzleEventCity())
				return ReskinnableCityConfig.GetConfig(city).MapScreenUnlockExpireMessage;

			// Every return below is a constant string with its bracketed prefix left in; the
			// result depends only on the enum value, so a city gets the same text on every call.
			switch (city)
			{
				// No voucher variant here: Transilvania, NorthPole and Cancun have one text each,
				// unlike in the in-game method.
				case City.Transilvania:
					return "[7894]Thanks for playing in Transilvania, come back and play again next year!";
				case City.NorthPole:
					return "[8089]Thanks for playing in North Pole, come back and play again next year!";
				case City.Cancun:
					return "[9547]Thanks for playing in Cancun, come back and play again next year!";
				// Everest and HardEverest share one text again, as in the in-game method.
				case City.Everest:
				case City.HardEverest:
					return "[9778]Thanks for playing in Everest, come back and play again next year!";
				case City.EmeraldGrove:
				case City.EmeraldGrove2021:
				case City.EmeraldGrove2023:
					return "[9974]Thanks for playing in Emerald Grove, come back and play again next year!";
				case City.EasterBunnyIsland:
				case City.BunnyIsland2022:
					return "[10396]Thanks for playing in Easter Bunny Island, come back and play again next year!";
				case City.EnchantedBlossomValley:
				case City.EnchantedBlossomValley2021:
				case City.EnchantedBlossomValley2023:
					return "[10815]Thanks for playing in Enchanted Blossom Valley, come back and play again next year!";
				case City.MidsummerMeadow:
					return "[10874]Thanks for playing in Midsummer Meadow, come back and play again next year!";
				case City.RoadTrip:
					return "[11134]Thanks for playing in Road Trip, come back and play again next year!";
				case City.SummerCamp:
				case City.SummerCamp2022:
				case City.SummerCamp2023:
					return "[11429]Thanks for playing in SummerCamp, come back and play again next year!";
				case City.Transilvania2:
					return "[11950]Thanks for playing in Transilvania2, come back and play again next year!";
				case City.NorthPole2:
					return "[12579]Thanks for playing in North Pole 2, come back and play again next year!";
				case City.SweetheartIsland:
					return "[13133]Thanks for playing in Sweetheart Island, come back and play again next year!";
				case City.SkiValley:
				case City.SkiValley2020:
				case City.SkiValley2021:
				case City.SkiValley2023:
				case City.SkiValley2024:
					return "[13326]Thanks for playing in Ski Valley, come back and play again next year!";
				case City.SerengetiSafari:
				case City.SerengetiSafari2021:
				case City.SerengetiSafari2022:
				case City.SerengetiSafari2023:
					return "[13519]Thanks for playing in Serengeti Safari, come back and play again next year!";
				case City.BigBarrierReef:
				// Yucatan shares the Great Barrier Reef map-screen text here. In the event-message
				// method the two cities have separate cases and separate texts.
				case City.Yucatan:
					return "[13885]Thanks for playing in Great Barrier Reef, come back and play again next year!";
				// Same prefix as the in-game GardenParty text, as noted on the Serengeti case
				// there.
				case City.GardenParty:
					return "[13844]Thanks for playing in Garden Party, come back and play again next year!";
				case City.BBQParty:
					return "[14189]Thanks for playing in BBQ Party, come back and play again next year!";
				case City.SpaceCamp:
					return "[14390]Thanks for playing in Space Camp, come back and play again next year!";
				case City.MutableCity:
				case City.WeekendGetawayCity:
					// Reskinnable cities read MapScreenUnlockExpireMessage, a separate field from
					// the UnlockExpireMessage used by the event-message method.
					return ReskinnableCityConfig.GetConfig(city).MapScreenUnlockExpireMessage;
				case City.ComicCon:
					return "[14727]Thanks for playing in Comic Con, come back and play again next year!";
				case City.Halloween2018:
					return "[15182]Thanks for playing in Halloween2018, come back and play again next year!";
				case City.TheSweetShop:
				case City.TheSweetShop2021:
				case City.TheSweetShop2023:
					return "[15542]Thanks for playing in The Sweet Shop, come back and play again next year!";
				// Uses the SweetheartIsland prefix, mirroring the sharing in the in-game method.
				// The SweetheartIsland2021 group below is the third user.
				case City.SweetheartIsland2:
					return "[13133]Thanks for playing in Sweetheart Island2, come back and play again next year!";
				case City.GardenParty2:
				case City.GardenParty2023:
				case City.GardenParty2024:
					return "[13844]Thanks for playing in Garden Party2, come back and play again next year!";
				// Shares its prefix with RoadTrip, as in the in-game method.
				case City.Route666:
				case City.Route66EventCity2021:
				case City.Route66EventCity2022:
				case City.Route66EventCity2024:
					return "[11134]Thanks for playing in Route666, come back and play again next year!";
				case City.MoonLanding:
				case City.MoonLanding2023:
				case City.MoonLanding2024:
					return "[17176]Thanks for playing in Moon Landing, come back and play again next year!";
				case City.ComicCon2019_:
				case City.ComicCon2022:
				case City.ComicCon2024:
					return "[14727]Thanks for playing in Comic Con2019_, come back and play again next year!";
				case City.Birthday5:
					return "[17623]Thanks for playing in Birthday5, come back and play again next year!";
				// Shares its prefix with Transilvania2.
				case City.Monsterville2_:
				case City.Monsterville2023:
					return "[11950]Thanks for playing in Monsterville2_, come back and play again next year!";
				case City.HarvestFestival2019:
				case City.HarvestFestivalTimegate2020:
				case City.HarvestFestivalTimegate2022:
				case City.HarvestFestivalTimegate2023:
				case City.HarvestFestivalTimegate2024:
					return "[18097]Thanks for playing in Harvest Festival2019, come back and play again next year!";
				// Shares its prefix with NorthPole2.
				case City.SantaWorkshop2019_:
				case City.SantaWorkshop2023:
					return "[12579]Thanks for playing in Santa Workshop2019_, come back and play again next year!";
				case City.NewYearsEve2019:
				case City.NewYearsEve2020:
				case City.NewYearsEve2022:
					return "[18450]Thanks for playing in New Years Eve2019, come back and play again next year!";
				case City.ValentinesDay2020:
				case City.ValentinesDay2021:
				case City.ValentinesDay2023:
					return "[18886]Thanks for playing in Valentines Day2020, come back and play again next year!";
				case City.InternationalWomensDay:
				case City.InternationalWomensDay2021:
					return "[19071]Thanks for playing in International Womens Day, come back and play again next year!";
				case City.EggHunt2020:
				case City.EggHunt2021:
				case City.EggHunt2023:
				case City.EggHunt2024:
					return "[19359]Thanks for playing in Egg Hunt2020, come back and play again next year!";
				case City.PetMonth:
				case City.PetMonth2021:
				case City.PetMonth2022:
				case City.PetMonth2023:
				case City.PetMonth2024:
					return "[19705]Thanks for playing in Pet Month, come back and play again next year!";
				case City.BBQParty2_:
				case City.BBQParty3_:
				case City.BBQParty2023:
				case City.BBQParty2024:
					return "[14189]Thanks for playing in B B Q Party2_, come back and play again next year!";
				case City.StateFair:
				case City.StateFair2021:
				case City.StateFair2022:
				case City.StateFair2023:
				case City.StateFair2024:
					return "[20170]Thanks for playing in State Fair, come back and play again next year!";
				case City.Birthday6:
					return "[20468]Thanks for playing in Birthday6, come back and play again next year!";
				// Returns the same string as SpaceCamp.
				case City.SpaceCamp2:
				case City.SpaceCamp2022:
				case City.SpaceCamp2024:
					return "[14390]Thanks for playing in Space Camp, come back and play again next year!";
				case City.HalloweenCandyFactory:
				case City.HalloweenCandyFactory2023:
					return "[20781]Thanks for playing in Halloween Candy Factory, come back and play again next year!";
				case City.ChristmasTreeContest:
				case City.ChristmasTreeContest2022:
					return "[21151]Thanks for playing in Christmas Tree Contest, come back and play again next year!";
				case City.Zoo2021:
				case City.Zoo2022:
				case City.Zoo2023:
					return "[22521]Thanks for playing in Zoo2021, come back and play again next year!";
				case City.BackToSchool2021:
				case City.BackToSchool2022:
				case City.BackToSchool2023:
				case City.BackToSchool2024:
					return "[22864]Thanks for playing in Back To School2021, come back and play again next year!";
				case City.Birthday7:
					return "[23085]Thanks for playing in Birthday7, come back and play again next year!";
				// Shares its prefix with Halloween2018.
				case City.Halloween2021:
				case City.Halloween2024:
					return "[15182]Thanks for playing in Halloween2021, come back and play again next year!";
				case City.HolidayBazar2021:
				case City.HolidayBazar2022:
					return "[23560]Thanks for playing in Holiday Bazar2021, come back and play again next year!";
				case City.Nutcracker2021:
					return "[23936]Thanks for playing in Nutcracker2021, come back and play again next year!";
				case City.SweetheartIsland2021:
				case City.SweetheartIsland2024:
					return "[13133]Thanks for playing in Sweetheart Island2021, come back and play again next year!";
				case City.InternationalWomensDay2022:
					return "[24600]Thanks for playing in International Womens Day2022, come back and play again next year!";
				case City.FoodFest2022:
				case City.FoodFest2023:
					return "[24625]Thanks for playing in Food Fest2022, come back and play again next year!";
				case City.Birthday8:
					return "[25573]Thanks for playing in Birthday8, come back and play again next year!";
				case City.CreepyVillage2022:
				case City.CreepyVillage2024:
					return "[25724]Thanks for playing in Creepy Village2022, come back and play again next year!";
				case City.JackAndTheBeanStalk2022:
				case City.JackAndTheBeanStalk2023:
				case City.JackAndTheBeanStalk2024:
					return "[24994]Thanks for playing in Jack And The Bean Stalk2022, come back and play again next year!";
				case City.SantaWorkshop2022:
					return "[26084]Thanks for playing in Santa Workshop2022, come back and play again next year!";
				case City.InternationalWomensDay2023:
					return "[26895]Thanks for playing in International Womens Day2023, come back and play again next year!";
				case City.NaturalWondersOfTheWorld2023:
					return "[27526]Thanks for playing in Natural Wonders Of The World2023, come back and play again next year!";
				case City.AlicesAdventuresInWonderland2023:
				case City.AlicesAdventuresInWonderland2024:
					return "[27552]Thanks for playing in Alices Adventures In Wonderland2023, come back and play again next year!";
				case City.ChildrensDay2023:
				case City.ChildrensDay2024:
					return "[27898]Thanks for playing in Childrens Day2023, come back and play again next year!";
				case City.GalapagosIslandExploration:
				case City.GalapagosIslandExploration2024:
					return "[28229]Thanks for playing in Galapagos Island Exploration, come back and play again next year!";
				case City.EuroBikeTour:
					return "[28511]Thanks for playing in Euro Bike Tour, come back and play again next year!";
				case City.WomensWorldCup:
					return "[28656]Thanks for playing in Womens World Cup, come back and play again next year!";
				case City.Birthday9:
					return "[29111]Thanks for playing in Birthday9, come back and play again next year!";
				case City.Oktoberfest2023:
				case City.Oktoberfest2024:
					return "[29314]Thanks for playing in Oktoberfest2023, come back and play again next year!";
				case City.OrientExpressTimeGate2023:
				case City.OrientExpressTimeGate2024:
					return "[29814]Thanks for playing in Orient Express Time Gate2023, come back and play again next year!";
				case City.SouthHemiHolidays:
					return "[30073]Thanks for playing in South Hemi Holidays, come back and play again next year!";
				case City.TwelveDaysOfChristmas2024:
					return "[30270]Thanks for playing in Days Of Christmas2024, come back and play again next year!";
				case City.SchoolFieldTrip2023:
					return "[30326]Thanks for playing in School Field Trip2023, come back and play again next year!";
				case City.AncientWonders2023:
					return "[30466]Thanks for playing in Ancient Wonders2023, come back and play again next year!";
				case City.Yellowstone2024:
					return "[30639]Thanks for playing in Yellowstone2024, come back and play again next year!";
				case City.InternationalWomensDay2024:
					return "[30840]Thanks for playing in International Womens Day2024, come back and play again next year!";
				case City.NaturalWondersOfTheWorld2024:
					return "[30935]Thanks for playing in Natural Wonders Of The World2024, come back and play again next year!";
				case City.NapaWineValley:
					return "[31075]Thanks for playing in Napa Wine Valley, come back and play again next year!";
				case City.IcelandicVoyage:
					return "[31169]Thanks for playing in Icelandic Voyage, come back and play again next year!";
				case City.MekongRiverVoyage:
					return "[31498]Thanks for playing in Mekong River Voyage, come back and play again next year!";
				case City.Aquarium2024:
					return "[31665]Thanks for playing in Aquarium2024, come back and play again next year!";
				// Shares its prefix with MidsummerMeadow.
				case City.MidsummerMeadow2024:
					return "[10874]Thanks for playing in Midsummer Meadow2024, come back and play again next year!";
				case City.AroundtheWorldin80Days2024:
					return "[32006]Thanks for playing in Aroundthe Worldin80 Days2024, come back and play again next year!";
				case City.SilkRoad2024:
					return "[32041]Thanks for playing in Silk Road2024, come back and play again next year!";
				case City.HonoringAncestors2024:
					return "[32369]Thanks for playing in Honoring Ancestors2024, come back and play again next year!";
				case City.Cryptids2024:
					return "[32398]Thanks for playing in Cryptids2024, come back and play again next year!";
				case City.Birthday10:
					return "[32430]Thanks for playing in Birthday10, come back and play again next year!";
				case City.HalloweenTimeGated2024:
					return "[32755]Thanks for playing in Halloween Time Gated2024, come back and play again next year!";
				case City.OdysseyTimeGated2024:
					return "[32894]Thanks for playing in Odyssey Time Gated2024, come back and play again next year!";
				// Last explicit case; any other city falls through to the generic default.
				case City.Thanksgiving2024:
					return "[33038]Thanks for playing in Thanksgiving2024, come back and play again next year!";
				// This fallback also catches event cities that lack a case, so a forgotten case
				// shows this generic line instead of failing.
				default:
					return "[4256]Sorry, your vacation is over.";
			}
		}

		/// <summary>
		/// True for cities on the regular progression path. Event cities and reskinnable cities are
		/// excluded, and so are five special modes listed by name. An event city added to City is
		/// excluded automatically through IsEventCity, but a new special mode must be added to this
		/// list by hand.
		/// </summary>
		public static bool IsInFlow(this City city)
		{
			// The five named modes here are the same five that IsInFlowOrEvent excludes. Keep both
			// lists identical, or a mode could count as "in flow or event" without being either.
			return !city.IsEventCity() && !city.IsReskinnableCity() && city != City.PowerUps && city != City.EoCTournament
			       && city != City.BuildYourIsland && city != City.GummyOlympics && city != City.PuzzleCity;
		}

		/// <summary>
		/// Lists the cities where the bingo gift may be granted: streak cities (Everest and reef
		/// variants), all event cities, and three of the special modes. PuzzleCity and
		/// BuildYourIsland are not included, so those two never qualify.
		/// </summary>
		public static bool IsValidEventCityForBingoGift(this City city) =>
			city.IsStreakEventCity() || city.IsEventCity() || city == City.EoCTournament || city == City.PowerUps || city == City.GummyOlympics;

		/// <summary>
		/// Returns false only for the five special modes listed. Every other city returns true,
		/// which includes event cities and reskinnable cities that IsInFlow rejects. A new special
		/// mode falls to true here until it is added to the case list.
		/// </summary>
		public static bool IsInFlowOrEvent(this City city)
		{
			// Only the special modes are listed, so event, reskinnable and progression cities
			// reach default without any change here when such a city is added.
			switch (city)
			{
				case City.PowerUps:
				case City.EoCTournament:
				case City.PuzzleCity:
				case City.BuildYourIsland:
				case City.GummyOlympics:
					// For a progression city both this method and IsInFlow return true. For an
					// event or reskinnable city that is not one of these five, only this one does.
					return false;
				default:
					return true;
			}
		}

		/// <summary>
		/// Streak cities are exactly those matched by IsEverest or IsReef. Which enum values these
		/// cover is decided by those helpers, so Yucatan or HardEverest count only if those helpers
		/// include them.
		/// </summary>
		public static bool IsStreakEventCity(this City city)
		{
			// Either helper alone is enough. IsValidEventCityForBingoGift checks this first, so a
			// streak city qualifies for the bingo gift even if IsEventCity rejects it.
			return city.IsEverest() || city.IsReef();
		}
	}
}
