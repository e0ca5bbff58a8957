/*
 * Maps each City value to one CityConfigLight object held in a public static readonly field, for
 * code that needs a city's seven-integer row. Get first sends every city for which
 * IsPuzzleEventCity() returns true to the shared PuzzleCityConfig. It then resolves the rest
 * through a switch with one direct return per city, and throws for a value with no case. The
 * fields are built once, when the class is initialized, so repeated calls for a city return the
 * same reference. The sixth constructor argument forms a running total across part of the table,
 * so the literal values in different rows depend on one another.
 */
namespace Match
{
	/// <summary>
	/// The class holds no state besides the field references. C# fixes those references once the
	/// static initializers have run, so they cannot be swapped later. Whether the CityConfigLight
	/// objects themselves can be changed is decided by that type, not here.
	/// </summary>
	public static class CityConfigsLight
	{
		/// <summary>
		/// The result is always one of the fields below and never a newly built object. Two calls
		/// with the same city give the same reference. Cities whose rows have identical arguments
		/// still get distinct objects, because each field calls the constructor separately. There
		/// is no dictionary or cache to keep in step with the fields, only the case list.
		/// </summary>
		public static CityConfigLight Get(City city)
		{
			// This check runs before the switch. For any city where it returns true, the switch is
			// skipped and that city's own case, if it has one, is never reached. Changing which
			// cities IsPuzzleEventCity accepts therefore changes what Get returns for them,
			// whatever their case below says.
			if (city.IsPuzzleEventCity())
			{
				// PuzzleCityConfig is constructed with seven zeros, so every city that passes the
				// check above receives that one all-zero object.
				return PuzzleCityConfig;
			}
			// C# rejects duplicate case labels, so each City value maps to at most one field. Each
			// case returns at once, so nothing falls through from one city to the next. The order
			// of cases has no effect on which row is returned; here it follows the order in which
			// the fields are declared.
			switch (city)
			{
				// Sydney heads the running total. Its sixth argument is 0 and its seventh is 120,
				// which becomes Tokyo's sixth argument (0 + 120 = 120).
				case City.Sydney: return SydneyConfig;
				case City.Tokyo: return TokyoConfig;
				case City.SanFrancisco: return SanFranciscoConfig;
				// New York's row is the only one in the running total whose seventh argument is
				// 150 rather than 120. That is why Paris's sixth argument is 510 (360 + 150) and
				// not 480.
				case City.NewYork: return NewYorkConfig;
				case City.Paris: return ParisConfig;
				case City.London: return LondonConfig;
				case City.Rome: return RomeConfig;
				case City.Berlin: return BerlinConfig;
				case City.NewOrleans: return NewOrleansConfig;
				case City.Barcelona: return BarcelonaConfig;
				case City.Shanghai: return ShanghaiConfig;
				case City.LosAngeles: return LosAngelesConfig;
				case City.Seoul: return SeoulConfig;
				case City.Havana: return HavanaConfig;
				case City.RioDeJaneiro: return RioDeJaneiroConfig;
				case City.SaintPetersburg: return SaintPetersburgConfig;
				case City.MexicoCity: return MexicoCityConfig;
				case City.CapeTown: return CapeTownConfig;
				case City.Budapest: return BudapestConfig;
				case City.Tahiti: return TahitiConfig;
				case City.Cairo: return CairoConfig;
				case City.Dubai: return DubaiConfig;
				case City.Marrakech: return MarrakechConfig;
				case City.Bangkok: return BangkokConfig;
				case City.Istanbul: return IstanbulConfig;
				case City.Athens: return AthensConfig;
				case City.Amsterdam: return AmsterdamConfig;
				case City.Hawaii: return HawaiiConfig;
				case City.HongKong: return HongKongConfig;
				case City.Singapore: return SingaporeConfig;
				case City.NewDelhi: return NewDelhiConfig;
				case City.Prague: return PragueConfig;
				case City.Venice: return VeniceConfig;
				case City.Moscow: return MoscowConfig;
				case City.Monaco: return MonacoConfig;
				case City.Queenstown: return QueenstownConfig;
				case City.Manila: return ManilaConfig;
				case City.Montreal: return MontrealConfig;
				case City.Edinburgh: return EdinburghConfig;
				case City.Maldives: return MaldivesConfig;
				case City.Vienna: return ViennaConfig;
				// Transilvania is the first case whose row has a sixth argument of 0 after Sydney.
				// Such rows stand outside the running total: the next case in the total,
				// Kathmandu, continues from Vienna (4830 + 120 = 4950).
				case City.Transilvania: return TransilvaniaConfig;
				case City.NorthPole: return NorthPoleConfig;
				case City.Kathmandu: return KathmanduConfig;
				case City.Munich: return MunichConfig;
				case City.KualaLumpur: return KualaLumpurConfig;
				case City.SiemReap: return SiemReapConfig;
				case City.Hanoi: return HanoiConfig;
				case City.Lisbon: return LisbonConfig;
				case City.Cancun: return CancunConfig;
				case City.Stockholm: return StockholmConfig;
				case City.Everest: return EverestConfig;
				case City.Dublin: return DublinConfig;
				case City.EmeraldGrove: return EmeraldGroveConfig;
				case City.Casablanca: return CasablancaConfig;
				case City.Amman: return AmmanConfig;
				case City.EasterBunnyIsland: return EasterBunnyIslandConfig;
				case City.Bogota: return BogotaConfig;
				case City.Cannes: return CannesConfig;
				case City.EnchantedBlossomValley: return EnchantedBlossomValleyConfig;
				case City.MidsummerMeadow: return MidsummerMeadowConfig;
				case City.Vancouver: return VancouverConfig;
				case City.RoadTrip: return RoadTripConfig;
				case City.Boston: return BostonConfig;
				case City.SummerCamp: return SummerCampConfig;
				case City.Lima: return LimaConfig;
				case City.Vladivostok: return VladivostokConfig;
				// PowerUps maps to one of the eight rows whose seven arguments are all zero.
				case City.PowerUps: return PowerUpsConfig;
				case City.Transilvania2: return Transilvania2Config;
				case City.SantaFe: return SantaFeConfig;
				case City.AbuDhabi: return AbuDhabiConfig;
				case City.Copenhagen: return CopenhagenConfig;
				case City.NorthPole2: return NorthPole2Config;
				case City.HardEverest: return HardEverestConfig;
				case City.Melbourne: return MelbourneConfig;
				case City.Toronto: return TorontoConfig;
				case City.Miami: return MiamiConfig;
				case City.SweetheartIsland: return SweetheartIslandConfig;
				case City.Beijing: return BeijingConfig;
				case City.SkiValley: return SkiValleyConfig;
				case City.Milan: return MilanConfig;
				case City.SerengetiSafari: return SerengetiSafariConfig;
				case City.BuenosAires: return BuenosAiresConfig;
				case City.BigBarrierReef: return BigBarrierReefConfig;
				case City.Kyoto: return KyotoConfig;
				case City.GardenParty: return GardenPartyConfig;
				case City.Johannesburg: return JohannesburgConfig;
				case City.BBQParty: return BBQPartyConfig;
				case City.Macau: return MacauConfig;
				case City.Dubrovnik: return DubrovnikConfig;
				case City.SpaceCamp: return SpaceCampConfig;
				case City.Nashville: return NashvilleConfig;
				// MutableCity's row has -1 as its seventh argument. Get passes it through
				// unchanged, since nothing in this class checks the values it returns.
				case City.MutableCity: return MutableCityConfig;
				case City.Florence: return FlorenceConfig;
				case City.Seattle: return SeattleConfig;
				case City.ComicCon: return ComicConConfig;
				case City.SaoPaulo: return SaoPauloConfig;
				case City.Reykjavik: return ReykjavikConfig;
				case City.Halloween2018: return Halloween2018Config;
				case City.Ulaanbaatar: return UlaanbaatarConfig;
				case City.Chicago: return ChicagoConfig;
				case City.Minsk: return MinskConfig;
				case City.TheSweetShop: return TheSweetShopConfig;
				case City.Yucatan: return YucatanConfig;
				case City.Mumbai: return MumbaiConfig;
				case City.Luxembourg: return LuxembourgConfig;
				case City.SweetheartIsland2: return SweetheartIsland2Config;
				case City.PhnomPenh: return PhnomPenhConfig;
				case City.Chengdu: return ChengduConfig;
				case City.Austin: return AustinConfig;
				case City.Novosibirsk: return NovosibirskConfig;
				case City.GardenParty2: return GardenParty2Config;
				case City.Merida: return MeridaConfig;
				case City.Brisbane: return BrisbaneConfig;
				case City.Route666: return Route666Config;
				case City.Philadelphia: return PhiladelphiaConfig;
				case City.MoonLanding: return MoonLandingConfig;
				case City.Tashkent: return TashkentConfig;
				case City.Nairobi: return NairobiConfig;
				// Enum members with a trailing underscore, such as ComicCon2019_, are matched
				// exactly as spelled. The matching field carries the same spelling with Config
				// appended. Only this case line links the enum member to its field.
				case City.ComicCon2019_: return ComicCon2019_Config;
				case City.Hyderabad: return HyderabadConfig;
				case City.Birthday5: return Birthday5Config;
				case City.PanamaCity: return PanamaCityConfig;
				case City.Quebec: return QuebecConfig;
				case City.Monsterville2_: return Monsterville2_Config;
				case City.Wellington: return WellingtonConfig;
				case City.HarvestFestival2019: return HarvestFestival2019Config;
				case City.Quito: return QuitoConfig;
				case City.York: return YorkConfig;
				case City.SantaWorkshop2019_: return SantaWorkshop2019_Config;
				case City.Anchorage: return AnchorageConfig;
				case City.Tallinn: return TallinnConfig;
				case City.NewYearsEve2019: return NewYearsEve2019Config;
				case City.Alexandria: return AlexandriaConfig;
				case City.ValentinesDay2020: return ValentinesDay2020Config;
				case City.Madrid: return MadridConfig;
				case City.InternationalWomensDay: return InternationalWomensDayConfig;
				case City.KeyWest: return KeyWestConfig;
				case City.Kyiv: return KyivConfig;
				case City.EggHunt2020: return EggHunt2020Config;
				case City.WeekendGetawayCity: return WeekendGetawayCityConfig;
				case City.Antananarivo: return AntananarivoConfig;
				case City.StLouis: return StLouisConfig;
				case City.PetMonth: return PetMonthConfig;
				case City.Valletta: return VallettaConfig;
				case City.Jakarta: return JakartaConfig;
				case City.BBQParty2_: return BBQParty2_Config;
				case City.Santiago: return SantiagoConfig;
				case City.StateFair: return StateFairConfig;
				case City.Atlanta: return AtlantaConfig;
				case City.Oslo: return OsloConfig;
				case City.Birthday6: return Birthday6Config;
				case City.SpaceCamp2: return SpaceCamp2Config;
				case City.Kazan: return KazanConfig;
				case City.Salvador: return SalvadorConfig;
				case City.HalloweenCandyFactory: return HalloweenCandyFactoryConfig;
				case City.Cardiff: return CardiffConfig;
				case City.HarvestFestivalTimegate2020: return HarvestFestivalTimegate2020Config;
				case City.NizhnyNovgorod: return NizhnyNovgorodConfig;
				case City.ChristmasTreeContest: return ChristmasTreeContestConfig;
				case City.Minneapolis: return MinneapolisConfig;
				case City.NewYearsEve2020: return NewYearsEve2020Config;
				case City.PortLouis: return PortLouisConfig;
				case City.SkiValley2020: return SkiValley2020Config;
				case City.ChiangMai: return ChiangMaiConfig;
				case City.Edmonton: return EdmontonConfig;
				case City.ValentinesDay2021: return ValentinesDay2021Config;
				case City.InternationalWomensDay2021: return InternationalWomensDay2021Config;
				case City.Denver: return DenverConfig;
				case City.EoCTournament: return EoCTournamentConfig;
				case City.EmeraldGrove2021: return EmeraldGrove2021Config;
				case City.Pretoria: return PretoriaConfig;
				case City.EggHunt2021: return EggHunt2021Config;
				case City.SerengetiSafari2021: return SerengetiSafari2021Config;
				case City.PetMonth2021: return PetMonth2021Config;
				case City.Vilnius: return VilniusConfig;
				case City.EnchantedBlossomValley2021: return EnchantedBlossomValley2021Config;
				case City.Brasilia: return BrasiliaConfig;
				case City.StateFair2021: return StateFair2021Config;
				case City.DarEsSalaam: return DarEsSalaamConfig;
				case City.Route66EventCity2021: return Route66EventCity2021Config;
				case City.Bucharest: return BucharestConfig;
				case City.Zoo2021: return Zoo2021Config;
				// City.PuzzleCity returns PuzzleCityConfig through its own case as well as through
				// the early check. It gets the same object whichever path it takes.
				case City.PuzzleCity: return PuzzleCityConfig;
				case City.Durban: return DurbanConfig;
				case City.LaPaz: return LaPazConfig;
				case City.BackToSchool2021: return BackToSchool2021Config;
				case City.Dallas: return DallasConfig;
				case City.Birthday7: return Birthday7Config;
				case City.Kampala: return KampalaConfig;
				case City.Perth: return PerthConfig;
				case City.Halloween2021: return Halloween2021Config;
				case City.Warsaw: return WarsawConfig;
				case City.HolidayBazar2021: return HolidayBazar2021Config;
				case City.Houston: return HoustonConfig;
				case City.Montevideo: return MontevideoConfig;
				case City.TheSweetShop2021: return TheSweetShop2021Config;
				case City.Calgary: return CalgaryConfig;
				case City.Nutcracker2021: return Nutcracker2021Config;
				case City.Zurich: return ZurichConfig;
				case City.SkiValley2021: return SkiValley2021Config;
				case City.SweetheartIsland2021: return SweetheartIsland2021Config;
				case City.Monterrey: return MonterreyConfig;
				case City.Detroit: return DetroitConfig;
				case City.GqeberhaFormerPortElizabeth: return GqeberhaFormerPortElizabethConfig;
				case City.InternationalWomensDay2022: return InternationalWomensDay2022Config;
				case City.FoodFest2022: return FoodFest2022Config;
				case City.Bratislava: return BratislavaConfig;
				case City.BunnyIsland2022: return BunnyIsland2022Config;
				case City.PetMonth2022: return PetMonth2022Config;
				case City.BBQParty3_: return BBQParty3_Config;
				case City.Route66EventCity2022: return Route66EventCity2022Config;
				case City.SpaceCamp2022: return SpaceCamp2022Config;
				case City.StateFair2022: return StateFair2022Config;
				case City.SerengetiSafari2022: return SerengetiSafari2022Config;
				case City.Cartagena: return CartagenaConfig;
				case City.ComicCon2022: return ComicCon2022Config;
				case City.Osaka: return OsakaConfig;
				case City.SummerCamp2022: return SummerCamp2022Config;
				case City.BackToSchool2022: return BackToSchool2022Config;
				case City.Albuquerque: return AlbuquerqueConfig;
				case City.Brussels: return BrusselsConfig;
				case City.Zoo2022: return Zoo2022Config;
				case City.Birthday8: return Birthday8Config;
				case City.Cusco: return CuscoConfig;
				case City.CreepyVillage2022: return CreepyVillage2022Config;
				case City.JackAndTheBeanStalk2022: return JackAndTheBeanStalk2022Config;
				case City.Ljubljana: return LjubljanaConfig;
				case City.HarvestFestivalTimegate2022: return HarvestFestivalTimegate2022Config;
				case City.Portland: return PortlandConfig;
				case City.HolidayBazar2022: return HolidayBazar2022Config;
				case City.ChristmasTreeContest2022: return ChristmasTreeContest2022Config;
				case City.SantaWorkshop2022: return SantaWorkshop2022Config;
				case City.NewYearsEve2022: return NewYearsEve2022Config;
				case City.Washington: return WashingtonConfig;
				case City.SkiValley2023: return SkiValley2023Config;
				case City.Glasgow: return GlasgowConfig;
				case City.ValentinesDay2023: return ValentinesDay2023Config;
				case City.Yerevan: return YerevanConfig;
				case City.BuildYourIsland: return BuildYourIslandConfig;
				case City.EmeraldGrove2023: return EmeraldGrove2023Config;
				case City.InternationalWomensDay2023: return InternationalWomensDay2023Config;
				case City.Sapporo: return SapporoConfig;
				case City.EggHunt2023: return EggHunt2023Config;
				case City.EnchantedBlossomValley2023: return EnchantedBlossomValley2023Config;
				case City.Nantes: return NantesConfig;
				case City.Dakar: return DakarConfig;
				case City.NaturalWondersOfTheWorld2023: return NaturalWondersOfTheWorld2023Config;
				case City.AlicesAdventuresInWonderland2023: return AlicesAdventuresInWonderland2023Config;
				case City.GardenParty2023: return GardenParty2023Config;
				case City.FoodFest2023: return FoodFest2023Config;
				case City.SanJose: return SanJoseConfig;
				case City.StateFair2023: return StateFair2023Config;
				case City.ChildrensDay2023: return ChildrensDay2023Config;
				case City.Winnipeg: return WinnipegConfig;
				case City.BBQParty2023: return BBQParty2023Config;
				case City.PortOfSpain: return PortOfSpainConfig;
				case City.GalapagosIslandExploration: return GalapagosIslandExplorationConfig;
				case City.MoonLanding2023: return MoonLanding2023Config;
				case City.Phoenix: return PhoenixConfig;
				case City.EuroBikeTour: return EuroBikeTourConfig;
				case City.SummerCamp2023: return SummerCamp2023Config;
				case City.WomensWorldCup: return WomensWorldCupConfig;
				case City.Sacramento: return SacramentoConfig;
				case City.PetMonth2023: return PetMonth2023Config;
				case City.BackToSchool2023: return BackToSchool2023Config;
				case City.Lagos: return LagosConfig;
				case City.Zoo2023: return Zoo2023Config;
				case City.Naples: return NaplesConfig;
				case City.Birthday9: return Birthday9Config;
				case City.Monsterville2023: return Monsterville2023Config;
				case City.Marseille: return MarseilleConfig;
				case City.Oktoberfest2023: return Oktoberfest2023Config;
				case City.HalloweenCandyFactory2023: return HalloweenCandyFactory2023Config;
				case City.AddisAbaba: return AddisAbabaConfig;
				case City.HarvestFestivalTimegate2023: return HarvestFestivalTimegate2023Config;
				case City.Memphis: return MemphisConfig;
				case City.JackAndTheBeanStalk2023: return JackAndTheBeanStalk2023Config;
				case City.OrientExpressTimeGate2023: return OrientExpressTimeGate2023Config;
				case City.TheSweetShop2023: return TheSweetShop2023Config;
				case City.Carson: return CarsonConfig;
				case City.SantaWorkshop2023: return SantaWorkshop2023Config;
				case City.SouthHemiHolidays: return SouthHemiHolidaysConfig;
				case City.Taipei: return TaipeiConfig;
				case City.TwelveDaysOfChristmas2024: return TwelveDaysOfChristmas2024Config;
				case City.SkiValley2024: return SkiValley2024Config;
				case City.SerengetiSafari2023: return SerengetiSafari2023Config;
				case City.SchoolFieldTrip2023: return SchoolFieldTrip2023Config;
				case City.Manaus: return ManausConfig;
				case City.AncientWonders2023: return AncientWonders2023Config;
				case City.SweetheartIsland2024: return SweetheartIsland2024Config;
				case City.Nassau: return NassauConfig;
				case City.Yellowstone2024: return Yellowstone2024Config;
				case City.GalapagosIslandExploration2024: return GalapagosIslandExploration2024Config;
				case City.SpaceCamp2024: return SpaceCamp2024Config;
				case City.Frankfurt: return FrankfurtConfig;
				case City.GummyOlympics: return GummyOlympicsConfig;
				case City.InternationalWomensDay2024: return InternationalWomensDay2024Config;
				case City.NaturalWondersOfTheWorld2024: return NaturalWondersOfTheWorld2024Config;
				case City.EggHunt2024: return EggHunt2024Config;
				case City.Islamabad: return IslamabadConfig;
				case City.NapaWineValley: return NapaWineValleyConfig;
				case City.IcelandicVoyage: return IcelandicVoyageConfig;
				case City.Hiroshima: return HiroshimaConfig;
				case City.GardenParty2024: return GardenParty2024Config;
				case City.Bern: return BernConfig;
				case City.MekongRiverVoyage: return MekongRiverVoyageConfig;
				case City.PetMonth2024: return PetMonth2024Config;
				case City.AlicesAdventuresInWonderland2024: return AlicesAdventuresInWonderland2024Config;
				case City.Hamilton: return HamiltonConfig;
				case City.Aquarium2024: return Aquarium2024Config;
				case City.ChildrensDay2024: return ChildrensDay2024Config;
				case City.Zagreb: return ZagrebConfig;
				case City.Route66EventCity2024: return Route66EventCity2024Config;
				case City.BBQParty2024: return BBQParty2024Config;
				case City.MoonLanding2024: return MoonLanding2024Config;
				case City.Belem: return BelemConfig;
				case City.MidsummerMeadow2024: return MidsummerMeadow2024Config;
				case City.AroundtheWorldin80Days2024: return AroundtheWorldin80Days2024Config;
				case City.ComicCon2024: return ComicCon2024Config;
				case City.SantoDomingo: return SantoDomingoConfig;
				case City.SilkRoad2024: return SilkRoad2024Config;
				case City.StateFair2024: return StateFair2024Config;
				case City.BackToSchool2024: return BackToSchool2024Config;
				case City.Bengaluru: return BengaluruConfig;
				case City.HonoringAncestors2024: return HonoringAncestors2024Config;
				case City.OrientExpressTimeGate2024: return OrientExpressTimeGate2024Config;
				case City.Cryptids2024: return Cryptids2024Config;
				case City.Helsinki: return HelsinkiConfig;
				case City.Birthday10: return Birthday10Config;
				case City.Halloween2024: return Halloween2024Config;
				case City.Oktoberfest2024: return Oktoberfest2024Config;
				case City.Ottawa: return OttawaConfig;
				case City.CreepyVillage2024: return CreepyVillage2024Config;
				case City.HalloweenTimeGated2024: return HalloweenTimeGated2024Config;
				case City.Geneva: return GenevaConfig;
				case City.OdysseyTimeGated2024: return OdysseyTimeGated2024Config;
				case City.JackAndTheBeanStalk2024: return JackAndTheBeanStalk2024Config;
				case City.HarvestFestivalTimegate2024: return HarvestFestivalTimegate2024Config;
				case City.Asuncion: return AsuncionConfig;
				// This is the last case. Any City value not listed above reaches the throw below
				// unless the puzzle check caught it first. That includes an integer cast to City
				// that matches no defined member.
				case City.Thanksgiving2024: return Thanksgiving2024Config;
			}
			// A caller that passes an unmapped city gets this plain System.Exception, never null
			// or a default row. The message holds only fixed text naming a generation step to run,
			// so the city that failed must be found from the call site.
			throw new System.Exception("Run 'Generate CityConfigsLight' in Citrus");
		}

		/// <summary>
		/// Every row passes seven integers to CityConfigLight in the same positional order. Nothing
		/// in this class names those positions, so they must be read against that constructor's
		/// parameter list. The values are literals: nothing here computes or checks the running
		/// total, so editing one sixth argument does not shift any later row.
		/// </summary>
		public static readonly CityConfigLight SydneyConfig = new CityConfigLight(21, 13, 6, 6, 0, 0, 120);
		/// <summary>
		/// Tokyo's sixth argument is 120, that is Sydney's 0 + 120. Sydney, Tokyo, San Francisco
		/// and New York each have different first five arguments, unlike the uniform block that
		/// follows.
		/// </summary>
		public static readonly CityConfigLight TokyoConfig = new CityConfigLight(21, 12, 5, 3, 3, 120, 120);
		/// <summary>
		/// San Francisco's sixth argument is 240, from Tokyo's 120 + 120. In this row the fourth
		/// argument (5) exceeds the third (3), while Tokyo's row has 5 and 3 the other way round.
		/// </summary>
		public static readonly CityConfigLight SanFranciscoConfig = new CityConfigLight(19, 12, 3, 5, 3, 240, 120);
		/// <summary>
		/// New York is the only row in the running total with a seventh argument other than 120.
		/// Its 150 is what moves every later sixth argument onto values ending in 30 or 90 instead
		/// of multiples of 120. For example, Paris gets 510, and Dallas gets 14910 = 120 × 124 +
		/// 30.
		/// </summary>
		public static readonly CityConfigLight NewYorkConfig = new CityConfigLight(19, 15, 2, 14, 11, 360, 150);
		/// <summary>
		/// From Paris through Vienna, and again from Kathmandu through Copenhagen, every row in the
		/// running total uses 20, 12, 2, 10 as its first four arguments. Within that stretch only
		/// the fifth argument and the sixth vary.
		/// </summary>
		public static readonly CityConfigLight ParisConfig = new CityConfigLight(20, 12, 2, 10, 5, 510, 120);
		public static readonly CityConfigLight LondonConfig = new CityConfigLight(20, 12, 2, 10, 6, 630, 120);
		public static readonly CityConfigLight RomeConfig = new CityConfigLight(20, 12, 2, 10, 6, 750, 120);
		public static readonly CityConfigLight BerlinConfig = new CityConfigLight(20, 12, 2, 10, 5, 870, 120);
		public static readonly CityConfigLight NewOrleansConfig = new CityConfigLight(20, 12, 2, 10, 6, 990, 120);
		public static readonly CityConfigLight BarcelonaConfig = new CityConfigLight(20, 12, 2, 10, 4, 1110, 120);
		/// <summary>
		/// Shanghai's fifth argument is 7, the highest fifth argument in the 20, 12, 2, 10 block.
		/// From Barcelona onward the rows in that block settle on 4.
		/// </summary>
		public static readonly CityConfigLight ShanghaiConfig = new CityConfigLight(20, 12, 2, 10, 7, 1230, 120);
		public static readonly CityConfigLight LosAngelesConfig = new CityConfigLight(20, 12, 2, 10, 4, 1350, 120);
		public static readonly CityConfigLight SeoulConfig = new CityConfigLight(20, 12, 2, 10, 4, 1470, 120);
		public static readonly CityConfigLight HavanaConfig = new CityConfigLight(20, 12, 2, 10, 4, 1590, 120);
		public static readonly CityConfigLight RioDeJaneiroConfig = new CityConfigLight(20, 12, 2, 10, 4, 1710, 120);
		public static readonly CityConfigLight SaintPetersburgConfig = new CityConfigLight(20, 12, 2, 10, 4, 1830, 120);
		public static readonly CityConfigLight MexicoCityConfig = new CityConfigLight(20, 12, 2, 10, 4, 1950, 120);
		public static readonly CityConfigLight CapeTownConfig = new CityConfigLight(20, 12, 2, 10, 4, 2070, 120);
		public static readonly CityConfigLight BudapestConfig = new CityConfigLight(20, 12, 2, 10, 4, 2190, 120);
		public static readonly CityConfigLight TahitiConfig = new CityConfigLight(20, 12, 2, 10, 4, 2310, 120);
		public static readonly CityConfigLight CairoConfig = new CityConfigLight(20, 12, 2, 10, 4, 2430, 120);
		public static readonly CityConfigLight DubaiConfig = new CityConfigLight(20, 12, 2, 10, 4, 2550, 120);
		public static readonly CityConfigLight MarrakechConfig = new CityConfigLight(20, 12, 2, 10, 4, 2670, 120);
		public static readonly CityConfigLight BangkokConfig = new CityConfigLight(20, 12, 2, 10, 4, 2790, 120);
		public static readonly CityConfigLight IstanbulConfig = new CityConfigLight(20, 12, 2, 10, 4, 2910, 120);
		public static readonly CityConfigLight AthensConfig = new CityConfigLight(20, 12, 2, 10, 4, 3030, 120);
		public static readonly CityConfigLight AmsterdamConfig = new CityConfigLight(20, 12, 2, 10, 4, 3150, 120);
		public static readonly CityConfigLight HawaiiConfig = new CityConfigLight(20, 12, 2, 10, 4, 3270, 120);
		public static readonly CityConfigLight HongKongConfig = new CityConfigLight(20, 12, 2, 10, 4, 3390, 120);
		public static readonly CityConfigLight SingaporeConfig = new CityConfigLight(20, 12, 2, 10, 4, 3510, 120);
		public static readonly CityConfigLight NewDelhiConfig = new CityConfigLight(20, 12, 2, 10, 4, 3630, 120);
		public static readonly CityConfigLight PragueConfig = new CityConfigLight(20, 12, 2, 10, 4, 3750, 120);
		public static readonly CityConfigLight VeniceConfig = new CityConfigLight(20, 12, 2, 10, 4, 3870, 120);
		public static readonly CityConfigLight MoscowConfig = new CityConfigLight(20, 12, 2, 10, 4, 3990, 120);
		public static readonly CityConfigLight MonacoConfig = new CityConfigLight(20, 12, 2, 10, 4, 4110, 120);
		public static readonly CityConfigLight QueenstownConfig = new CityConfigLight(20, 12, 2, 10, 4, 4230, 120);
		public static readonly CityConfigLight ManilaConfig = new CityConfigLight(20, 12, 2, 10, 4, 4350, 120);
		public static readonly CityConfigLight MontrealConfig = new CityConfigLight(20, 12, 2, 10, 4, 4470, 120);
		public static readonly CityConfigLight EdinburghConfig = new CityConfigLight(20, 12, 2, 10, 4, 4590, 120);
		public static readonly CityConfigLight MaldivesConfig = new CityConfigLight(20, 12, 2, 10, 4, 4710, 120);
		/// <summary>
		/// Vienna closes the first unbroken stretch of the running total at 4830. The two rows that
		/// follow sit outside it, so the total resumes at Kathmandu.
		/// </summary>
		public static readonly CityConfigLight ViennaConfig = new CityConfigLight(20, 12, 2, 10, 4, 4830, 120);
		/// <summary>
		/// This row is outside the running total because its sixth argument is 0. Its seventh
		/// argument (60) is therefore never added to anyone's sixth. The next row in the total,
		/// Kathmandu, gets Vienna's 4830 + 120 = 4950 and skips this row and North Pole.
		/// </summary>
		public static readonly CityConfigLight TransilvaniaConfig = new CityConfigLight(12, 6, 0, 6, 0, 0, 60);
		/// <summary>
		/// North Pole shares 6, 0, 6 in its second to fourth arguments and 60 in its seventh with
		/// Transilvania. It differs in its first argument (10 instead of 12) and its fifth (2
		/// instead of 0).
		/// </summary>
		public static readonly CityConfigLight NorthPoleConfig = new CityConfigLight(10, 6, 0, 6, 2, 0, 60);
		public static readonly CityConfigLight KathmanduConfig = new CityConfigLight(20, 12, 2, 10, 4, 4950, 120);
		public static readonly CityConfigLight MunichConfig = new CityConfigLight(20, 12, 2, 10, 4, 5070, 120);
		public static readonly CityConfigLight KualaLumpurConfig = new CityConfigLight(20, 12, 2, 10, 4, 5190, 120);
		public static readonly CityConfigLight SiemReapConfig = new CityConfigLight(20, 12, 2, 10, 4, 5310, 120);
		public static readonly CityConfigLight HanoiConfig = new CityConfigLight(20, 12, 2, 10, 4, 5430, 120);
		public static readonly CityConfigLight LisbonConfig = new CityConfigLight(20, 12, 2, 10, 4, 5550, 120);
		/// <summary>
		/// Rows starting 4, 4, 0, 4 all end with 0, 40. Cancun and the three EmeraldGrove rows are
		/// the only ones of this shape with 1 as the fifth argument; every other 4, 4, 0, 4 row has
		/// 0 there.
		/// </summary>
		public static readonly CityConfigLight CancunConfig = new CityConfigLight(4, 4, 0, 4, 1, 0, 40);
		/// <summary>
		/// The running total steps over Cancun: Lisbon's 5550 + 120 = 5670.
		/// </summary>
		public static readonly CityConfigLight StockholmConfig = new CityConfigLight(20, 12, 2, 10, 4, 5670, 120);
		/// <summary>
		/// Everest is the first of eight rows whose arguments are all zero. The others are
		/// PowerUps, HardEverest, BigBarrierReef, Yucatan, EoCTournament, PuzzleCity and
		/// BuildYourIsland. Each is a separate object, so comparing two of them by reference gives
		/// false even though their arguments match.
		/// </summary>
		public static readonly CityConfigLight EverestConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight DublinConfig = new CityConfigLight(20, 12, 2, 10, 4, 5790, 120);
		public static readonly CityConfigLight EmeraldGroveConfig = new CityConfigLight(4, 4, 0, 4, 1, 0, 40);
		public static readonly CityConfigLight CasablancaConfig = new CityConfigLight(20, 12, 2, 10, 4, 5910, 120);
		public static readonly CityConfigLight AmmanConfig = new CityConfigLight(20, 12, 2, 10, 4, 6030, 120);
		public static readonly CityConfigLight EasterBunnyIslandConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BogotaConfig = new CityConfigLight(20, 12, 2, 10, 4, 6150, 120);
		public static readonly CityConfigLight CannesConfig = new CityConfigLight(20, 12, 2, 10, 4, 6270, 120);
		public static readonly CityConfigLight EnchantedBlossomValleyConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		/// <summary>
		/// This is the first row of the 6, 6, 0, 6, 0, 0, 60 shape, which recurs through the rest
		/// of the table. It differs from Transilvania's row only in the first argument (6 instead
		/// of 12).
		/// </summary>
		public static readonly CityConfigLight MidsummerMeadowConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight VancouverConfig = new CityConfigLight(20, 12, 2, 10, 4, 6390, 120);
		public static readonly CityConfigLight RoadTripConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight BostonConfig = new CityConfigLight(20, 12, 2, 10, 4, 6510, 120);
		public static readonly CityConfigLight SummerCampConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight LimaConfig = new CityConfigLight(20, 12, 2, 10, 4, 6630, 120);
		public static readonly CityConfigLight VladivostokConfig = new CityConfigLight(20, 12, 2, 10, 4, 6750, 120);
		/// <summary>
		/// PowerUps is an all-zero row. Rows like it have a sixth argument of 0, so they sit
		/// outside the running total like every row after Sydney with a zero sixth.
		/// </summary>
		public static readonly CityConfigLight PowerUpsConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight Transilvania2Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight SantaFeConfig = new CityConfigLight(20, 12, 2, 10, 4, 6870, 120);
		public static readonly CityConfigLight AbuDhabiConfig = new CityConfigLight(20, 12, 2, 10, 4, 6990, 120);
		public static readonly CityConfigLight CopenhagenConfig = new CityConfigLight(20, 12, 2, 10, 4, 7110, 120);
		/// <summary>
		/// North Pole 2 uses the plain 6, 6, 0, 6, 0, 0, 60 shape, not the 10, 6, 0, 6, 2 arguments
		/// of the first North Pole row. Rows with related names are not kept in step by anything in
		/// this class.
		/// </summary>
		public static readonly CityConfigLight NorthPole2Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HardEverestConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		/// <summary>
		/// Melbourne is the first row in the running total to move off 20 as its first argument,
		/// and its 16 appears in no other row. The total itself keeps stepping by 120: Copenhagen's
		/// 7110 + 120 = 7230.
		/// </summary>
		public static readonly CityConfigLight MelbourneConfig = new CityConfigLight(16, 12, 2, 10, 8, 7230, 120);
		/// <summary>
		/// From Toronto on, every row in the running total starts with 12, 12. Toronto (fifth
		/// argument 6) and Miami (fifth argument 4) come before the long stretch from Beijing
		/// onward, in which the fifth argument is always 8.
		/// </summary>
		public static readonly CityConfigLight TorontoConfig = new CityConfigLight(12, 12, 2, 10, 6, 7350, 120);
		public static readonly CityConfigLight MiamiConfig = new CityConfigLight(12, 12, 2, 10, 4, 7470, 120);
		public static readonly CityConfigLight SweetheartIslandConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		/// <summary>
		/// Beijing begins the 12, 12, 2, 10, 8 pattern that every later row in the running total
		/// follows, except Dallas and Yerevan in the fourth argument.
		/// </summary>
		public static readonly CityConfigLight BeijingConfig = new CityConfigLight(12, 12, 2, 10, 8, 7590, 120);
		public static readonly CityConfigLight SkiValleyConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight MilanConfig = new CityConfigLight(12, 12, 2, 10, 8, 7710, 120);
		public static readonly CityConfigLight SerengetiSafariConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BuenosAiresConfig = new CityConfigLight(12, 12, 2, 10, 8, 7830, 120);
		public static readonly CityConfigLight BigBarrierReefConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight KyotoConfig = new CityConfigLight(12, 12, 2, 10, 8, 7950, 120);
		public static readonly CityConfigLight GardenPartyConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight JohannesburgConfig = new CityConfigLight(12, 12, 2, 10, 8, 8070, 120);
		public static readonly CityConfigLight BBQPartyConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight MacauConfig = new CityConfigLight(12, 12, 2, 10, 8, 8190, 120);
		public static readonly CityConfigLight DubrovnikConfig = new CityConfigLight(12, 12, 2, 10, 8, 8310, 120);
		public static readonly CityConfigLight SpaceCampConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight NashvilleConfig = new CityConfigLight(12, 12, 2, 10, 8, 8430, 120);
		/// <summary>
		/// MutableCity and WeekendGetawayCity are the only two rows with a negative value: -1 as
		/// the seventh argument after six zeros.
		/// </summary>
		public static readonly CityConfigLight MutableCityConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, -1);
		public static readonly CityConfigLight FlorenceConfig = new CityConfigLight(12, 12, 2, 10, 8, 8550, 120);
		public static readonly CityConfigLight SeattleConfig = new CityConfigLight(12, 12, 2, 10, 8, 8670, 120);
		/// <summary>
		/// The 2, 2, 0, 2, 0, 0, 20 shape appears in exactly four rows: ComicCon, ComicCon2019_,
		/// ComicCon2022 and ComicCon2024.
		/// </summary>
		public static readonly CityConfigLight ComicConConfig = new CityConfigLight(2, 2, 0, 2, 0, 0, 20);
		public static readonly CityConfigLight SaoPauloConfig = new CityConfigLight(12, 12, 2, 10, 8, 8790, 120);
		public static readonly CityConfigLight ReykjavikConfig = new CityConfigLight(12, 12, 2, 10, 8, 8910, 120);
		public static readonly CityConfigLight Halloween2018Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight UlaanbaatarConfig = new CityConfigLight(12, 12, 2, 10, 8, 9030, 120);
		public static readonly CityConfigLight ChicagoConfig = new CityConfigLight(12, 12, 2, 10, 8, 9150, 120);
		public static readonly CityConfigLight MinskConfig = new CityConfigLight(12, 12, 2, 10, 8, 9270, 120);
		public static readonly CityConfigLight TheSweetShopConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		/// <summary>
		/// Yucatan is another all-zero row. It sits between two rows of the running total (Minsk
		/// 9270, Mumbai 9390) without interrupting the 120 step.
		/// </summary>
		public static readonly CityConfigLight YucatanConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight MumbaiConfig = new CityConfigLight(12, 12, 2, 10, 8, 9390, 120);
		public static readonly CityConfigLight LuxembourgConfig = new CityConfigLight(12, 12, 2, 10, 8, 9510, 120);
		public static readonly CityConfigLight SweetheartIsland2Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight PhnomPenhConfig = new CityConfigLight(12, 12, 2, 10, 8, 9630, 120);
		public static readonly CityConfigLight ChengduConfig = new CityConfigLight(12, 12, 2, 10, 8, 9750, 120);
		public static readonly CityConfigLight AustinConfig = new CityConfigLight(12, 12, 2, 10, 8, 9870, 120);
		public static readonly CityConfigLight NovosibirskConfig = new CityConfigLight(12, 12, 2, 10, 8, 9990, 120);
		public static readonly CityConfigLight GardenParty2Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight MeridaConfig = new CityConfigLight(12, 12, 2, 10, 8, 10110, 120);
		public static readonly CityConfigLight BrisbaneConfig = new CityConfigLight(12, 12, 2, 10, 8, 10230, 120);
		public static readonly CityConfigLight Route666Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight PhiladelphiaConfig = new CityConfigLight(12, 12, 2, 10, 8, 10350, 120);
		public static readonly CityConfigLight MoonLandingConfig = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight TashkentConfig = new CityConfigLight(12, 12, 2, 10, 8, 10470, 120);
		public static readonly CityConfigLight NairobiConfig = new CityConfigLight(12, 12, 2, 10, 8, 10590, 120);
		public static readonly CityConfigLight ComicCon2019_Config = new CityConfigLight(2, 2, 0, 2, 0, 0, 20);
		public static readonly CityConfigLight HyderabadConfig = new CityConfigLight(12, 12, 2, 10, 8, 10710, 120);
		/// <summary>
		/// This is the first row of the 0, 8, 0, 0, 0, 0, 70 shape, the only shape whose first
		/// argument is 0 while the second is not. Its seventh argument is 70, not the 80 that a
		/// ten-to-one ratio with the second argument would give, unlike the 6/60 and 4/40 shapes.
		/// </summary>
		public static readonly CityConfigLight Birthday5Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight PanamaCityConfig = new CityConfigLight(12, 12, 2, 10, 8, 10830, 120);
		public static readonly CityConfigLight QuebecConfig = new CityConfigLight(12, 12, 2, 10, 8, 10950, 120);
		public static readonly CityConfigLight Monsterville2_Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight WellingtonConfig = new CityConfigLight(12, 12, 2, 10, 8, 11070, 120);
		public static readonly CityConfigLight HarvestFestival2019Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight QuitoConfig = new CityConfigLight(12, 12, 2, 10, 8, 11190, 120);
		public static readonly CityConfigLight YorkConfig = new CityConfigLight(12, 12, 2, 10, 8, 11310, 120);
		public static readonly CityConfigLight SantaWorkshop2019_Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight AnchorageConfig = new CityConfigLight(12, 12, 2, 10, 8, 11430, 120);
		public static readonly CityConfigLight TallinnConfig = new CityConfigLight(12, 12, 2, 10, 8, 11550, 120);
		public static readonly CityConfigLight NewYearsEve2019Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight AlexandriaConfig = new CityConfigLight(12, 12, 2, 10, 8, 11670, 120);
		public static readonly CityConfigLight ValentinesDay2020Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight MadridConfig = new CityConfigLight(12, 12, 2, 10, 8, 11790, 120);
		public static readonly CityConfigLight InternationalWomensDayConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight KeyWestConfig = new CityConfigLight(12, 12, 2, 10, 8, 11910, 120);
		public static readonly CityConfigLight KyivConfig = new CityConfigLight(12, 12, 2, 10, 8, 12030, 120);
		public static readonly CityConfigLight EggHunt2020Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		/// <summary>
		/// This row has -1 as its seventh argument, matching MutableCity. It is outside the running
		/// total, so the -1 never enters any sixth argument: Kyiv 12030 + 120 = Antananarivo 12150.
		/// </summary>
		public static readonly CityConfigLight WeekendGetawayCityConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, -1);
		public static readonly CityConfigLight AntananarivoConfig = new CityConfigLight(12, 12, 2, 10, 8, 12150, 120);
		public static readonly CityConfigLight StLouisConfig = new CityConfigLight(12, 12, 2, 10, 8, 12270, 120);
		public static readonly CityConfigLight PetMonthConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight VallettaConfig = new CityConfigLight(12, 12, 2, 10, 8, 12390, 120);
		public static readonly CityConfigLight JakartaConfig = new CityConfigLight(12, 12, 2, 10, 8, 12510, 120);
		public static readonly CityConfigLight BBQParty2_Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight SantiagoConfig = new CityConfigLight(12, 12, 2, 10, 8, 12630, 120);
		public static readonly CityConfigLight StateFairConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight AtlantaConfig = new CityConfigLight(12, 12, 2, 10, 8, 12750, 120);
		public static readonly CityConfigLight OsloConfig = new CityConfigLight(12, 12, 2, 10, 8, 12870, 120);
		public static readonly CityConfigLight Birthday6Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SpaceCamp2Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight KazanConfig = new CityConfigLight(12, 12, 2, 10, 8, 12990, 120);
		public static readonly CityConfigLight SalvadorConfig = new CityConfigLight(12, 12, 2, 10, 8, 13110, 120);
		public static readonly CityConfigLight HalloweenCandyFactoryConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight CardiffConfig = new CityConfigLight(12, 12, 2, 10, 8, 13230, 120);
		public static readonly CityConfigLight HarvestFestivalTimegate2020Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight NizhnyNovgorodConfig = new CityConfigLight(12, 12, 2, 10, 8, 13350, 120);
		public static readonly CityConfigLight ChristmasTreeContestConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight MinneapolisConfig = new CityConfigLight(12, 12, 2, 10, 8, 13470, 120);
		public static readonly CityConfigLight NewYearsEve2020Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight PortLouisConfig = new CityConfigLight(12, 12, 2, 10, 8, 13590, 120);
		public static readonly CityConfigLight SkiValley2020Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight ChiangMaiConfig = new CityConfigLight(12, 12, 2, 10, 8, 13710, 120);
		public static readonly CityConfigLight EdmontonConfig = new CityConfigLight(12, 12, 2, 10, 8, 13830, 120);
		public static readonly CityConfigLight ValentinesDay2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight InternationalWomensDay2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight DenverConfig = new CityConfigLight(12, 12, 2, 10, 8, 13950, 120);
		public static readonly CityConfigLight EoCTournamentConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight EmeraldGrove2021Config = new CityConfigLight(4, 4, 0, 4, 1, 0, 40);
		public static readonly CityConfigLight PretoriaConfig = new CityConfigLight(12, 12, 2, 10, 8, 14070, 120);
		public static readonly CityConfigLight EggHunt2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SerengetiSafari2021Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight PetMonth2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight VilniusConfig = new CityConfigLight(12, 12, 2, 10, 8, 14190, 120);
		public static readonly CityConfigLight EnchantedBlossomValley2021Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BrasiliaConfig = new CityConfigLight(12, 12, 2, 10, 8, 14310, 120);
		public static readonly CityConfigLight StateFair2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight DarEsSalaamConfig = new CityConfigLight(12, 12, 2, 10, 8, 14430, 120);
		public static readonly CityConfigLight Route66EventCity2021Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight BucharestConfig = new CityConfigLight(12, 12, 2, 10, 8, 14550, 120);
		public static readonly CityConfigLight Zoo2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		/// <summary>
		/// PuzzleCityConfig is the object returned both for City.PuzzleCity and for every city that
		/// passes the puzzle-event check in Get. Its seven zeros therefore apply to all of those
		/// cities at once.
		/// </summary>
		public static readonly CityConfigLight PuzzleCityConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		public static readonly CityConfigLight DurbanConfig = new CityConfigLight(12, 12, 2, 10, 8, 14670, 120);
		public static readonly CityConfigLight LaPazConfig = new CityConfigLight(12, 12, 2, 10, 8, 14790, 120);
		public static readonly CityConfigLight BackToSchool2021Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		/// <summary>
		/// Dallas has 12 as its fourth argument where the other rows of this block have 10; Yerevan
		/// is the only other such row. The running total does not depend on the fourth argument, so
		/// Dallas still follows La Paz by 120: 14790 + 120 = 14910.
		/// </summary>
		public static readonly CityConfigLight DallasConfig = new CityConfigLight(12, 12, 2, 12, 8, 14910, 120);
		/// <summary>
		/// Birthday7 keeps the 0, 8, 0, 0, 0, 0, 70 shape of Birthday5 and Birthday6.
		/// </summary>
		public static readonly CityConfigLight Birthday7Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight KampalaConfig = new CityConfigLight(12, 12, 2, 10, 8, 15030, 120);
		public static readonly CityConfigLight PerthConfig = new CityConfigLight(12, 12, 2, 10, 8, 15150, 120);
		public static readonly CityConfigLight Halloween2021Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight WarsawConfig = new CityConfigLight(12, 12, 2, 10, 8, 15270, 120);
		public static readonly CityConfigLight HolidayBazar2021Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight HoustonConfig = new CityConfigLight(12, 12, 2, 10, 8, 15390, 120);
		public static readonly CityConfigLight MontevideoConfig = new CityConfigLight(12, 12, 2, 10, 8, 15510, 120);
		public static readonly CityConfigLight TheSweetShop2021Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight CalgaryConfig = new CityConfigLight(12, 12, 2, 10, 8, 15630, 120);
		public static readonly CityConfigLight Nutcracker2021Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight ZurichConfig = new CityConfigLight(12, 12, 2, 10, 8, 15750, 120);
		public static readonly CityConfigLight SkiValley2021Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight SweetheartIsland2021Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight MonterreyConfig = new CityConfigLight(12, 12, 2, 10, 8, 15870, 120);
		public static readonly CityConfigLight DetroitConfig = new CityConfigLight(12, 12, 2, 10, 8, 15990, 120);
		public static readonly CityConfigLight GqeberhaFormerPortElizabethConfig = new CityConfigLight(12, 12, 2, 10, 8, 16110, 120);
		public static readonly CityConfigLight InternationalWomensDay2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight FoodFest2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight BratislavaConfig = new CityConfigLight(12, 12, 2, 10, 8, 16230, 120);
		public static readonly CityConfigLight BunnyIsland2022Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight PetMonth2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight BBQParty3_Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight Route66EventCity2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight SpaceCamp2022Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight StateFair2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SerengetiSafari2022Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight CartagenaConfig = new CityConfigLight(12, 12, 2, 10, 8, 16350, 120);
		public static readonly CityConfigLight ComicCon2022Config = new CityConfigLight(2, 2, 0, 2, 0, 0, 20);
		public static readonly CityConfigLight OsakaConfig = new CityConfigLight(12, 12, 2, 10, 8, 16470, 120);
		public static readonly CityConfigLight SummerCamp2022Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BackToSchool2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight AlbuquerqueConfig = new CityConfigLight(12, 12, 2, 10, 8, 16590, 120);
		public static readonly CityConfigLight BrusselsConfig = new CityConfigLight(12, 12, 2, 10, 8, 16710, 120);
		public static readonly CityConfigLight Zoo2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		/// <summary>
		/// Birthday8, Birthday9 and Birthday10 use the 6, 6, 0, 6, 0, 0, 60 shape, while Birthday5,
		/// 6 and 7 use 0, 8, 0, 0, 0, 0, 70. Similar names do not imply matching rows.
		/// </summary>
		public static readonly CityConfigLight Birthday8Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight CuscoConfig = new CityConfigLight(12, 12, 2, 10, 8, 16830, 120);
		public static readonly CityConfigLight CreepyVillage2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight JackAndTheBeanStalk2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight LjubljanaConfig = new CityConfigLight(12, 12, 2, 10, 8, 16950, 120);
		public static readonly CityConfigLight HarvestFestivalTimegate2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight PortlandConfig = new CityConfigLight(12, 12, 2, 10, 8, 17070, 120);
		public static readonly CityConfigLight HolidayBazar2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight ChristmasTreeContest2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight SantaWorkshop2022Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight NewYearsEve2022Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight WashingtonConfig = new CityConfigLight(12, 12, 2, 10, 8, 17190, 120);
		public static readonly CityConfigLight SkiValley2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight GlasgowConfig = new CityConfigLight(12, 12, 2, 10, 8, 17310, 120);
		public static readonly CityConfigLight ValentinesDay2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		/// <summary>
		/// Yerevan is the second row in the running total with 12 as its fourth argument, after
		/// Dallas. Its sixth argument is Glasgow's 17310 + 120 = 17430.
		/// </summary>
		public static readonly CityConfigLight YerevanConfig = new CityConfigLight(12, 12, 2, 12, 8, 17430, 120);
		/// <summary>
		/// BuildYourIsland is the last of the eight all-zero rows in declaration order.
		/// </summary>
		public static readonly CityConfigLight BuildYourIslandConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 0);
		/// <summary>
		/// EmeraldGrove2023 repeats the 4, 4, 0, 4, 1, 0, 40 row shared with Cancun, EmeraldGrove
		/// and EmeraldGrove2021. It is the last row with 1 as its fifth argument in that shape.
		/// </summary>
		public static readonly CityConfigLight EmeraldGrove2023Config = new CityConfigLight(4, 4, 0, 4, 1, 0, 40);
		public static readonly CityConfigLight InternationalWomensDay2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SapporoConfig = new CityConfigLight(12, 12, 2, 10, 8, 17550, 120);
		public static readonly CityConfigLight EggHunt2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight EnchantedBlossomValley2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight NantesConfig = new CityConfigLight(12, 12, 2, 10, 8, 17670, 120);
		public static readonly CityConfigLight DakarConfig = new CityConfigLight(12, 12, 2, 10, 8, 17790, 120);
		public static readonly CityConfigLight NaturalWondersOfTheWorld2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight AlicesAdventuresInWonderland2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight GardenParty2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight FoodFest2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight SanJoseConfig = new CityConfigLight(12, 12, 2, 10, 8, 17910, 120);
		public static readonly CityConfigLight StateFair2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight ChildrensDay2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight WinnipegConfig = new CityConfigLight(12, 12, 2, 10, 8, 18030, 120);
		public static readonly CityConfigLight BBQParty2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight PortOfSpainConfig = new CityConfigLight(12, 12, 2, 10, 8, 18150, 120);
		/// <summary>
		/// Several rows in a row here sit outside the running total. The total still moves only
		/// between its own rows: Port of Spain 18150 + 120 = Phoenix 18270.
		/// </summary>
		public static readonly CityConfigLight GalapagosIslandExplorationConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight MoonLanding2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight PhoenixConfig = new CityConfigLight(12, 12, 2, 10, 8, 18270, 120);
		public static readonly CityConfigLight EuroBikeTourConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SummerCamp2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight WomensWorldCupConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SacramentoConfig = new CityConfigLight(12, 12, 2, 10, 8, 18390, 120);
		public static readonly CityConfigLight PetMonth2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight BackToSchool2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight LagosConfig = new CityConfigLight(12, 12, 2, 10, 8, 18510, 120);
		public static readonly CityConfigLight Zoo2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight NaplesConfig = new CityConfigLight(12, 12, 2, 10, 8, 18630, 120);
		public static readonly CityConfigLight Birthday9Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight Monsterville2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight MarseilleConfig = new CityConfigLight(12, 12, 2, 10, 8, 18750, 120);
		public static readonly CityConfigLight Oktoberfest2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HalloweenCandyFactory2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight AddisAbabaConfig = new CityConfigLight(12, 12, 2, 10, 8, 18870, 120);
		public static readonly CityConfigLight HarvestFestivalTimegate2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight MemphisConfig = new CityConfigLight(12, 12, 2, 10, 8, 18990, 120);
		public static readonly CityConfigLight JackAndTheBeanStalk2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight OrientExpressTimeGate2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight TheSweetShop2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight CarsonConfig = new CityConfigLight(12, 12, 2, 10, 8, 19110, 120);
		public static readonly CityConfigLight SantaWorkshop2023Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight SouthHemiHolidaysConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight TaipeiConfig = new CityConfigLight(12, 12, 2, 10, 8, 19230, 120);
		/// <summary>
		/// Between Taipei (19230) and Manaus (19350) there are four rows outside the running total.
		/// Their count does not matter to it, since only rows with a nonzero sixth argument take
		/// part.
		/// </summary>
		public static readonly CityConfigLight TwelveDaysOfChristmas2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SkiValley2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight SerengetiSafari2023Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight SchoolFieldTrip2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight ManausConfig = new CityConfigLight(12, 12, 2, 10, 8, 19350, 120);
		public static readonly CityConfigLight AncientWonders2023Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SweetheartIsland2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight NassauConfig = new CityConfigLight(12, 12, 2, 10, 8, 19470, 120);
		public static readonly CityConfigLight Yellowstone2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight GalapagosIslandExploration2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight SpaceCamp2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight FrankfurtConfig = new CityConfigLight(12, 12, 2, 10, 8, 19590, 120);
		/// <summary>
		/// GummyOlympics has zeros in its first six arguments and 60 as its seventh, a combination
		/// found in no other row. It sits outside the running total, so the 60 is never added:
		/// Frankfurt 19590 + 120 = Islamabad 19710.
		/// </summary>
		public static readonly CityConfigLight GummyOlympicsConfig = new CityConfigLight(0, 0, 0, 0, 0, 0, 60);
		public static readonly CityConfigLight InternationalWomensDay2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight NaturalWondersOfTheWorld2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight EggHunt2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight IslamabadConfig = new CityConfigLight(12, 12, 2, 10, 8, 19710, 120);
		public static readonly CityConfigLight NapaWineValleyConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight IcelandicVoyageConfig = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HiroshimaConfig = new CityConfigLight(12, 12, 2, 10, 8, 19830, 120);
		public static readonly CityConfigLight GardenParty2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BernConfig = new CityConfigLight(12, 12, 2, 10, 8, 19950, 120);
		public static readonly CityConfigLight MekongRiverVoyageConfig = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight PetMonth2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight AlicesAdventuresInWonderland2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HamiltonConfig = new CityConfigLight(12, 12, 2, 10, 8, 20070, 120);
		public static readonly CityConfigLight Aquarium2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight ChildrensDay2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight ZagrebConfig = new CityConfigLight(12, 12, 2, 10, 8, 20190, 120);
		public static readonly CityConfigLight Route66EventCity2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight BBQParty2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight MoonLanding2024Config = new CityConfigLight(4, 4, 0, 4, 0, 0, 40);
		public static readonly CityConfigLight BelemConfig = new CityConfigLight(12, 12, 2, 10, 8, 20310, 120);
		public static readonly CityConfigLight MidsummerMeadow2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		/// <summary>
		/// The 0, 8, 0, 0, 0, 0, 70 rows continue unchanged to the end of the table.
		/// </summary>
		public static readonly CityConfigLight AroundtheWorldin80Days2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight ComicCon2024Config = new CityConfigLight(2, 2, 0, 2, 0, 0, 20);
		public static readonly CityConfigLight SantoDomingoConfig = new CityConfigLight(12, 12, 2, 10, 8, 20430, 120);
		public static readonly CityConfigLight SilkRoad2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight StateFair2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight BackToSchool2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight BengaluruConfig = new CityConfigLight(12, 12, 2, 10, 8, 20550, 120);
		public static readonly CityConfigLight HonoringAncestors2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight OrientExpressTimeGate2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight Cryptids2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight HelsinkiConfig = new CityConfigLight(12, 12, 2, 10, 8, 20670, 120);
		public static readonly CityConfigLight Birthday10Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight Halloween2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight Oktoberfest2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight OttawaConfig = new CityConfigLight(12, 12, 2, 10, 8, 20790, 120);
		public static readonly CityConfigLight CreepyVillage2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HalloweenTimeGated2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight GenevaConfig = new CityConfigLight(12, 12, 2, 10, 8, 20910, 120);
		public static readonly CityConfigLight OdysseyTimeGated2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		public static readonly CityConfigLight JackAndTheBeanStalk2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
		public static readonly CityConfigLight HarvestFestivalTimegate2024Config = new CityConfigLight(0, 8, 0, 0, 0, 0, 70);
		/// <summary>
		/// Asuncion is the last row in the running total: Geneva's 20910 + 120 = 21030. A row added
		/// to the running total after it would take 21030 + 120 = 21150 as its sixth argument.
		/// </summary>
		public static readonly CityConfigLight AsuncionConfig = new CityConfigLight(12, 12, 2, 10, 8, 21030, 120);
		/// <summary>
		/// Thanksgiving2024 is the final row and is outside the running total, because its sixth
		/// argument is 0. It leaves Asuncion's 21030 as the highest sixth argument in the table.
		/// </summary>
		public static readonly CityConfigLight Thanksgiving2024Config = new CityConfigLight(6, 6, 0, 6, 0, 0, 60);
	}
}
