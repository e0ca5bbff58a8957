/*
 * Maps a City value to the template for a message saying someone beat the player's score on a
 * level. Cities for which IsPuzzleEventCity() returns true, plus MutableCity and
 * WeekendGetawayCity, take their template from ReskinnableCityConfig.GetConfig(city). Every other
 * listed city gets a fixed string literal chosen by one switch. Each literal starts with a
 * bracketed number and has two composite-format slots, {0} for whoever beat the score and {1} for
 * the level, which the caller fills in; several enum values share one literal. A value with no
 * case and no config route makes the method throw NotImplementedForCityException.
 */
namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Extension method, called as city.FacebookBeatByScoreMessage(). It returns the template
        /// unformatted, so the caller supplies both slot values. For example, string.Format on the
        /// Sydney template with "X" and 12 gives "[54]X just beat your score on level 12, can you
        /// do better?". Nothing here strips the bracketed prefix, so it stays in the text handed
        /// back. The result depends only on the city argument and what the config lookup returns;
        /// the method keeps no state between calls.
        /// </summary>
        public static string FacebookBeatByScoreMessage(this City city)
        {
            // This check runs before the switch. A city for which it returns true takes the config
            // text even if it also has a literal case below, and that literal is never reached for
            // it. Moving this check after the switch would change which text such cities get.
            if(city.IsPuzzleEventCity())
            {
                // The config's FacebookBeatByScoreMessage is returned as is. No check of the value
                // is made and there is no fallback to the literal cases. Any exception raised by
                // GetConfig or by reading the member reaches the caller unchanged.
                return Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).FacebookBeatByScoreMessage;
            }

            // City is an enum, since its members serve as constant case labels. C# rejects a
            // duplicate label at compile time, so each value can appear at most once, and the
            // order of cases has no effect on the result. Labels stacked without a body fall
            // through to the next return and share its string.
            switch(city)
            {   
                // The Sydney text has no "in <place>" part. Every other literal in the switch
                // names a place after the level number.
                case City.Sydney: return "[54]{0} just beat your score on level {1}, can you do better?";
                // From here on every literal is the same sentence with a place name after "in".
                // Only the bracketed number and that name change from case to case, so a new case
                // copies this shape with its own values.
                case City.Tokyo: return "[755]{0} just beat your score on level {1} in Tokyo, can you do better?";
                case City.SanFrancisco: return "[756]{0} just beat your score on level {1} in San Francisco, can you do better?";
                case City.NewYork: return "[936]{0} just beat your score on level {1} in New York, can you do better?";
                case City.Paris: return "[1128]{0} just beat your score on level {1} in Paris, can you do better?";
                case City.London: return "[1305]{0} just beat your score on level {1} in London, can you do better?";
                case City.Rome: return "[1495]{0} just beat your score on level {1} in Rome, can you do better?";
                case City.Berlin: return "[1838]{0} just beat your score on level {1} in Berlin, can you do better?";
                case City.NewOrleans: return "[2046]{0} just beat your score on level {1} in NewOrleans, can you do better?";
                case City.Barcelona: return "[2224]{0} just beat your score on level {1} in Barcelona, can you do better?";
                case City.Shanghai: return "[1666]{0} just beat your score on level {1} in Shanghai, can you do better?";
                case City.LosAngeles: return "[2439]{0} just beat your score on level {1} in Los Angeles, can you do better?";
                case City.Seoul: return "[2626]{0} just beat your score on level {1} in Seoul, can you do better?";
                case City.Havana: return "[2810]{0} just beat your score on level {1} in Havana, can you do better?";
                case City.RioDeJaneiro: return "[2992]{0} just beat your score on level {1} in Rio De Janeiro, can you do better?";
                // The place text "St. Petersburg" is abbreviated and differs from the member name
                // SaintPetersburg. Searching the file for a member's spelling will not always find
                // its display text.
                case City.SaintPetersburg: return "[3337]{0} just beat your score on level {1} in St. Petersburg, can you do better?";
                case City.MexicoCity: return "[3363]{0} just beat your score on level {1} in Mexico City, can you do better?";
                case City.CapeTown: return "[3531]{0} just beat your score on level {1} in Cape Town, can you do better?";
                case City.Budapest: return "[3876]{0} just beat your score on level {1} in Budapest, can you do better?";
                case City.Tahiti: return "[4084]{0} just beat your score on level {1} in Tahiti, can you do better?";
                case City.Cairo: return "[4270]{0} just beat your score on level {1} in Cairo, can you do better?";
                case City.Dubai: return "[4534]{0} just beat your score on level {1} in Dubai, can you do better?";
                case City.Marrakech: return "[4535]{0} just beat your score on level {1} in Marrakech, can you do better?";
                case City.Bangkok: return "[4877]{0} just beat your score on level {1} in Bangkok, can you do better?";
                case City.Istanbul: return "[5056]{0} just beat your score on level {1} in Istanbul, can you do better?";
                case City.Athens: return "[5234]{0} just beat your score on level {1} in Athens, can you do better?";
                case City.Amsterdam: return "[5413]{0} just beat your score on level {1} in Amsterdam, can you do better?";
                case City.Hawaii: return "[5603]{0} just beat your score on level {1} in Hawaii, can you do better?";
                case City.HongKong: return "[5786]{0} just beat your score on level {1} in Hong Kong, can you do better?";
                case City.Singapore: return "[5958]{0} just beat your score on level {1} in Singapore, can you do better?";
                case City.NewDelhi: return "[6146]{0} just beat your score on level {1} in New Delhi, can you do better?";
                case City.Prague: return "[6327]{0} just beat your score on level {1} in Prague, can you do better?";
                case City.Venice: return "[6519]{0} just beat your score on level {1} in Venice, can you do better?";
                case City.Moscow: return "[6708]{0} just beat your score on level {1} in Moscow, can you do better?";
                case City.Monaco: return "[6899]{0} just beat your score on level {1} in Monaco, can you do better?";
                case City.Queenstown: return "[7076]{0} just beat your score on level {1} in Queenstown, can you do better?";
                // The bracketed numbers do not follow the order of the cases: they go down from
                // Edinburgh through Montreal to Manila. Do not rely on the list being sorted by
                // them when you insert a case.
                case City.Edinburgh: return "[7738]{0} just beat your score on level {1} in Edinburgh, can you do better?";
                case City.Montreal: return "[7437]{0} just beat your score on level {1} in Montreal, can you do better?";
                case City.Manila: return "[7255]{0} just beat your score on level {1} in Manila, can you do better?";
                case City.Maldives: return "[7921]{0} just beat your score on level {1} in Maldives, can you do better?";
                case City.Vienna: return "[8278]{0} just beat your score on level {1} in Vienna, can you do better?";
                case City.Transilvania: return "[7608]{0} just beat your score on level {1} in Transilvania, can you do better?";
                case City.NorthPole: return "[8085]{0} just beat your score on level {1} in North Pole, can you do better?";
                case City.Kathmandu: return "[8455]{0} just beat your score on level {1} in Kathmandu, can you do better?";
                case City.Munich: return "[8637]{0} just beat your score on level {1} in Munich, can you do better?";
                case City.KualaLumpur: return "[8816]{0} just beat your score on level {1} in Kuala Lumpur, can you do better?";
                case City.SiemReap: return "[9019]{0} just beat your score on level {1} in Siem Reap, can you do better?";
                case City.Hanoi: return "[9020]{0} just beat your score on level {1} in Hanoi, can you do better?";
                case City.Lisbon: return "[9361]{0} just beat your score on level {1} in Lisbon, can you do better?";
                case City.Cancun: return "[9543]{0} just beat your score on level {1} in Cancun, can you do better?";
                case City.Stockholm: return "[9614]{0} just beat your score on level {1} in Stockholm, can you do better?";
                // Everest has no body of its own and falls through, so Everest and HardEverest
                // return the same literal, place text "Everest" included.
                case City.Everest: 
                case City.HardEverest: return "[9776]{0} just beat your score on level {1} in Everest, can you do better?";
                case City.Dublin: return "[9810]{0} just beat your score on level {1} in Dublin, can you do better?";
                // Three enum values share one return here. Editing this literal changes the text
                // for all of EmeraldGrove, EmeraldGrove2021 and EmeraldGrove2023 at once.
                case City.EmeraldGrove:
                case City.EmeraldGrove2021:
                case City.EmeraldGrove2023: return "[9972]{0} just beat your score on level {1} in Emerald Grove, can you do better?";
                case City.Casablanca: return "[10045]{0} just beat your score on level {1} in Casablanca, can you do better?";
                case City.Amman: return "[10229]{0} just beat your score on level {1} in Amman, can you do better?";
                // EasterBunnyIsland and BunnyIsland2022 share the "Easter Bunny Island" literal,
                // even though the member names differ.
                case City.EasterBunnyIsland:
                case City.BunnyIsland2022: return "[10392]{0} just beat your score on level {1} in Easter Bunny Island, can you do better?";
                case City.Bogota: return "[10472]{0} just beat your score on level {1} in Bogota, can you do better?";
                case City.Cannes: return "[10650]{0} just beat your score on level {1} in Cannes, can you do better?";
                case City.EnchantedBlossomValley:
                case City.EnchantedBlossomValley2021:
                case City.EnchantedBlossomValley2023: return "[10813]{0} just beat your score on level {1} in Enchanted Blossom Valley, can you do better?";
                case City.MidsummerMeadow: return "[10872]{0} just beat your score on level {1} in Midsummer Meadow, can you do better?";
                case City.Vancouver: return "[10959]{0} just beat your score on level {1} in Vancouver, can you do better?";
                // The bracketed number [11131] also heads the Route666 group's literal further
                // down, but the place text there differs. The two are separate literals, so
                // editing one leaves the other unchanged.
                case City.RoadTrip: return "[11131]{0} just beat your score on level {1} in Road Trip, can you do better?";
                case City.Boston: return "[11258]{0} just beat your score on level {1} in Boston, can you do better?";
                case City.SummerCamp:
                case City.SummerCamp2022:
                // Three SummerCamp values share this literal. The place text is written as one
                // word, exactly as it is returned.
                case City.SummerCamp2023: return "[11426]{0} just beat your score on level {1} in SummerCamp, can you do better?";
                case City.Lima: return "[11495]{0} just beat your score on level {1} in Lima, can you do better?";
                case City.Vladivostok: return "[11684]{0} just beat your score on level {1} in Vladivostok, can you do better?";
                case City.SantaFe: return "[12043]{0} just beat your score on level {1} in Santa Fe, can you do better?";
                // The place text is "Monsterville", not the member name. The same bracketed number
                // [12374] heads the Monsterville2_ and Monsterville2023 literal further down, with
                // a different place text.
                case City.Transilvania2: return "[12374]{0} just beat your score on level {1} in Monsterville, can you do better?";
                case City.AbuDhabi: return "[12221]{0} just beat your score on level {1} in Abu Dhabi, can you do better?";
                case City.Copenhagen: return "[12550]{0} just beat your score on level {1} in Copenhagen, can you do better?";
                // The number [12576] here also heads the SantaWorkshop2019_ and SantaWorkshop2023
                // literal, whose place text differs. A change to one string does not carry over to
                // the other.
                case City.NorthPole2: return "[12576]{0} just beat your score on level {1} in North Pole 2, can you do better?";
                case City.Melbourne: return "[12688]{0} just beat your score on level {1} in Melbourne, can you do better?";
                case City.Toronto: return "[12849]{0} just beat your score on level {1} in Toronto, can you do better?";
                case City.Miami: return "[13006]{0} just beat your score on level {1} in Miami, can you do better?";
                // The number [13130] is reused by SweetheartIsland2 and by the
                // SweetheartIsland2021/SweetheartIsland2024 group. Each has its own place text, so
                // three separate literals start with the same prefix.
                case City.SweetheartIsland: return "[13130]{0} just beat your score on level {1} in Sweetheart Island, can you do better?";
                case City.Beijing: return "[13201]{0} just beat your score on level {1} in Beijing Island, can you do better?";
                case City.SkiValley:
                case City.SkiValley2020:
                case City.SkiValley2021:
                case City.SkiValley2023:
                // Five SkiValley values fall through to this single return and get identical text.
                case City.SkiValley2024: return "[13323]{0} just beat your score on level {1} in Ski Valley, can you do better?";
                case City.Milan: return "[13393]{0} just beat your score on level {1} in Milan, can you do better?";
                case City.SerengetiSafari:
                case City.SerengetiSafari2021:
                case City.SerengetiSafari2022: 
                // All four SerengetiSafari values, from the base member through 2023, share this
                // literal.
                case City.SerengetiSafari2023: return "[13516]{0} just beat your score on level {1} in Serengeti Safari, can you do better?";
                case City.BuenosAires: return "[13589]{0} just beat your score on level {1} in Buenos Aires, can you do better?";
                case City.Kyoto: return "[13732]{0} just beat your score on level {1} in Kyoto, can you do better?";
                // The [13843] prefix also heads the GardenParty2, GardenParty2023 and
                // GardenParty2024 literal, which says "Garden Party2" instead.
                case City.GardenParty: return "[13843]{0} just beat your score on level {1} in Garden Party, can you do better?";
                case City.Johannesburg: return "[13931]{0} just beat your score on level {1} in Johannesburg, can you do better?";
                case City.BBQParty: return "[14187]{0} just beat your score on level {1} in BBQ Party, can you do better?";
                case City.Macau: return "[14075]{0} just beat your score on level {1} in Macau, can you do better?";
                case City.Dubrovnik: return "[14278]{0} just beat your score on level {1} in Dubrovnik, can you do better?";
                case City.SpaceCamp: return "[14388]{0} just beat your score on level {1} in Space Camp, can you do better?";
                case City.Nashville: return "[14458]{0} just beat your score on level {1} in Nashville, can you do better?";
                // MutableCity falls through to WeekendGetawayCity's return. Both reach the same
                // config lookup as the puzzle-event branch above, whatever IsPuzzleEventCity()
                // returns for them, so neither has a literal.
                case City.MutableCity:
                // As in the early branch, the config value is returned unchanged and any exception
                // from GetConfig propagates.
                case City.WeekendGetawayCity: return Match.ReskinnableCity.ReskinnableCityConfig.GetConfig(city).FacebookBeatByScoreMessage;
                case City.Florence: return "[14611]{0} just beat your score on level {1} in Florence, can you do better?";
                case City.Seattle: return "[14777]{0} just beat your score on level {1} in Seattle, can you do better?";
                // The number [14729] is shared with the ComicCon2019_ group below, whose place
                // text differs.
                case City.ComicCon: return "[14729]{0} just beat your score on level {1} in Comic Con, can you do better?";
                case City.SaoPaulo: return "[14896]{0} just beat your score on level {1} in Sao Paulo, can you do better?";
                case City.Reykjavik: return "[15053]{0} just beat your score on level {1} in Reykjavik, can you do better?";
                // Halloween2018 has its own case. Halloween2021 and Halloween2024 share the
                // [15180] prefix in a separate literal, and HalloweenTimeGated2024 has a third
                // one.
                case City.Halloween2018: return "[15180]{0} just beat your score on level {1} in Halloween2018, can you do better?";
                case City.Ulaanbaatar: return "[15251]{0} just beat your score on level {1} in Ulaanbaatar, can you do better?";
                case City.Chicago: return "[15400]{0} just beat your score on level {1} in Chicago, can you do better?";
                case City.Minsk: return "[15620]{0} just beat your score on level {1} in Minsk, can you do better?";
                case City.TheSweetShop:
                case City.TheSweetShop2021:
                // The three TheSweetShop values share this literal. Its bracketed number [15540]
                // is lower than the one in the Minsk case just above, in keeping with the unsorted
                // numbering.
                case City.TheSweetShop2023: return "[15540]{0} just beat your score on level {1} in The Sweet Shop, can you do better?";
                case City.Mumbai: return "[15743]{0} just beat your score on level {1} in Mumbai, can you do better?";
                case City.Luxembourg: return "[15898]{0} just beat your score on level {1} in Luxembourg, can you do better?";
                // The place text "Sweetheart Island2" keeps the member's digit. The prefix is the
                // same as for SweetheartIsland.
                case City.SweetheartIsland2: return "[13130]{0} just beat your score on level {1} in Sweetheart Island2, can you do better?";
                case City.PhnomPenh: return "[16061]{0} just beat your score on level {1} in Phnom Penh, can you do better?";
                case City.Chengdu: return "[16199]{0} just beat your score on level {1} in Chengdu, can you do better?";
                case City.Austin: return "[16354]{0} just beat your score on level {1} in Austin, can you do better?";
                case City.Novosibirsk: return "[16506]{0} just beat your score on level {1} in Novosibirsk, can you do better?";
                case City.GardenParty2:
                case City.GardenParty2023: 
                // Three GardenParty values fall through to this return. It shares the [13843]
                // prefix with the GardenParty case but reads "Garden Party2".
                case City.GardenParty2024: return "[13843]{0} just beat your score on level {1} in Garden Party2, can you do better?";
                case City.Merida: return "[16743]{0} just beat your score on level {1} in Merida, can you do better?";
                case City.Brisbane: return "[16887]{0} just beat your score on level {1} in Brisbane, can you do better?";
                case City.Route666:
                case City.Route66EventCity2021:
                case City.Route66EventCity2022:
                // Four values share this literal, and its place text is "Route666" even for the
                // Route66EventCity members. The prefix matches the RoadTrip case.
                case City.Route66EventCity2024: return "[11131]{0} just beat your score on level {1} in Route666, can you do better?";
                case City.Philadelphia: return "[17012]{0} just beat your score on level {1} in Philadelphia, can you do better?";
                case City.MoonLanding:
                case City.MoonLanding2023:
                // MoonLanding, MoonLanding2023 and MoonLanding2024 all get this text.
                case City.MoonLanding2024: return "[17174]{0} just beat your score on level {1} in Moon Landing, can you do better?";
                case City.Tashkent: return "[17224]{0} just beat your score on level {1} in Tashkent, can you do better?";
                case City.Nairobi: return "[17350]{0} just beat your score on level {1} in Nairobi, can you do better?";
                case City.ComicCon2019_:
                case City.ComicCon2022:
                // The place text keeps the member name's digits and trailing underscore ("Comic
                // Con2019_"). It is returned that way for ComicCon2022 and ComicCon2024 as well.
                case City.ComicCon2024: return "[14729]{0} just beat your score on level {1} in Comic Con2019_, can you do better?";
                case City.Hyderabad: return "[17495]{0} just beat your score on level {1} in Hyderabad, can you do better?";
                case City.Birthday5: return "[17621]{0} just beat your score on level {1} in Birthday5, can you do better?";
                case City.PanamaCity: return "[17659]{0} just beat your score on level {1} in Panama City, can you do better?";
                case City.Quebec: return "[17816]{0} just beat your score on level {1} in Quebec, can you do better?";
                case City.Monsterville2_:
                // Monsterville2_ and Monsterville2023 share this literal. Its prefix matches the
                // Transilvania2 case, whose place text is "Monsterville".
                case City.Monsterville2023: return "[12374]{0} just beat your score on level {1} in Monsterville2_, can you do better?";
                case City.Wellington: return "[17969]{0} just beat your score on level {1} in Wellington, can you do better?";
                case City.HarvestFestival2019:
                case City.HarvestFestivalTimegate2020:
                case City.HarvestFestivalTimegate2022:
                case City.HarvestFestivalTimegate2023:
                case City.HarvestFestivalTimegate2024:
                    // Five values, HarvestFestival2019 and four HarvestFestivalTimegate years,
                    // return this one literal. The return sits on its own line only for layout.
                    return "[18095]{0} just beat your score on level {1} in Harvest Festival2019, can you do better?";
                case City.Quito: return "[18143]{0} just beat your score on level {1} in Quito, can you do better?";
                case City.York: return "[18259]{0} just beat your score on level {1} in York, can you do better?";
                case City.SantaWorkshop2019_:
                // SantaWorkshop2022 is not part of this group. It has its own case further down
                // with a different number and place text.
                case City.SantaWorkshop2023: return "[12576]{0} just beat your score on level {1} in Santa Workshop2019_, can you do better?";
                case City.Anchorage: return "[18434]{0} just beat your score on level {1} in Anchorage, can you do better?";
                case City.Tallinn: return "[18435]{0} just beat your score on level {1} in Tallinn, can you do better?";
                case City.NewYearsEve2019:
                case City.NewYearsEve2020:
                // Three NewYearsEve values share this text. Any other NewYearsEve member in the
                // enum would need its own label here or it reaches the throw.
                case City.NewYearsEve2022: return "[18436]{0} just beat your score on level {1} in New Years Eve2019, can you do better?";
                case City.Alexandria: return "[18721]{0} just beat your score on level {1} in Alexandria, can you do better?";
                case City.ValentinesDay2020:
                case City.ValentinesDay2021:
                case City.ValentinesDay2023:
                    // ValentinesDay2020, 2021 and 2023 share this literal.
                    return "[18921]{0} just beat your score on level {1} in Valentines Day2020, can you do better?";
                case City.Madrid: return "[18922]{0} just beat your score on level {1} in Madrid, can you do better?";
                case City.InternationalWomensDay:
                // Only InternationalWomensDay and its 2021 value share this literal. The 2022,
                // 2023 and 2024 values each have a separate case with its own number and text.
                case City.InternationalWomensDay2021:return "[19069]{0} just beat your score on level {1} in International Womens Day, can you do better?";
                case City.KeyWest: return "[19111]{0} just beat your score on level {1} in Key West, can you do better?";
                case City.Kyiv: return "[19231]{0} just beat your score on level {1} in Kyiv, can you do better?";
                case City.EggHunt2020:
                case City.EggHunt2021:
                case City.EggHunt2023:
                // Four EggHunt values return the same text, whose place part reads "Egg Hunt2020"
                // for every one of them.
                case City.EggHunt2024: return "[19357]{0} just beat your score on level {1} in Egg Hunt2020, can you do better?";
                case City.Antananarivo: return "[19428]{0} just beat your score on level {1} in Antananarivo, can you do better?";
                case City.StLouis: return "[19577]{0} just beat your score on level {1} in St Louis, can you do better?";
                case City.PetMonth:
                case City.PetMonth2021:
                case City.PetMonth2022:
                case City.PetMonth2023:
                // All five PetMonth values share this literal.
                case City.PetMonth2024: return "[19703]{0} just beat your score on level {1} in Pet Month, can you do better?";
                case City.Valletta: return "[19775]{0} just beat your score on level {1} in Valletta, can you do better?";
                case City.Jakarta: return "[19917]{0} just beat your score on level {1} in Jakarta, can you do better?";
                case City.BBQParty2_:
                case City.BBQParty3_:
                case City.BBQParty2023:
                // Four BBQParty values fall through to this return. The prefix [14187] matches the
                // BBQParty case, while the place text here is "B B Q Party2_".
                case City.BBQParty2024: return "[14187]{0} just beat your score on level {1} in B B Q Party2_, can you do better?";
                case City.Santiago: return "[20043]{0} just beat your score on level {1} in Santiago, can you do better?";
                case City.StateFair:
                case City.StateFair2021:
                case City.StateFair2022:
                case City.StateFair2023:
                // All five StateFair values share this literal.
                case City.StateFair2024: return "[20160]{0} just beat your score on level {1} in State Fair, can you do better?";
                case City.Atlanta: return "[20202]{0} just beat your score on level {1} in Atlanta, can you do better?";
                case City.Oslo: return "[20352]{0} just beat your score on level {1} in Oslo, can you do better?";
                case City.Birthday6: return "[20466]{0} just beat your score on level {1} in Birthday6, can you do better?";
                case City.SpaceCamp2:
                case City.SpaceCamp2022:
                // This literal is character for character the same as the SpaceCamp case's, but it
                // is a separate string. Editing one does not change the other.
                case City.SpaceCamp2024: return "[14388]{0} just beat your score on level {1} in Space Camp, can you do better?";
                case City.Kazan: return "[20508]{0} just beat your score on level {1} in Kazan, can you do better?";
                case City.Salvador: return "[20654]{0} just beat your score on level {1} in Salvador, can you do better?";
                case City.HalloweenCandyFactory:
                case City.HalloweenCandyFactory2023:
                    // HalloweenCandyFactory and its 2023 value share this text, separate from
                    // every Halloween-numbered case.
                    return "[20779]{0} just beat your score on level {1} in Halloween Candy Factory, can you do better?";
                case City.Cardiff: return "[20877]{0} just beat your score on level {1} in Cardiff, can you do better?";
                case City.NizhnyNovgorod: return "[21014]{0} just beat your score on level {1} in Nizhny Novgorod, can you do better?";
                case City.ChristmasTreeContest:
                case City.ChristmasTreeContest2022:
                    // ChristmasTreeContest and ChristmasTreeContest2022 return this literal.
                    return "[21149]{0} just beat your score on level {1} in Christmas Tree Contest, can you do better?";
                case City.Minneapolis: return "[21245]{0} just beat your score on level {1} in Minneapolis, can you do better?";
                case City.PortLouis: return "[21358]{0} just beat your score on level {1} in Port Louis, can you do better?";
                case City.ChiangMai: return "[21478]{0} just beat your score on level {1} in Chiang Mai, can you do better?";
                case City.Edmonton: return "[21626]{0} just beat your score on level {1} in Edmonton, can you do better?";
                case City.Denver: return "[21742]{0} just beat your score on level {1} in Denver, can you do better?";
                case City.Pretoria: return "[21922]{0} just beat your score on level {1} in Pretoria, can you do better?";
                case City.Vilnius: return "[22043]{0} just beat your score on level {1} in Vilnius, can you do better?";
                case City.Brasilia: return "[22161]{0} just beat your score on level {1} in Brasilia, can you do better?";
                case City.DarEsSalaam: return "[22288]{0} just beat your score on level {1} in Dar Es Salaam, can you do better?";
                case City.Bucharest: return "[22404]{0} just beat your score on level {1} in Bucharest, can you do better?";
                case City.Zoo2021:
                case City.Zoo2022:
                // Zoo2021, Zoo2022 and Zoo2023 share this text, whose place part says "Zoo2021"
                // for all three.
                case City.Zoo2023: return "[22519]{0} just beat your score on level {1} in Zoo2021, can you do better?";
                case City.Durban: return "[22581]{0} just beat your score on level {1} in Durban, can you do better?";
                case City.LaPaz: return "[22736]{0} just beat your score on level {1} in La Paz, can you do better?";
                case City.BackToSchool2021:
                case City.BackToSchool2022:
                case City.BackToSchool2023:
                case City.BackToSchool2024:
                    // Four BackToSchool values share this literal.
                    return "[22862]{0} just beat your score on level {1} in Back To School2021, can you do better?";
                case City.Dallas: return "[22967]{0} just beat your score on level {1} in Dallas, can you do better?";
                case City.Birthday7: return "[22993]{0} just beat your score on level {1} in Birthday7, can you do better?";
                case City.Kampala: return "[23130]{0} just beat your score on level {1} in Kampala, can you do better?";
                case City.Perth: return "[23264]{0} just beat your score on level {1} in Perth, can you do better?";
                case City.Halloween2021:
                // Halloween2021 and Halloween2024 share this text. Its prefix matches the
                // Halloween2018 case, while the place text reads "Halloween2021".
                case City.Halloween2024: return "[15180]{0} just beat your score on level {1} in Halloween2021, can you do better?";
                case City.Warsaw: return "[23433]{0} just beat your score on level {1} in Warsaw, can you do better?";
                case City.HolidayBazar2021:
                case City.HolidayBazar2022:
                    // Both HolidayBazar values share this literal.
                    return "[23558]{0} just beat your score on level {1} in Holiday Bazar2021, can you do better?";
                case City.Houston: return "[23585]{0} just beat your score on level {1} in Houston, can you do better?";
                case City.Montevideo: return "[23707]{0} just beat your score on level {1} in Montevideo, can you do better?";
                case City.Calgary: return "[23820]{0} just beat your score on level {1} in Calgary, can you do better?";
                case City.Nutcracker2021: return "[23934]{0} just beat your score on level {1} in Nutcracker2021, can you do better?";
                case City.Zurich: return "[24059]{0} just beat your score on level {1} in Zurich, can you do better?";
                case City.SweetheartIsland2021:
                case City.SweetheartIsland2024:
                    // SweetheartIsland2021 and SweetheartIsland2024 share this text. It is the
                    // third literal to begin with [13130].
                    return "[13130]{0} just beat your score on level {1} in Sweetheart Island2021, can you do better?";
                case City.Monterrey: return "[24211]{0} just beat your score on level {1} in Monterrey, can you do better?";
                case City.Detroit: return "[24364]{0} just beat your score on level {1} in Detroit, can you do better?";
                case City.GqeberhaFormerPortElizabeth: return "[24483]{0} just beat your score on level {1} in Gqeberha Former Port Elizabeth, can you do better?";
                // This case is separate from the earlier InternationalWomensDay group and carries
                // its own number and text.
                case City.InternationalWomensDay2022: return "[24598]{0} just beat your score on level {1} in International Womens Day2022, can you do better?";
                case City.FoodFest2022:
                case City.FoodFest2023:
                    // FoodFest2022 and FoodFest2023 share this literal.
                    return "[24623]{0} just beat your score on level {1} in Food Fest2022, can you do better?";
                case City.Bratislava: return "[24708]{0} just beat your score on level {1} in Bratislava, can you do better?";
                case City.Cartagena: return "[24877]{0} just beat your score on level {1} in Cartagena, can you do better?";
                case City.JackAndTheBeanStalk2022:
                case City.JackAndTheBeanStalk2023:
                case City.JackAndTheBeanStalk2024:
                    // Three JackAndTheBeanStalk values share this literal.
                    return "[24992]{0} just beat your score on level {1} in Jack And The Bean Stalk2022, can you do better?";
                case City.Osaka: return "[25055]{0} just beat your score on level {1} in Osaka, can you do better?";
                case City.Albuquerque: return "[25177]{0} just beat your score on level {1} in Albuquerque, can you do better?";
                case City.Brussels: return "[25324]{0} just beat your score on level {1} in Brussels, can you do better?";
                case City.Birthday8: return "[25571]{0} just beat your score on level {1} in Birthday8, can you do better?";
                case City.Cusco: return "[25437]{0} just beat your score on level {1} in Cusco, can you do better?";
                case City.CreepyVillage2022:
                case City.CreepyVillage2024:
                    // CreepyVillage2022 and CreepyVillage2024 share this text.
                    return "[25722]{0} just beat your score on level {1} in Creepy Village2022, can you do better?";
                case City.Ljubljana: return "[24862]{0} just beat your score on level {1} in Ljubljana, can you do better?";
                case City.Portland: return "[25941]{0} just beat your score on level {1} in Portland, can you do better?";
                // This value has a literal of its own rather than joining the SantaWorkshop2019_
                // group above.
                case City.SantaWorkshop2022: return "[26082]{0} just beat your score on level {1} in Santa Workshop2022, can you do better?";
                case City.Washington: return "[26200]{0} just beat your score on level {1} in Washington, can you do better?";
                case City.Glasgow: return "[26323]{0} just beat your score on level {1} in Glasgow, can you do better?";
                case City.Yerevan: return "[26458]{0} just beat your score on level {1} in Yerevan, can you do better?";
                case City.InternationalWomensDay2023: return "[26893]{0} just beat your score on level {1} in International Womens Day2023, can you do better?";
                case City.Sapporo: return "[26918]{0} just beat your score on level {1} in Sapporo, can you do better?";
                case City.Nantes: return "[27200]{0} just beat your score on level {1} in Nantes, can you do better?";
                case City.Dakar: return "[27408]{0} just beat your score on level {1} in Dakar, can you do better?";
                case City.NaturalWondersOfTheWorld2023: return "[27524]{0} just beat your score on level {1} in Natural Wonders Of The World2023, can you do better?";
                case City.AlicesAdventuresInWonderland2023:
                case City.AlicesAdventuresInWonderland2024:
                    // Both AlicesAdventuresInWonderland values return this text.
                    return "[27550]{0} just beat your score on level {1} in Alices Adventures In Wonderland2023, can you do better?";
                case City.SanJose: return "[27646]{0} just beat your score on level {1} in San Jose, can you do better?";
                case City.ChildrensDay2023:
                case City.ChildrensDay2024:
                    // ChildrensDay2023 and ChildrensDay2024 share this literal.
                    return "[27896]{0} just beat your score on level {1} in Childrens Day2023, can you do better?";
                case City.Winnipeg: return "[27978]{0} just beat your score on level {1} in Winnipeg, can you do better?";
                case City.PortOfSpain: return "[28108]{0} just beat your score on level {1} in Port Of Spain, can you do better?";
                case City.GalapagosIslandExploration:
                case City.GalapagosIslandExploration2024:
                    // Both GalapagosIslandExploration values return this text.
                    return "[28227]{0} just beat your score on level {1} in Galapagos Island Exploration, can you do better?";
                case City.Phoenix: return "[28394]{0} just beat your score on level {1} in Phoenix, can you do better?";
                case City.EuroBikeTour: return "[28509]{0} just beat your score on level {1} in Euro Bike Tour, can you do better?";
                case City.WomensWorldCup: return "[28654]{0} just beat your score on level {1} in Womens World Cup, can you do better?";
                case City.Sacramento: return "[28682]{0} just beat your score on level {1} in Sacramento, can you do better?";
                case City.Lagos: return "[28937]{0} just beat your score on level {1} in Lagos, can you do better?";
                case City.Naples: return "[27402]{0} just beat your score on level {1} in Naples, can you do better?";
                case City.Birthday9: return "[29109]{0} just beat your score on level {1} in Birthday9, can you do better?";
                case City.Marseille: return "[29192]{0} just beat your score on level {1} in Marseille, can you do better?";
                case City.Oktoberfest2023:
                case City.Oktoberfest2024:
                    // Oktoberfest2023 and Oktoberfest2024 share this literal.
                    return "[29312]{0} just beat your score on level {1} in Oktoberfest2023, can you do better?";
                case City.AddisAbaba: return "[29407]{0} just beat your score on level {1} in Addis Ababa, can you do better?";
                case City.Memphis: return "[29565]{0} just beat your score on level {1} in Memphis, can you do better?";
                case City.OrientExpressTimeGate2023:
                case City.OrientExpressTimeGate2024:
                    // Both OrientExpressTimeGate values share this text.
                    return "[29812]{0} just beat your score on level {1} in Orient Express Time Gate2023, can you do better?";
                case City.Carson: return "[29867]{0} just beat your score on level {1} in Carson, can you do better?";
                case City.SouthHemiHolidays: return "[30071]{0} just beat your score on level {1} in South Hemi Holidays, can you do better?";
                case City.Taipei: return "[30154]{0} just beat your score on level {1} in Taipei, can you do better?";
                // The place text here, "Days Of Christmas2024", does not match the member name
                // word for word. Search by the text, not the name, when looking for this string.
                case City.TwelveDaysOfChristmas2024: return "[30268]{0} just beat your score on level {1} in Days Of Christmas2024, can you do better?";
                case City.SchoolFieldTrip2023:
                    return "[30324]{0} just beat your score on level {1} in School Field Trip2023, can you do better?";
                case City.Manaus: return "[30349]{0} just beat your score on level {1} in Manaus, can you do better?";
                case City.AncientWonders2023: return "[30464]{0} just beat your score on level {1} in Ancient Wonders2023, can you do better?";
                case City.Nassau: return "[30496]{0} just beat your score on level {1} in Nassau, can you do better?";
                case City.Yellowstone2024: return "[30637]{0} just beat your score on level {1} in Yellowstone2024, can you do better?";
                case City.Frankfurt: return "[30717]{0} just beat your score on level {1} in Frankfurt, can you do better?";
                case City.GummyOlympics: return "[30915]{0} just beat your score on level {1} in Gummy Olympics, can you do better?";
                case City.InternationalWomensDay2024: return "[30838]{0} just beat your score on level {1} in International Womens Day2024, can you do better?";
                case City.NaturalWondersOfTheWorld2024: return "[30933]{0} just beat your score on level {1} in Natural Wonders Of The World2024, can you do better?";
                case City.Islamabad: return "[30959]{0} just beat your score on level {1} in Islamabad, can you do better?";
                case City.NapaWineValley: return "[31073]{0} just beat your score on level {1} in Napa Wine Valley, can you do better?";
                case City.IcelandicVoyage: return "[31167]{0} just beat your score on level {1} in Icelandic Voyage, can you do better?";
                case City.Hiroshima: return "[31246]{0} just beat your score on level {1} in Hiroshima, can you do better?";
                case City.Bern: return "[31383]{0} just beat your score on level {1} in Bern, can you do better?";
                case City.MekongRiverVoyage: return "[31496]{0} just beat your score on level {1} in Mekong River Voyage, can you do better?";
                case City.Hamilton: return "[31530]{0} just beat your score on level {1} in Hamilton, can you do better?";
                case City.Aquarium2024: return "[31663]{0} just beat your score on level {1} in Aquarium2024, can you do better?";
                case City.Zagreb: return "[31695]{0} just beat your score on level {1} in Zagreb, can you do better?";
                case City.Belem: return "[31875]{0} just beat your score on level {1} in Belem, can you do better?";
                // This value has its own case rather than falling through to MidsummerMeadow. It
                // keeps that case's [10872] prefix with a different place text.
                case City.MidsummerMeadow2024: return "[10872]{0} just beat your score on level {1} in Midsummer Meadow2024, can you do better?";
                case City.AroundtheWorldin80Days2024: return "[32004]{0} just beat your score on level {1} in Aroundthe Worldin80 Days2024, can you do better?";
                case City.SantoDomingo: return "[32065]{0} just beat your score on level {1} in Santo Domingo, can you do better?";
                case City.SilkRoad2024: return "[32039]{0} just beat your score on level {1} in Silk Road2024, can you do better?";
                case City.Bengaluru: return "[32245]{0} just beat your score on level {1} in Bengaluru, can you do better?";
                case City.HonoringAncestors2024: return "[32367]{0} just beat your score on level {1} in Honoring Ancestors2024, can you do better?";
                case City.Cryptids2024: return "[32396]{0} just beat your score on level {1} in Cryptids2024, can you do better?";
                case City.Helsinki: return "[32499]{0} just beat your score on level {1} in Helsinki, can you do better?";
                case City.Birthday10: return "[32428]{0} just beat your score on level {1} in Birthday10, can you do better?";
                case City.Ottawa: return "[32625]{0} just beat your score on level {1} in Ottawa, can you do better?";
                // This value has its own literal and is not grouped with Halloween2021 and
                // Halloween2024.
                case City.HalloweenTimeGated2024: return "[32753]{0} just beat your score on level {1} in Halloween Time Gated2024, can you do better?";
                case City.Geneva: return "[32778]{0} just beat your score on level {1} in Geneva, can you do better?";
                case City.OdysseyTimeGated2024: return "[32892]{0} just beat your score on level {1} in Odyssey Time Gated2024, can you do better?";
                case City.Asuncion: return "[32922]{0} just beat your score on level {1} in Asuncion, can you do better?";
                // This is the last case. A new literal case goes inside this switch, and a City
                // value that matches no label leaves the switch without returning.
                case City.Thanksgiving2024: return "[33036]{0} just beat your score on level {1} in Thanksgiving2024, can you do better?";
                
            }
            // There is no default label, so this line is reached for any City value that matches
            // no case and did not take the puzzle-event branch. That includes an integer cast to
            // City that matches no member. The exception is built from the city, so the value that
            // failed goes with it.
            throw new NotImplementedForCityException(city);
        }
    }
}
