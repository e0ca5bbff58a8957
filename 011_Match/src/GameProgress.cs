using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using ProtoBuf;
using System.CodeDom.Compiler;
using Match.ExtraLives;
using Match.Advertisement;
using Match.Events;
using Match.LiveOpsLite;
using Match.DecorativeEvents;
using System.Diagnostics.CodeAnalysis;
using Match.DecorativeEventsLite;
using static Match.Bingo;
using Match.BuildYourIsland;
using Match.Avatars;
using Match.CityResourceOfferPack;
using Match.Events.VIPAccount;
using Match.Tournament;
using Match.Events.FTUEJourneyEvent;
using Match.PuzzleEvent;
using MarathonType = Match.MarathonType;
using Match.ScreensAndDialogs;
using Match.ScreensAndDialogs.StartLevelDialog;
using Match.Tutorial;
using static Match.Events.TimeTrialEvent;
using static Match.Events.CascadeEvent;
using Match.Events.GummyOlympics;
using Yuzu;

namespace Match
{
	[ProtoContract]
	public partial class GameProgress : ICloneable
	{
		public const int ResourceExchangeBuildingId = 1;
		public const int ResourceExchangeConstructionLevel = 40;
		public const string LocalVersion = "195";
		public const int PassportUnlockLevelsCompleted = 25;
		public const int PassportUnlockLevel = 24;

		[YuzuMember, ProtoMember(4)] public CityData SydneyData = new CityData();

		[YuzuMember, ProtoMember(1)]
		public int _ScienceResources;
		[YuzuMember, ProtoMember(2)]
		public int _TechResources;
		[YuzuMember, ProtoMember(3)]
		public int _ArtResources;

		[YuzuMember, ProtoMember(7)]
		public int BoosterEnergyCount;

		[YuzuMember, ProtoMember(8)]
		public bool BoosterEnergySelected;

		[YuzuMember, ProtoMember(9)]
		public int BoosterLightningCount;

		[YuzuMember, ProtoMember(10)]
		public bool BoosterLightningSelected;

		[YuzuMember, ProtoMember(11)]
		public int PowerUpShovelCount;

		[YuzuMember, ProtoMember(12)]
		public int PowerUpExtraMovesCount;

		[YuzuMember, ProtoMember(13)]
		public int PowerUpExtraTimeCount;

		[YuzuMember, ProtoMember(14)]
		public int PowerUpEarthquakeCount;

		[YuzuMember, ProtoMember(15)]
		public int PowerUpWindCount;

		[YuzuMember, ProtoMember(17)]
		public int BoosterKitesCount;

		[YuzuMember, ProtoMember(18)]
		public bool BoosterKitesSelected;

		[YuzuMember, ProtoMember(19)]
		public int PowerUpFreezerCount;

		[YuzuMember, ProtoMember(20)]
		public int PowerUpWaterfallCount;

		[YuzuMember, ProtoMember(21)]
		public int PowerUpStripesCount;

		[YuzuMember, ProtoMember(24)]
		public int BoosterPlasmaBallCount;

		[YuzuMember, ProtoMember(25)]
		public bool BoosterPlasmaBallSelected;

		[YuzuMember, ProtoMember(26)]
		public bool SydneySeaManRewardCollected;

		[YuzuMember, ProtoMember(27)]
		public int PowerUpShuffleCount;

		[YuzuMember, ProtoMember(29)]
		public int LotteriesShownCount;

		[YuzuMember, ProtoMember(30)]
		public DateTime LatestAskFriendsForResourcesTimeStamp;

		[YuzuMember, ProtoMember(31)]
		public bool IsFacebookRewardLifeAchieved;

		[YuzuMember, ProtoMember(32)]
		public bool IsFacebookRewardMoneyAchieved;

		[YuzuMember, ProtoMember(33)]
		public bool SydneyLikeeDogActivated;

		[YuzuMember, ProtoMember(34)]
		public bool GotFreeLotteryTicket;

		[YuzuMember, ProtoMember(37)]
		public DateTime? LastGoldFeverTimeStamp;

		[YuzuMember, ProtoMember(38)]
		public int PowerUpFrozenTimeCount;

		[YuzuMember, ProtoMember(39)]
		public int PowerUpSonicWaveCount;

		[YuzuMember, ProtoMember(40)]
		public int PowerUpColorBombCount;

		[YuzuMember, ProtoMember(41)]
		public DateTime? LatestLotteryTimeStamp;

		[YuzuMember, ProtoMember(43)]
		public ResourceExchangeSellOffers SellOffers;

		[YuzuMember, ProtoMember(46)]
		public string Version;

		[YuzuMember, ProtoMember(47)]
		public int GemsResources;

		[YuzuMember, ProtoMember(48)]
		public GreenGemExchangeOffer GemOffer;

		[YuzuMember, ProtoMember(49)]
		public bool TokyoGreenGemGuyRewardCollected;

		[YuzuMember, ProtoMember(50)]
		public int PowerUpCloudCount;

		[YuzuMember, ProtoMember(51)]
		public int PowerUpOasisCount;

		[YuzuMember, ProtoMember(52)]
		public DateTime? StartedUsingSlotMachineTimeStamp;

		[YuzuMember, ProtoMember(53)]
		public int WonCoinsInSlotMachineSinceThen;

		[YuzuMember, ProtoMember(55)]
		public bool SanFranciscoHippieRewardCollected;

		[YuzuMember, ProtoMember(56)]
		public bool SanFranciscoDiverRewardCollected;

		[YuzuMember, ProtoMember(57)]
		public bool SanFranciscoPaintBuildingRewardCollected;

		[YuzuMember, ProtoMember(58)]
		public bool SanFranciscoTouristRewardCollected;

		[YuzuMember, ProtoMember(59)]
		public bool SanFranciscoPipesRewardCollected;

		[YuzuMember, ProtoMember(61)]
		public bool NewYorkPlantsRewardCollected;

		[YuzuMember, ProtoMember(62)]
		public bool NewYorkBooksRewardCollected;

		[YuzuMember, ProtoMember(63)]
		public bool NewYorkPaintingsRewardCollected;

		[YuzuMember, ProtoMember(64)]
		public bool NewYorkGreenGemRewardCollected;

		[YuzuMember, ProtoMember(65)]
		public bool NewYorkLightBulbsRewardCollected;

		[YuzuMember, ProtoMember(66)]
		public bool NewYorkNecklaceRewardCollected;

		[YuzuMember, ProtoMember(67)]
		public bool NewYorkScriptRewardCollected;

		[YuzuMember, ProtoMember(68)]
		public bool NewYorkRareCoinsRewardCollected;

		[YuzuMember, ProtoMember(69)]
		public bool NewYorkTaxiCashRewardCollected;

		[YuzuMember, ProtoMember(70)]
		public bool NewYorkFrogsRewardCollected;

		[YuzuMember, ProtoMember(72)]
		public bool ParisMimeBallRewardCollected;

		[YuzuMember, ProtoMember(73)]
		public bool ParisChocolateRewardCollected;

		[YuzuMember, ProtoMember(74)]
		public bool ParisPaintTubeRewardCollected;

		[YuzuMember, ProtoMember(75)]
		public bool ParisPetardRewardCollected;

		[YuzuMember, ProtoMember(76)]
		public bool ParisMagazineRewardCollected;

		[YuzuMember, ProtoMember(77)]
		public bool ParisScissorsRewardCollected;

		[YuzuMember, ProtoMember(78)]
		public bool ParisBubbleRewardCollected;

		[YuzuMember, ProtoMember(79)]
		public bool ParisGlassesRewardCollected;

		[YuzuMember, ProtoMember(80)]
		public bool ParisPaperFlowerRewardCollected;

		[YuzuMember, ProtoMember(81)]
		public bool ParisCollarRewardCollected;

		[YuzuMember, ProtoMember(84)]
		public bool LondonPunkPinRewardCollected;

		[YuzuMember, ProtoMember(85)]
		public bool LondonOldManRewardCollected;

		[YuzuMember, ProtoMember(86)]
		public bool LondonUniformButtonRewardCollected;

		[YuzuMember, ProtoMember(87)]
		public bool LondonCoatsRewardCollected;

		[YuzuMember, ProtoMember(88)]
		public bool LondonBowlerHatsRewardCollected;

		[YuzuMember, ProtoMember(89)]
		public bool LondonPiercingRingsRewardCollected;

		[YuzuMember, ProtoMember(90)]
		public bool LondonBallsOfWoolRewardCollected;

		[YuzuMember, ProtoMember(91)]
		public bool LondonRivetsRewardCollected;

		[YuzuMember, ProtoMember(92)]
		public bool LondonTeaCrackersRewardCollected;

		[YuzuMember, ProtoMember(93)]
		public bool LondonMetalSpikesRewardCollected;

		[YuzuMember, ProtoMember(94)]
		public bool UpgradeSellOffersCount;

		[YuzuMember, ProtoMember(96)]
		public bool RomeSoldierBoardsRewardCollected;

		[YuzuMember, ProtoMember(97)]
		public bool RomeCatullusStringsRewardCollected;

		[YuzuMember, ProtoMember(98)]
		public bool RomeWomanRingsRewardCollected;

		[YuzuMember, ProtoMember(99)]
		public bool RomeWomanCallsRewardCollected;

		[YuzuMember, ProtoMember(100)]
		public bool RomeWarriorCopiesRewardCollected;

		[YuzuMember, ProtoMember(101)]
		public bool RomeVirgilOarsRewardCollected;

		[YuzuMember, ProtoMember(102)]
		public bool RomeVirgilLeavesRewardCollected;

		[YuzuMember, ProtoMember(103)]
		public bool RomeCatulusKissesRewardCollected;

		[YuzuMember, ProtoMember(104)]
		public bool RomeCatullusBirdsRewardCollected;

		[YuzuMember, ProtoMember(105)]
		public bool RomeWomanBottlesRewardCollected;

		[YuzuMember, ProtoMember(109)]
		public DateTime LastLifeCheckTime;

		[YuzuMember, ProtoMember(110)]
		public int SecondsUntilNextLife;

		[YuzuMember, ProtoMember(113)]
		public DateTime? InitializedTimeStamp;

		[YuzuMember, ProtoMember(114)]
		public bool CanOfferStarterPack;

		[YuzuMember, ProtoMember(118)]
		public int NumTransactions;

		[YuzuMember, ProtoMember(119)]
		public bool TrackingMoneyFromTheBeginning;

		[YuzuMember, ProtoMember(124)]
		public bool ShuffleIntroduced;

		[YuzuMember, ProtoMember(126)]
		public int Vouchers;

		[YuzuMember, ProtoMember(130)]
		public bool CompletedPassportRewardsDetected;

		[YuzuMember, ProtoMember(131)]
		public bool HasNewDailyEvent;

		[YuzuMember, ProtoMember(133)]
		public DateTime? LastPassportMassSwitchDate;

		[YuzuMember, ProtoMember(136)]
		public bool IsSevenDayPromoClaimed;

		[YuzuMember, ProtoMember(137)]
		public int UniversalTicketCount;

		[YuzuMember, ProtoMember(139)]
		public bool ArrivalsDetected;

		[YuzuMember, ProtoMember(140)]
		public DateTime LastTimeSeen;

		[YuzuMember, ProtoMember(141)]
		public bool HasTraveled;

		[YuzuMember, ProtoMember(142)]
		public bool KnownTimeShifter;

		[YuzuMember, ProtoMember(143)]
		public bool HonoraryCitizen;

		[YuzuMember, ProtoMember(145)]
		public int TotalVouchersSpent;

		[YuzuMember, ProtoMember(146)]
		public bool IsEligibleForHonoring;

		[YuzuMember, ProtoMember(147)]
		public bool HasTriedValidationForHonoring;

		[YuzuMember, ProtoMember(148)]
		public int TotalVoucherUnlocks;

		[YuzuMember, ProtoMember(149)]
		public bool UniversalTicketKept;

		[YuzuMember, ProtoMember(151)]
		public byte NumberOfTimesPassportWasOpened;

		[YuzuMember, ProtoMember(152)]
		public bool SydneySkipWaterfallPresentation;

		[YuzuMember, ProtoMember(153)]
		public bool SydneySkipShufflePresentation;

		[YuzuMember, ProtoMember(154)]
		public bool SydneySkipBombFreezePresentation;

		[YuzuMember, ProtoMember(155)]
		public bool SydneySkipEarthquakePresentation;

		[YuzuMember, ProtoMember(156)]
		public bool SydneySkipExtraTimePresentation;

		[YuzuMember, ProtoMember(157)]
		public bool SydneySkipWindPresentation;

		[YuzuMember, ProtoMember(158)]
		public bool SydneySkipKitesPresentation;

		[YuzuMember, ProtoMember(159)]
		public bool SydneySkipPlasmaBallPresentation;

		[YuzuMember, ProtoMember(160)]
		public bool TokyoSkipCloudPresentation;

		[YuzuMember, ProtoMember(161)]
		public bool TokyoSkipOasisPresentation;

		[YuzuMember, ProtoMember(163)]
		public bool DontShowVoucherTooltip;

		[YuzuMember, ProtoMember(165)]
		public bool CarnivalSeen;

		[YuzuMember, ProtoMember(166)]
		public bool CarnivalNotSupportedMessageSeen;

		[YuzuMember, ProtoMember(180)]
		public bool MarathonUnclaimed;

		[YuzuMember, ProtoMember(183)]
		public int RewardedVideoStartLevelSeenTodayCount;

		[YuzuMember, ProtoMember(185)]
		public int PowerUpSunshineCount;

		[YuzuMember, ProtoMember(186)]
		public bool DontShowTransilvaniaAnnouncement;

		[YuzuMember, ProtoMember(188)]
		public bool InviteFriendsRewardTaken;

		[YuzuMember, ProtoMember(189)]
		public DateTime LastFriendInvationTime;

		[YuzuMember, ProtoMember(191), Obsolete("Use LevelAttemptsStatistics.LevelsCompletedToday")]
		public int LevelsCompletedInLastDay;

		[YuzuMember, ProtoMember(192)]
		public bool Gift50thCityCelebrationClaimed;

		[YuzuMember, ProtoMember(198), Obsolete]
		public int DailyRewardsPos;

		[YuzuMember, ProtoMember(199), Obsolete]
		public int DailyRewardsBufPos;

		[YuzuMember, ProtoMember(201)]
		public int DailyRewardAutoPopupCounter;

		[YuzuMember, ProtoMember(202), Obsolete]
		public List<ChestBonus> LostDailyRewardsBuf;

		[YuzuMember, ProtoMember(205), Obsolete]
		public DateTime RewardCalendarLastClaim;

		[YuzuMember, ProtoMember(206), Obsolete]
		public int RewardCalendarProgression;

		[YuzuMember, ProtoMember(207), Obsolete]
		public DateTime KingPackPromoOmissionDate;

		[YuzuMember, ProtoMember(208)]
		public bool KingPackBought;

		[YuzuMember, ProtoMember(209)]
		public int MarathonCity;

		public bool IsMarathonActive(City city) => The.EventManager.Marathon.IsActive() && MarathonCity == (int)city;

		[YuzuMember, ProtoMember(210)]
		public int MarathonStartLevel;

		[YuzuMember, ProtoMember(211)]
		public DateTime MarathonStartDate;

		[YuzuMember, ProtoMember(212)]
		public bool MarathonBeginningHandled;

		[YuzuMember, ProtoMember(213)]
		public int LivesRefillCity;

		[YuzuMember, ProtoMember(214)]
		public int LivesRefillLevel;

		[YuzuMember, ProtoMember(215)]
		public int LivesRefillSubLevel;

		[YuzuMember, ProtoMember(216)]
		public int LivesRefillLoseCounter;

		[YuzuMember, ProtoMember(217)]
		public bool MarathonCompleted;

		[YuzuMember, ProtoMember(218)]
		public DateTime LivesRefillTimestamp;

		[YuzuMember, ProtoMember(219), Obsolete]
		public DateTime MarathonPromoOmissionDate;

		[YuzuMember, ProtoMember(220)]
		public bool GeneralShopTutorialShown;

		[YuzuMember, ProtoMember(221)]
		public bool ResourcesShopTutorialShown;

		[YuzuMember, ProtoMember(222)]
		public bool CoinsShopTutorialShown;

		[YuzuMember, ProtoMember(223)]
		public bool BoostsShopTutorialShown;

		[YuzuMember, ProtoMember(224)]
		public bool VouchersShopTutorialShown;

		[YuzuMember, ProtoMember(225)]
		public int LivesRefillLockCounter;

		[YuzuMember, ProtoMember(226)]
		public DateTime LivesRefillWinDate;

		[YuzuMember, ProtoMember(227)]
		public bool PowerUpStripesBonusLevelRun;

		[YuzuMember, ProtoMember(228)]
		public bool PowerUpFrozenTimeBonusLevelRun;

		[YuzuMember, ProtoMember(229)]
		public bool PowerUpSonicWaveBonusLevelRun;

		[YuzuMember, ProtoMember(230)]
		public bool PowerUpColorBombBonusLevelRun;

		[YuzuMember, ProtoMember(231)]
		public bool PowerUpShovelBonusLevelRun;

		[YuzuMember, ProtoMember(232)]
		public bool PowerUpShuffleBonusLevelRun;

		[YuzuMember, ProtoMember(233)]
		public bool PowerUpEarthquakeBonusLevelRun;

		[YuzuMember, ProtoMember(234)]
		public bool PowerUpWindBonusLevelRun;

		[YuzuMember, ProtoMember(235)]
		public bool PowerUpWaterfallBonusLevelRun;

		[YuzuMember, ProtoMember(236)]
		public bool PowerUpExtraTimeBonusLevelRun;

		[YuzuMember, ProtoMember(237)]
		public bool PowerUpBombFreezeBonusLevelRun;

		[YuzuMember, ProtoMember(238)]
		public bool PowerUpCloudBonusLevelRun;

		[YuzuMember, ProtoMember(239)]
		public bool PowerUpOasisBonusLevelRun;

		[YuzuMember, ProtoMember(240)]
		public bool PowerUpSunShineBonusLevelRun;

		[YuzuMember, ProtoMember(241)]
		public bool BoosterEnergyPresented;

		[YuzuMember, ProtoMember(242)]
		public bool BoosterLightningPresented;

		[YuzuMember, ProtoMember(243)]
		public bool BoosterKitesPresented;

		[YuzuMember, ProtoMember(244)]
		public bool BoosterPlasmaBallPresented;

		[YuzuMember, ProtoMember(245)]
		public bool PowerUpColorBombPresented;

		[YuzuMember, ProtoMember(246)]
		public bool PowerUpEarthquakePresented;

		[YuzuMember, ProtoMember(247)]
		public bool PowerUpWaterfallPresented;

		[YuzuMember, ProtoMember(248)]
		public bool PowerUpWindPresentated;

		[YuzuMember, ProtoMember(249)]
		public bool PowerUpShovelPresented;

		[YuzuMember, ProtoMember(250)]
		public bool PowerUpShufflePresented;

		[YuzuMember, ProtoMember(251)]
		public bool PowerUpStripesPresented;

		[YuzuMember, ProtoMember(252)]
		public bool PowerUpSonicWavePresented;

		[YuzuMember, ProtoMember(253)]
		public bool PowerUpCloudPresented;

		[YuzuMember, ProtoMember(254)]
		public bool PowerUpOasisPresented;

		[YuzuMember, ProtoMember(255)]
		public bool PowerUpSunshinePresented;

		[YuzuMember, ProtoMember(256)]
		public int FreeFrozenTimeCounter;

		[YuzuMember, ProtoMember(257)]
		public bool SydneyProgressMerged;

		[YuzuMember, ProtoMember(258)]
		public DateTime AnniversaryGiftClaimTime;

		[YuzuMember, ProtoMember(259)]
		public int AnniversaryGiftType;

		[YuzuMember, ProtoMember(260)]
		public DateTime AnniversaryGiftTypeSetTime;

		[YuzuMember, ProtoMember(261)]
		public bool AnniversaryPassportBadge;

		[YuzuMember, ProtoMember(263)]
		public bool WhatsNewPopupShown_Unused;

		[YuzuMember, ProtoMember(269)]
		public bool BoostersAndPowerUpsUnlockChecked;

		[YuzuMember, ProtoMember(270)]
		public bool EventCityFBShareMessagesUpgraded;

		[YuzuMember, ProtoMember(271)]
		public DateTime InfiniteLivesGiftClaimTimestamp;

		[YuzuMember, ProtoMember(272)]
		public bool PowerUpFrozenTimePresented;

		[YuzuMember, ProtoMember(273)]
		public bool PowerUpBombFreezePresented;

		[YuzuMember, ProtoMember(274)]
		public bool PassportDialogWasOpened;

		[YuzuMember, ProtoMember(275)]
		public string WhatsNewSeenVersion;

		[YuzuMember, ProtoMember(277)]
		public int BiggestCombo;

		[YuzuMember, ProtoMember(278)]
		public int MarathonStartCount;

		[YuzuMember, ProtoMember(280)]
		public int MarathonCompleteCount;

		[YuzuMember, ProtoMember(282)]
		public int FreeTurnsOnWheelCount;

		[YuzuMember, ProtoMember(283)]
		public int FreeTimeOnWheelCount;

		[YuzuMember, ProtoMember(284)]
		public int FreeColdFusionOnWheelCount;

		[YuzuMember, ProtoMember(285)]
		public DateTime? LastWheelOfFortuneUseTime;

		[YuzuMember, ProtoMember(286)]
		public DateTime GiftClaimLastDate;

		[YuzuMember, ProtoMember(287)]
		public DateTime InfiniteLivesPromoOmissionDate;

		[YuzuMember, ProtoMember(289)]
		public int PiggyBankBalance;

		[YuzuMember, ProtoMember(290)]
		public DateTime PiggyBankLastCollect;

		[YuzuMember, ProtoMember(300)]
		public DateTime PiggyBankLastDespoit;

		[YuzuMember, ProtoMember(301)]
		public DateTime PiggyBankTutorialShownTime;

		[YuzuMember, ProtoMember(302)]
		public DateTime PiggyBankEventOverMessageShownTime;

		[YuzuMember, ProtoMember(303)]
		public DateTime PiggyBankActivatedTime;

		[YuzuMember, ProtoMember(313)]
		public int PiggyBankLastCollectLevel;

		[YuzuMember, ProtoMember(314)]
		public int PiggyBankActivatedLevel;

		[YuzuMember, ProtoMember(315)]
		public int PiggyBankTutorialShownLevel;

		[YuzuMember, ProtoMember(316)]
		public int PiggyBankEventOverShownForSequenceHash;

		[YuzuMember, ProtoMember(317)]
		public bool PiggyBankJarIsFullEventSent;

		[YuzuMember, ProtoMember(318)]
		public int PiggyBankBoughtTimes;

		[YuzuMember, ProtoMember(319)]
		public DateTime PiggyBankUnlockStart;

		[YuzuMember, ProtoMember(320)]
		public DateTime PiggyBankUnlockFinish;

		[YuzuMember, ProtoMember(321)]
		public int PiggyBankStartFinishSetForLevelsRangeHash;

		[YuzuMember, ProtoMember(322)]
		public bool Anniversary4PassportBadge;

		[YuzuMember, ProtoMember(323)]
		public BuildingRush.BuildingRushState BuildingRushState;

		[YuzuMember, ProtoMember(324)]
		public DateTime BuildingRushPromoOmissionDate;

		[YuzuMember, ProtoMember(325)]
		public DateTime BuildingRushTutorialShownDate;

		[YuzuMember, ProtoMember(326)]
		public bool ShouldShowWelcomeBack;

		[YuzuMember, ProtoMember(329)]
		public int EventPopupShownCount;

		[YuzuMember, ProtoMember(333)]
		public DateTime OopsGiftClaimTime;

		[YuzuMember, ProtoMember(335)]
		public Tournament.TournamentProgress TournamentProgress;

		[YuzuMember, ProtoMember(336)]
		public MarathonType MarathonType;

		[YuzuMember, ProtoMember(337)]
		public bool JarIsFullMessageShown;

		[YuzuMember, ProtoMember(338)]
		public bool JarIsPurchasableMessageShown;

		[YuzuMember, ProtoMember(339)]
		public bool JarIsStartedMessageShown;

		[YuzuMember, ProtoMember(340)]
		public bool JarIsTwentyFourHoursRemainingMessageShown;

		[YuzuMember, ProtoMember(342)]
		public CommunityGoalProgress CommunityGoalProgress;

		[YuzuMember, ProtoMember(343)]
		public MarbleEventProgress MarbleEventProgress;

		[YuzuMember, ProtoMember(345)]
		public PreLevelBoosterHighlight PreLevelBoosterHighlightStats;

		[YuzuMember, ProtoMember(351)]
		public BackpackEventProgress BackpackEventProgress;

		[YuzuMember, ProtoMember(352)]
		public UnlockRange RUEPersonalGoalUnlockRange;

		[YuzuMember, ProtoMember(353)]
		public UnlockRange FTUEPersonalGoalUnlockRange;

		[YuzuMember, ProtoMember(354)]
		public bool FTUEPersonalGoalSeen;

		[YuzuMember, ProtoMember(356)]
		public Tournament.TournamentProgress EoCTournamentProgress;

		[YuzuMember, ProtoMember(357)]
		public DateTime LastProgressAdvanceTimestamp;

		[YuzuMember, ProtoMember(359), Obsolete]
		public BackpackEventProgress ExclusiveBackpackEventProgress;

		[YuzuMember, ProtoMember(375)]
		public Tournament.TournamentProgress TeamTournamentProgress;

		[YuzuOptional, YuzuSerializeIf(nameof(SerializeIfCloning))]
		public bool Cloning;

		private int? totalLevelsCompleted;
		private int? totalLevelsCompletedInFlow;
		private Avatars.Avatar userAvatar;
		private City? cachedCurrentCity;
		private Task validateCachedCity;

		public bool CalculatingCheckSum;

		[YuzuMember, ProtoMember(6)]
		public int Gold
		{
			get { return gold.Value; }
			set
			{
				gold.Value = value;
				if (this == ApplicationData.Instance?.Progress)
				{
					FirebaseAnalytics.SetUserProperty("coins", gold.Value.ToString());
				}
			}
		}

		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			LatestAskFriendsForResourcesTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LatestAskFriendsForResourcesTimeStamp);
			UpdatedTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(UpdatedTimeStamp);
			LastGoldFeverTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastGoldFeverTimeStamp);
			LatestLotteryTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LatestLotteryTimeStamp);
			StartedUsingSlotMachineTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(StartedUsingSlotMachineTimeStamp);
			LastLifeCheckTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastLifeCheckTime);
			InitializedTimeStamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(InitializedTimeStamp);
			LastPassportMassSwitchDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastPassportMassSwitchDate);
			LastTimeSeen = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastTimeSeen);
			RewardedVideoShopLastSeenDateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardedVideoShopLastSeenDateTime);
			MarathonEndTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(MarathonEndTime);
			RewardedVideoStartLevelLastSeenDateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardedVideoStartLevelLastSeenDateTime);
			RewardedVideoResetDateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardedVideoResetDateTime);
			StarterPackOfferEndTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(StarterPackOfferEndTime);
			InfiniteLivesUntil = DateTimeConverter.ConvertUtcDateTimeToUnspecified(InfiniteLivesUntil);
			LastFriendInvationTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastFriendInvationTime);
			LevelsCompletedInLastDayDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LevelsCompletedInLastDayDate);
			RewardedVideoWOFLastSeenDateTime_Unused = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardedVideoWOFLastSeenDateTime_Unused);
			RewardedVideoNeedLivesLastSeenDateTime_Unused = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardedVideoNeedLivesLastSeenDateTime_Unused);
			DailyRewardClaimDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(DailyRewardClaimDate);
			DailyRewardGenDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(DailyRewardGenDate);
			RewardCalendarLastClaim = DateTimeConverter.ConvertUtcDateTimeToUnspecified(RewardCalendarLastClaim);
			KingPackPromoOmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(KingPackPromoOmissionDate);
			MarathonStartDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(MarathonStartDate);
			LivesRefillTimestamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LivesRefillTimestamp);
			MarathonPromoOmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(MarathonPromoOmissionDate);
			LivesRefillWinDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LivesRefillWinDate);
			AnniversaryGiftClaimTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(AnniversaryGiftClaimTime);
			AnniversaryGiftTypeSetTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(AnniversaryGiftTypeSetTime);
			InfiniteLivesGiftClaimTimestamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(InfiniteLivesGiftClaimTimestamp);
			LastWheelOfFortuneUseTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastWheelOfFortuneUseTime);
			GiftClaimLastDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(GiftClaimLastDate);
			InfiniteLivesPromoOmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(InfiniteLivesPromoOmissionDate);
			PiggyBankLastCollect = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankLastCollect);
			PiggyBankLastDespoit = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankLastDespoit);
			PiggyBankTutorialShownTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankTutorialShownTime);
			PiggyBankEventOverMessageShownTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankEventOverMessageShownTime);
			PiggyBankActivatedTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankActivatedTime);
			PiggyBankUnlockStart = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankUnlockStart);
			PiggyBankUnlockFinish = DateTimeConverter.ConvertUtcDateTimeToUnspecified(PiggyBankUnlockFinish);
			BuildingRushPromoOmissionDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(BuildingRushPromoOmissionDate);
			BuildingRushTutorialShownDate = DateTimeConverter.ConvertUtcDateTimeToUnspecified(BuildingRushTutorialShownDate);
			EventPopupLastTimeShown = DateTimeConverter.ConvertUtcDateTimeToUnspecified(EventPopupLastTimeShown);
			OopsGiftClaimTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(OopsGiftClaimTime);
			LevelHelperBonusUntil = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LevelHelperBonusUntil);
			LastPurchaseTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastPurchaseTime);
			StarterPackPopupLastTimeAutoShown = DateTimeConverter.ConvertUtcDateTimeToUnspecified(StarterPackPopupLastTimeAutoShown);
			LastProgressAdvanceTimestamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastProgressAdvanceTimestamp);
			FirstPurchaseTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(FirstPurchaseTime);
			NewEventMessageShownTimestamp = DateTimeConverter.ConvertUtcDateTimeToUnspecified(NewEventMessageShownTimestamp);

			CityDataMapSorted = CityDataMap == null ? null : new(CityDataMap);
			ExtraLivesProgressesSorted = ExtraLivesProgresses == null ? null : new(ExtraLivesProgresses);
			LevelHelperBonusUntilSorted = LevelHelperBonusUntil == null ? null : new(LevelHelperBonusUntil);
			PowerUpPresentationCitySorted = PowerUpPresentationCity == null ? null : new(PowerUpPresentationCity);
			PowerUpPresentationLevelSorted = PowerUpPresentationLevel == null ? null : new(PowerUpPresentationLevel);
			PowerUpPresentationSubLevelSorted = PowerUpPresentationSubLevel == null ? null : new(PowerUpPresentationSubLevel);
			RealMoneySpentSorted = RealMoneySpent == null ? null : new(RealMoneySpent);
			ReskinnableCitiesDataSorted = ReskinnableCitiesData == null ? null : new(ReskinnableCitiesData);
			TimedPreLevelBoostersSorted = TimedPreLevelBoosters == null ? null : new(TimedPreLevelBoosters);
			VideoAdsDataSorted = VideoAdsData == null ? null : new(VideoAdsData);
		}
		
		[YuzuAfterDeserialization]
		public void AfterYuzuDeserialization()
		{
			if (Cloning)
			{
				return;
			}

			CityDataMap = CityDataMapSorted == null ? null : new(CityDataMapSorted);
			ExtraLivesProgresses = ExtraLivesProgressesSorted == null ? null : new(ExtraLivesProgressesSorted);
			LevelHelperBonusUntil = LevelHelperBonusUntilSorted == null ? null : new(LevelHelperBonusUntilSorted);
			PowerUpPresentationCity = PowerUpPresentationCitySorted == null ? null : new(PowerUpPresentationCitySorted);
			PowerUpPresentationLevel = PowerUpPresentationLevelSorted == null ? null : new(PowerUpPresentationLevelSorted);
			PowerUpPresentationSubLevel = PowerUpPresentationSubLevelSorted == null ? null : new(PowerUpPresentationSubLevelSorted);
			RealMoneySpent = RealMoneySpentSorted == null ? null : new(RealMoneySpentSorted);
			ReskinnableCitiesData = ReskinnableCitiesDataSorted == null ? null : new(ReskinnableCitiesDataSorted);
			TimedPreLevelBoosters = TimedPreLevelBoostersSorted == null ? null : new(TimedPreLevelBoostersSorted);
			VideoAdsData = VideoAdsDataSorted == null ? null : new(VideoAdsDataSorted);
		}

		public int TotalLevelsCompleted => totalLevelsCompleted ??= CalcTotalLevelsCompleted();
		public int TotalLevelsCompletedInFlow => totalLevelsCompletedInFlow ??= CalcTotalLevelsCompletedInFlow();

		public bool IsMigrated { get; private set; } = false;
		
		private void SetCloningState(bool state)
		{
			Cloning = state;
			BuildingRushState.Cloning = state;

			if (DecorativeEventData != null)
			{
				if (DecorativeEventData.CurrentProgress != null)
				{
					DecorativeEventData.CurrentProgress.Cloning = state;
				}

				if (DecorativeEventData.CompletedDecorativeEventProgresses != null)
				{
					foreach (var progress in DecorativeEventData.CompletedDecorativeEventProgresses)
					{
						progress.Cloning = state;
					}
				}
			}

			if (DecorativeEventLiteData != null)
			{
				if (DecorativeEventLiteData.CurrentProgress != null)
				{
					DecorativeEventLiteData.CurrentProgress.Cloning = state;
				}

				if (DecorativeEventLiteData.CompletedDecorativeEventProgresses != null)
				{
					foreach (var progress in DecorativeEventLiteData.CompletedDecorativeEventProgresses)
					{
						progress.Cloning = state;
					}
				}
			}
		}

		public GameProgress Copy()
		{
			SetCloningState(true);
			var copy = The.Persistence.Clone(this);
			SetCloningState(false);
			copy.SetCloningState(false);
			return copy;
		}

		public Avatars.Avatar UserAvatar {
			get 
			{
				if (userAvatar == null)
				{
					var library = new AvatarLibrary(The.Config.AvatarsConfig);
					userAvatar = new Avatars.Avatar(this, library);

					// Verify if the user avatar contains the Honorary frame, if it doesn't, updates the user avatar 
					// to include the Honorary frame and saves only if the player is an honorary citizen.
					if (The.Progress == this)
					{
						if (!AvatarsProgress.HasHonoraryFrameBeenApplied && library.TryGetLegacyAvatarFrameModel(this, out AvatarElementModel model))
						{
							userAvatar.SetAvatarElement(model);
							library.Save(userAvatar, true);

							userAvatar = new Avatars.Avatar(this, library);
						}

						AvatarsProgress.HasHonoraryFrameBeenApplied = true;
						library.RefreshUnseenAvatarElements();
					}
				}

				return userAvatar;
			} 
		}

		public void InvalidateUserAvatar() => userAvatar = null;

		/// <summary>016's piggy bank: a deposit (or a withdrawal, below zero), kept under the maximum balance.</summary>
		public void AddPiggyBankCoins(int amount)
		{
			PiggyBankBalance = Math.Min(PiggyBankBalance + amount, The.Config.PiggyBankMaximumBalance);
			PiggyBankLastDespoit = TimeServer.GetTime();
		}

		public void AddAvatarElementToProgress(AvatarElementData avatarElementData)
		{
			if (avatarElementData.Name == null)
			{
				return;
			}
			var avatarsProgress = AvatarsProgress;
			avatarsProgress.AvatarElements.Add(avatarElementData);

			AvatarLibrary.ForceRefreshUnseenAvatarElements();
		}

		public bool SerializeIfCloning()
		{
			return Cloning;
		}

		public void Init()
		{
			InitializedTimeStamp = TimeServer.GetTime();
			TrackingMoneyFromTheBeginning = true;
			CompletedPassportRewardsDetected = true;
		}

		/// <summary>
		/// Returns days since the user installed the game
		/// </summary>
		/// <returns>the days if the game was started, -1 otherwise</returns>
		public int DaysSinceInstall(DateTime? currentTime = null)
		{
			var installDate = InitializedTimeStamp;
			if (installDate.HasValue)
			{
				currentTime ??= TimeServer.GetTime();
				return (currentTime.Value.ToLocalTime() - installDate.Value.ToLocalTime()).Days;
			}

			return -1;
		}

		public CityData GetCityData(City city) => city.Data(this);

		public void ResetReskinnableCityData(string id)
		{
			if (!id.IsNullOrWhiteSpace() && ReskinnableCitiesData.ContainsKey(id))
			{
				ReskinnableCitiesData[id] = new CityData();
			}
		}

		public Dictionary<int, CityData> GetDataForFlowCities()
		{
			if (CityDataMap == null)
			{
				return new Dictionary<int, CityData>();
			}

			var ret = CityDataMap.ToDictionary(kv => kv.Key, kv => kv.Value);

			foreach (var city in CitiesBeforeCityDataMap)
			{
				if (GetCityDataRaw(city) is { } cityData)
				{
					ret[(int)city] = cityData;
				}
			}


			return ret;
		}

		public void SetDataForFlowCities(Dictionary<int, CityData> source)
		{
			foreach (var city in CitiesBeforeCityDataMap)
			{
				if (source.TryGetValue((int)city, out var cityData))
				{
					SetCityDataRaw(city, cityData);
				}

				source.Remove((int)city);
			}

			CityDataMap = source;
		}

		public void ClearDataOfAllCities()
		{
			foreach (var city in CitiesBeforeCityDataMap)
			{
				SetCityDataRaw(city, null);
			}

			CityDataMap = null;
		}

		void RestoreDataOfCity(ref CityData data)
		{
			if (data == null)
			{
				data = new CityData();
			}
		}

		public void RestoreDataOfAllCities()
		{
			RestoreDataOfCity(ref SydneyData);
			RestoreDataOfCity(ref TokyoData);
			RestoreDataOfCity(ref SanFranciscoData);
			RestoreDataOfCity(ref NewYorkData);
			RestoreDataOfCity(ref ParisData);
			RestoreDataOfCity(ref LondonData);
			RestoreDataOfCity(ref RomeData);
			RestoreDataOfCity(ref BerlinData);
			RestoreDataOfCity(ref NewOrleansData);
			RestoreDataOfCity(ref BarcelonaData);
			RestoreDataOfCity(ref ShanghaiData);
			RestoreDataOfCity(ref LosAngelesData);
			RestoreDataOfCity(ref SeoulData);
			RestoreDataOfCity(ref HavanaData);
			RestoreDataOfCity(ref RioDeJaneiroData);
			RestoreDataOfCity(ref SaintPetersburgData);
			RestoreDataOfCity(ref MexicoCityData);
			RestoreDataOfCity(ref CapeTownData);
			RestoreDataOfCity(ref BudapestData);
			RestoreDataOfCity(ref TahitiData);
			RestoreDataOfCity(ref CairoData);
			RestoreDataOfCity(ref DubaiData);
			RestoreDataOfCity(ref MarrakechData);
			RestoreDataOfCity(ref BangkokData);

			CityDataMap ??= new();
			ReskinnableCitiesData ??= new();
		}

		public CityData GetCityDataRaw(City city)
		{
			if (city.IsReskinnableCity())
			{
				return null;
			}

			return city switch
			{
				City.Tokyo => TokyoData,
				City.SanFrancisco => SanFranciscoData,
				City.NewYork => NewYorkData,
				City.Paris => ParisData,
				City.London => LondonData,
				City.Rome => RomeData,
				City.Berlin => BerlinData,
				City.NewOrleans => NewOrleansData,
				City.Barcelona => BarcelonaData,
				City.Shanghai => ShanghaiData,
				City.LosAngeles => LosAngelesData,
				City.Seoul => SeoulData,
				City.Havana => HavanaData,
				City.RioDeJaneiro => RioDeJaneiroData,
				City.SaintPetersburg => SaintPetersburgData,
				City.MexicoCity => MexicoCityData,
				City.CapeTown => CapeTownData,
				City.Budapest => BudapestData,
				City.Tahiti => TahitiData,
				City.Cairo => CairoData,
				City.Dubai => DubaiData,
				City.Marrakech => MarrakechData,
				City.Bangkok => BangkokData,
				_ when CityDataMap.TryGetValue((int)city, out var cityData) => cityData,
				_ => null
			};
		}

		public void SetCityDataRaw(City city, CityData data)
		{
			if (city.IsReskinnableCity())
			{
				return;
			}

			switch (city)
			{
				case City.Tokyo:
					TokyoData = data;
					break;
				case City.SanFrancisco:
					SanFranciscoData = data;
					break;
				case City.NewYork:
					NewYorkData = data;
					break;
				case City.Paris:
					ParisData = data;
					break;
				case City.London:
					LondonData = data;
					break;
				case City.Rome:
					RomeData = data;
					break;
				case City.Berlin:
					BerlinData = data;
					break;
				case City.NewOrleans:
					NewOrleansData = data;
					break;
				case City.Barcelona:
					BarcelonaData = data;
					break;
				case City.Shanghai:
					ShanghaiData = data;
					break;
				case City.LosAngeles:
					LosAngelesData = data;
					break;
				case City.Seoul:
					SeoulData = data;
					break;
				case City.Havana:
					HavanaData = data;
					break;
				case City.RioDeJaneiro:
					RioDeJaneiroData = data;
					break;
				case City.SaintPetersburg:
					SaintPetersburgData = data;
					break;
				case City.MexicoCity:
					MexicoCityData = data;
					break;
				case City.CapeTown:
					CapeTownData = data;
					break;
				case City.Budapest:
					BudapestData = data;
					break;
				case City.Tahiti:
					TahitiData = data;
					break;
				case City.Cairo:
					CairoData = data;
					break;
				case City.Dubai:
					DubaiData = data;
					break;
				case City.Marrakech:
					MarrakechData = data;
					break;
				case City.Bangkok:
					BangkokData = data;
					break;
				default:
					if (data == null)
					{
						CityDataMap.Remove((int)city);
					}
					else
					{
						CityDataMap[(int)city] = data;
					}

					break;
			}
		}

		public City GetCurrentCity(Config config = null)
		{
			cachedCurrentCity ??= CalculateCurrentCity(config);
			return cachedCurrentCity.Value;
		}
		
		public City CalculateCurrentCity(Config config = null)
		{
			var currentCity = City.Sydney;

			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow(config))
			{
				if (city.IsUnlockedInProgress(this))
				{
					currentCity = city;
					if (!GetCityData(city).IsCityCompleted())
					{
						return city;
					}
				}
			}

			return currentCity;
		}

		public void InvalidateCachedCurrentCity()
		{
			cachedCurrentCity = null;
		}

		/// <summary>The VIP period bought through the VIP account offer is running.</summary>
		public bool IsVIPActive() => The.EventManager.VIPAccount.SpinTheWheelEvent.IsActive();

		public static int EverestLevelPack => The.Config.EverestLevelPack;

		public int GetLevelPack(City city) => Toolbox.GetActiveLevelPack(city);

		public int GetMaxLives()
		{
			var trialLifeLifter = The.EventManager.TrialLifeLifter;
			int maxLives = 3;
			if (IsLifeLifterPurchased() || trialLifeLifter.IsActive())
			{
				maxLives += 2;
			}

			var eoull = The.EventManager.VIPAccount.SpinTheWheelEvent;
			if(eoull.MayIncreaseLives)
			{
				maxLives += eoull.Config.ExtraLives;
			}

			maxLives += The.EventManager.ExtraLives.Where(e => e.IsLifeEffectActive()).Select(e => e.LivesAmount).Sum();

			return The.EventManager.LiveOpsLite.TryApplyTotalNumberOfLivesIncreasedRule(maxLives);
		}

		public bool LimitLives()
		{
			if (Lives > GetMaxLives())
			{
				Lives = GetMaxLives();
				return true;
			}
			return false;
		}

		public int CalcCheckSum()
		{
			lock (CityDataLockObject)
			{
				CalculatingCheckSum = true;

				var updatedTimeStamp = UpdatedTimeStamp;
				var lastTimeSeen = LastTimeSeen;

				var uptime = Uptime;
				var uptimeDateTime = (DateTime)UptimeDateTime;

				var levelAttemptsStatistics = LevelAttemptsStatistics;

				UpdatedTimeStamp = DateTime.MinValue;
				LastTimeSeen = DateTime.MinValue;

				UptimeDateTime = (ProtoDateTime)DateTime.MinValue;
				Uptime = TimeSpan.Zero;

				LevelAttemptsStatistics = null;

				var r = LegacySerialization.CalcObjectCheckSum<GameProgress>(null, this);

				UpdatedTimeStamp = updatedTimeStamp;
				LastTimeSeen = lastTimeSeen;

				LevelAttemptsStatistics = levelAttemptsStatistics;

				UptimeDateTime = (ProtoDateTime)uptimeDateTime;
				Uptime = uptime;
				CalculatingCheckSum = false;
				return r;
			}
		}

		public int CalcCheckSumBrainCloud()
		{
			lock (CityDataLockObject)
			{
				CalculatingCheckSum = true;
				var checkSumResets = new WELRARIOBrainCloudWrapper.GameProgressResetValues(this);
				var r = The.Persistence.CalcObjectCheckSum(this);
				checkSumResets.Restore();
				CalculatingCheckSum = false;
				return r;
			}
		}

		public Resources GetResources(City city)
		{
			var cityData = GetCityData(city);
			return new Resources
			{
				GreenGem = GemsResources,
				Tech = cityData.TechResources,
				Science = cityData.ScienceResources,
				Art = cityData.ArtResources
			};
		}

		public bool IsEmpty()
		{
			if (Gold > 0 || _ScienceResources > 0 || _TechResources > 0 || _ArtResources > 0 || GemsResources > 0)
			{
				return false;
			}

			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var cityData = GetCityData(city);
				if (cityData.Levels.Count > 0 || cityData.ScienceResources > 0 || cityData.TechResources > 0 || cityData.ArtResources > 0)
				{
					return false;
				}
			}

			return true;
		}

		private int CalcTotalLevelsCompleted()
		{
			var result = 0;
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				result += GetCityData(city).Levels.Count;
			}
			return result;
		}

		public int CalcTotalLevelsCompletedInFlow(Config config = null)
		{
			var result = 0;
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow(config))
			{
				result += GetCityData(city).Levels.Count;
			}
			return result;
		}

		public void UpdateTotalLevelsCompleted()
		{
			totalLevelsCompleted = CalcTotalLevelsCompleted();
			totalLevelsCompletedInFlow = CalcTotalLevelsCompletedInFlow();
		}

		public DateTime GetUserCreationTime()
		{
			var time = InitializedTimeStamp;
			if (time != null)
			{
				return DateTime.SpecifyKind(time.Value, DateTimeKind.Utc);
			}

			return DateTime.UtcNow;
		}

		public bool HasCompletedEnoughLevelsInFlow(int requiredLevel)
		{
			var completedLevels = 0;
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow())
			{
				completedLevels += GetCityData(city).Levels.Count;
				if (completedLevels >= requiredLevel)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsPurchased(string purchaseId)
		{
			return PermanentPurchases.Contains(purchaseId);
		}

		public bool IsAnyPurchased(IEnumerable<string> purchaseIds) => purchaseIds.Any(IsPurchased);

		public bool IsLifeLifterPurchased()
		{
			var individualOffers = Purchases.GetTrialLifeLifterDiscountIds();
			return The.Progress.IsAnyPurchased(new List<string>(new[] { "AbilityLife" }.Concat(individualOffers)));
		}

		public void SetPurchased(string purchaseId)
		{
			PermanentPurchases.Add(purchaseId);
		}

		public bool IsResourceExchangeBuildingConstructed()
		{
			var sydney = GetCityData(City.Sydney);
			foreach (var building in sydney.ResourceBuildings)
			{
				if (building.Type == ResourceBuildingType.ResourceExchange)
				{
					return true;
				}
			}
			return false;
		}

		public bool IsGreenGemFactoryConstructed()
		{
			foreach (var building in TokyoData.ResourceBuildings)
			{
				if (building.Type == ResourceBuildingType.GreenGemFactory)
				{
					return true;
				}
			}
			return false;
		}

		public void MakeResourceExchangeBuildingConstructed()
		{
			const int idx = 1;
			var sydney = GetCityData(City.Sydney);
			while (idx >= sydney.ResourceBuildings.Count)
			{
				sydney.ResourceBuildings.Add(new ResourceBuilding());
			}
			sydney.ResourceBuildings[idx].Type = ResourceBuildingType.ResourceExchange;
		}

		public void MakeGreenGemFactoryConstructed()
		{
			var id = -1;

			var list = CityTools.GetConfig(City.Tokyo).ResourceBuildings;
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].SpecificType == ResourceBuildingType.GreenGemFactory)
				{
					id = i;
					break;
				}
			}

			while (id >= TokyoData.ResourceBuildings.Count)
			{
				TokyoData.ResourceBuildings.Add(new ResourceBuilding());
			}
			TokyoData.ResourceBuildings[id].Type = ResourceBuildingType.GreenGemFactory;
		}

		[YuzuMember, ProtoMember(16)]
		public int Lives = 3;

		#region Outside game state
		[YuzuMember, ProtoMember(22)]
		public HashSet<string> PermanentPurchases = new HashSet<string>();

		[YuzuMember, ProtoMember(23)]
		public List<int> ShownTutorials = new List<int>();
		#endregion

		[YuzuMember, ProtoMember(35)]
		public DateTime UpdatedTimeStamp = DateTime.MinValue;

		[YuzuMember, ProtoMember(36)]
		public List<string> PastDailyEvents = new List<string>();

		[YuzuMember, ProtoMember(42)]
		public bool _HasNewGoals = true;

		[YuzuMember, ProtoMember(44)]
		public HashSet<string> AcceptedMapOffers = new HashSet<string>();

		#region CitiesData
		[YuzuMember, ProtoMember(45)]
		public CityData TokyoData = new CityData();
		#endregion

		[YuzuMember, ProtoMember(54)]
		public CityData SanFranciscoData = new CityData();

		[YuzuMember, ProtoMember(60)]
		public CityData NewYorkData = new CityData();

		[YuzuMember, ProtoMember(71)]
		public CityData ParisData = new CityData();

		[YuzuMember, ProtoMember(82)]
		public CityData LondonData = new CityData();

		[YuzuMember, ProtoMember(95)]
		public CityData RomeData = new CityData();

		[YuzuMember, ProtoMember(106)]
		public CityData BerlinData = new CityData();

		[YuzuMember, ProtoMember(111)]
		public CityData NewOrleansData = new CityData();

		[YuzuMember, ProtoMember(112)]
		public CityData BarcelonaData = new CityData();

		[YuzuMember, ProtoMember(115)]
		public CityData ShanghaiData = new CityData();

		[YuzuMember, ProtoMember(116)]
		public CityData LosAngelesData = new CityData();

		[ProtoMember(117), YuzuOptional("RealMoneySpentOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<string, double> RealMoneySpent = new Dictionary<string, double>();

		[YuzuMember(nameof(RealMoneySpent))]
		public SortedDictionary<string, double> RealMoneySpentSorted = new SortedDictionary<string, double>();

		[YuzuMember, ProtoMember(120)]
		public CityData SeoulData = new CityData();

		[YuzuMember, ProtoMember(121)]
		public CityData HavanaData = new CityData();

		[YuzuMember, ProtoMember(122)]
		public CityData RioDeJaneiroData = new CityData();

		[YuzuMember, ProtoMember(123)]
		public CityData SaintPetersburgData = new CityData();

		[YuzuMember, ProtoMember(125)]
		public CityData MexicoCityData = new CityData();

		[YuzuMember, ProtoMember(127)]
		public CityData CapeTownData = new CityData();

		[YuzuMember, ProtoMember(128)]
		public CityData BudapestData = new CityData();

		[YuzuMember, ProtoMember(129)]
		public bool FirstTimeInPassport = true;

		[YuzuMember, ProtoMember(134)]
		public float GlobeScale = 1.15f;

		[YuzuMember, ProtoMember(135)]
		public CityData TahitiData = new CityData();

		[YuzuMember, ProtoMember(144)]
		public List<VoucherSpendTransaction> VoucherSpendTransactions = new();

		[YuzuMember, ProtoMember(150)]
		public CityData CairoData = new();

		[YuzuMember, ProtoMember(162)]
		public CityData DubaiData = new();

		[YuzuMember, ProtoMember(164)]
		public CityData MarrakechData = new();

		[YuzuMember, ProtoMember(167)]
		public CityData BangkokData = new();

		[ProtoMember(168), YuzuOptional("CityDataMapOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, CityData> CityDataMap = new Dictionary<int, CityData>();

		[YuzuMember(nameof(CityDataMap))]
		public SortedDictionary<int, CityData> CityDataMapSorted = new SortedDictionary<int, CityData>();

		[YuzuMember, ProtoMember(169)]
		public DateTime RewardedVideoShopLastSeenDateTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(170)]
		public DateTime MarathonEndTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(181)]
		public DateTime RewardedVideoStartLevelLastSeenDateTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(182), Obsolete("Use RewardedVideoResetDateTime instead")]
		public DateTime RewardedVideoStartLevelDayStartDateTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(184)]
		public DateTime StarterPackOfferEndTime = DateTime.MaxValue;

		[YuzuMember, ProtoMember(187)]
		public DateTime InfiniteLivesUntil = DateTime.MinValue;

		[YuzuMember, ProtoMember(190), Obsolete("Use LevelAttemptsStatistics.LevelsCompletedTodayDate")]
		public DateTime LevelsCompletedInLastDayDate = DateTime.MinValue;

		[YuzuMember, ProtoMember(193)]
		public DateTime RewardedVideoWOFLastSeenDateTime_Unused = DateTime.MinValue;

		[YuzuMember, ProtoMember(194)]
		public DateTime RewardedVideoNeedLivesLastSeenDateTime_Unused = DateTime.MinValue;

		[YuzuMember, ProtoMember(196), Obsolete]
		public DateTime DailyRewardClaimDate = DateTime.MinValue;

		[YuzuMember, ProtoMember(197), Obsolete]
		public List<ChestBonus> DailyRewardsBuf = new List<ChestBonus>();

		[YuzuMember, ProtoMember(200), Obsolete]
		public DateTime DailyRewardGenDate = DateTime.MinValue;

		[YuzuMember, ProtoMember(203), Obsolete]
		public int LostDailyRewardsBufPos = -1;

		[YuzuMember, ProtoMember(204), Obsolete]
		public int LostDailyRewardsPos = -1;

		[YuzuMember, ProtoMember(262)]
		public int SydneyResBuildingMergingTutorialTargetUnused = -1;

		[ProtoMember(264), YuzuOptional("PowerUpPresentationLevelOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, int> PowerUpPresentationLevel = new Dictionary<int, int>();

		[YuzuMember(nameof(PowerUpPresentationLevel))]
		public SortedDictionary<int, int> PowerUpPresentationLevelSorted = new SortedDictionary<int, int>();

		[ProtoMember(265), YuzuOptional("PowerUpPresentationSubLevelOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, int> PowerUpPresentationSubLevel = new Dictionary<int, int>();

		[YuzuMember(nameof(PowerUpPresentationSubLevel))]
		public SortedDictionary<int, int> PowerUpPresentationSubLevelSorted = new SortedDictionary<int, int>();

		[ProtoMember(266), YuzuOptional("PowerUpPresentationCityOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, int> PowerUpPresentationCity = new Dictionary<int, int>();

		[YuzuMember(nameof(PowerUpPresentationCity))]
		public SortedDictionary<int, int> PowerUpPresentationCitySorted = new SortedDictionary<int, int>();

		[YuzuMember, ProtoMember(267)]
		public HashSet<int> PowerUpSeen = new HashSet<int>();

		[YuzuMember, ProtoMember(268)]
		public bool SydneyResBuildingMergingTutorialShown = true;

		[YuzuMember, ProtoMember(276)]
		public bool MarathonEndMsgShown = true;

		[YuzuMember, ProtoMember(279)]
		public bool TokyoRobotDogRewardPending = true;

		[YuzuMember, ProtoMember(281), Obsolete]
		public HashSet<int> RewardedMarathonTargets = new HashSet<int>();

		[ProtoMember(312), YuzuOptional("ReskinnableCitiesDataOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<string, CityData> ReskinnableCitiesData = new Dictionary<string, CityData>();

		[YuzuMember(nameof(ReskinnableCitiesData))]
		public SortedDictionary<string, CityData> ReskinnableCitiesDataSorted = new SortedDictionary<string, CityData>();

		[YuzuMember, ProtoMember(330)]
		public DateTime EventPopupLastTimeShown = DateTime.MinValue;

		[ProtoMember(331), YuzuOptional("TimedPreLevelBoostersOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<BoosterType, UnlockRange> TimedPreLevelBoosters = new Dictionary<BoosterType, UnlockRange>();

		[YuzuMember(nameof(TimedPreLevelBoosters))]
		public SortedDictionary<BoosterType, UnlockRange> TimedPreLevelBoostersSorted = new SortedDictionary<BoosterType, UnlockRange>();

		[YuzuMember, ProtoMember(332)]
		public LevelAttemptsStatistics LevelAttemptsStatistics = new();

		[ProtoMember(334), YuzuOptional("LevelHelperBonusUntilOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, DateTime> LevelHelperBonusUntil = new Dictionary<int, DateTime>();

		[YuzuMember(nameof(LevelHelperBonusUntil))]
		public SortedDictionary<int, DateTime> LevelHelperBonusUntilSorted = new SortedDictionary<int, DateTime>();

		[YuzuMember, ProtoMember(341)]
		public DateTime LastPurchaseTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(344)]
		public DateTime StarterPackPopupLastTimeAutoShown = DateTime.MinValue;

		[YuzuMember, ProtoMember(346)]
		public RewardCalendarProgress RewardCalendarProgress = new();

		[YuzuMember, ProtoMember(347)]
		public CommonPopupsProgress CommonPopupsProgress = new();

		[YuzuMember, ProtoMember(348)]
		public MemoryGameProgress MemoryGameProgress = new();

		[YuzuMember, ProtoMember(349)]
		public bool CityListWithImagesPrefered = true;

		[YuzuMember, ProtoMember(350)]
		public LiveOpsLiteProgress LiveOpsLiteProgress = new LiveOpsLiteProgress();

		[YuzuMember, ProtoMember(355)]
		public DecorativeEvents.DecorativeEventData DecorativeEventData = new DecorativeEvents.DecorativeEventData();

		[YuzuMember, ProtoMember(360)]
		public DateTime FirstPurchaseTime = DateTime.MinValue;

		[ProtoMember(361), YuzuOptional("ExtraLivesProgressesOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<int, ExtraLives.Progress> ExtraLivesProgresses = new Dictionary<int, ExtraLives.Progress>();

		[YuzuMember(nameof(ExtraLivesProgresses))]
		public SortedDictionary<int, ExtraLives.Progress> ExtraLivesProgressesSorted = new SortedDictionary<int, ExtraLives.Progress>();

		[ProtoMember(362), YuzuOptional("VideoAdsDataOrigin"), YuzuSerializeIf(nameof(SerializeIfCloning))]
		public Dictionary<AdvertisementLocation, AdvertisementData> VideoAdsData = new Dictionary<AdvertisementLocation, AdvertisementData>();

		[YuzuMember(nameof(VideoAdsData))]
		public SortedDictionary<AdvertisementLocation, AdvertisementData> VideoAdsDataSorted = new SortedDictionary<AdvertisementLocation, AdvertisementData>();

		[YuzuMember, ProtoMember(363)]
		public DateTime NewEventMessageShownTimestamp = DateTime.MinValue;

		public bool AllowGDPR = true;

		[YuzuMember, ProtoMember(364)]
		public TrialLifeLifter.Progress Progress = new();

		[YuzuMember, ProtoMember(366)]
		public DecorativeEventsLite.DecorativeEventData DecorativeEventLiteData = new DecorativeEventsLite.DecorativeEventData();

		[YuzuMember, ProtoMember(367)]
		public List<MarathonReward> PendingMarathonRewards = new List<MarathonReward>();

		[YuzuMember, ProtoMember(368)]
		public BingoProgress BingoProgress = new BingoProgress();

		[YuzuMember, ProtoMember(369)]
		public CascadeEventProgress CascadeEventProgress;

		[YuzuMember, ProtoMember(370)]
		public BadgeProgress MarathonBadgeProgress = new BadgeProgress();

		[YuzuMember, ProtoMember(371)]
		public Match.BuildYourIsland.Progress BuildYourIslandProgress = new Match.BuildYourIsland.Progress();

		[YuzuMember, ProtoMember(372)]
		public StartLevelBoosterAdvertisementProgress StartLevelBoosterAdvertisementProgress = new StartLevelBoosterAdvertisementProgress();

		[YuzuMember, ProtoMember(373)]
		public Match.Events.VIPAccount.Progress VIPAccountProgress = new Match.Events.VIPAccount.Progress();

		/// <summary>The unlock range of the last global gift claimed; one gift per configured range.</summary>
		[YuzuMember, ProtoMember(420)]
		public UnlockRange LastReceivedGlobalGift;

		[YuzuMember, ProtoMember(421)]
		public OutbackChallengeStatus OutbackChallenge;

		[YuzuMember, ProtoMember(422)]
		public bool SeenLasVegasPromo;

		[YuzuMember, ProtoMember(374)]
		public DateTime RewardedVideoResetDateTime = DateTime.MinValue;

		[YuzuMember, ProtoMember(376)]
		public Match.CityResourceOfferPack.Progress CityResourceOfferPackProgress = new();

		[YuzuMember, ProtoMember(377)]
		public TimeTrialEventProgress TimeTrialEventProgress = new();

		[YuzuMember, ProtoMember(378)]
		public TimeSpan Uptime;

		[YuzuMember, ProtoMember(379)]
		public ProtoDateTime UptimeDateTime = new();

		[YuzuMember, ProtoMember(380), Obsolete("Use TimeTrialEventProgress.PendingTimeTrialRewards")]
		public List<ChestBonus> PendingTimeTrialRewards;

		[YuzuMember, ProtoMember(381)]
		public ActivityTracker ActiveDaysTracker = new();

		[YuzuMember, ProtoMember(382)]
		public ActivityTracker TransactionTracker = new();

		[YuzuMember, ProtoMember(383)]
		public FTUEJourneyEventProgress FTUEJourneyEventProgress;

		[YuzuMember, ProtoMember(384)]
		public BadgeProgress StarterPackBadgeProgress = new();

		[YuzuMember, ProtoMember(385)]
		public OfferWallData OfferWallData = new();

		[YuzuMember, ProtoMember(386)]
		public ConversionOffersProgress ConversionOffersProgress = new();

		[YuzuMember, ProtoMember(387)]
		public SortedDictionary<City, BackpackEventProgress> ExclusiveBackpackEventProgressPerCity = new();

		[YuzuMember, ProtoMember(388)]
		public PuzzleEventData PuzzleEventData = new();

		[YuzuMember, ProtoMember(389)]
		public PurchasesProgress PurchasesProgress = new();

		[YuzuMember, ProtoMember(390)]
		public SessionProgress SessionProgress = new();

		[YuzuMember, ProtoMember(391)]
		public InLevelPowerUpAdvertisementData InLevelPowerUpAdvertisementData = new();

		[YuzuMember, ProtoMember(392)]
		public GummyOlympicsProgress GummyOlympicsProgress = new();

		[YuzuMember, ProtoMember(393)]
		public StuckProgress StuckProgress = new();

		[YuzuMember, ProtoMember(394)]
		public AdvertisementProgress AdvertisementProgress = new();

		[YuzuMember, ProtoMember(395)]
		public AvatarsProgress AvatarsProgress = new();

		[YuzuMember, ProtoMember(365)]
		public bool LifeLifterPurchaseAnimationRequested;

		[YuzuMember, ProtoMember(358)]
		public bool IsPlayerStartedPlayingOnUWP;

		public bool ShowIntroTutorials = true;

		public object CityDataLockObject = new object();

		private CryptedInt gold = new();

		public static List<City> CitiesBeforeCityDataMap = new()
		{
			City.Tokyo, City.SanFrancisco, City.NewYork, City.Paris, City.London, City.Rome, City.Berlin, City.NewOrleans, City.Barcelona, City.Shanghai,
			City.LosAngeles, City.Seoul, City.Havana, City.RioDeJaneiro, City.SaintPetersburg, City.MexicoCity, City.CapeTown, City.Budapest, City.Tahiti,
			City.Cairo, City.Dubai, City.Marrakech, City.Bangkok,
		};

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
		}

		public List<string> FilterDailyEvents(List<string> words)
		{
			var bonusesToSend = new List<string>();
			foreach (string word in words)
			{
				if (!PastDailyEvents.Contains(word))
				{
					bonusesToSend.Add(word);
				}
			}
			return bonusesToSend;
		}

		public bool TriggerGoldFever()
		{
			if (LastGoldFeverTimeStamp == null)
			{
				LastGoldFeverTimeStamp = TimeServer.GetTime();
				return false;
			}

			var currentTime = TimeServer.GetTime();
			currentTime = currentTime.ToLocalTime();
			bool isSunday = currentTime.DayOfWeek == DayOfWeek.Sunday;
			if (!isSunday) return false;

			LastGoldFeverTimeStamp = TimeServer.GetTime();
			return true;
		}

		public bool IsLevelCompleted(LevelIdentity levelIdentity)
		{
			return GetCityData(levelIdentity.City).IsLevelCompleted(levelIdentity.Index, levelIdentity.SubIndex);
		}

		public LevelStats GetLevel(LevelIdentity levelIdentity)
		{
			return GetCityData(levelIdentity.City).GetLevel(levelIdentity.Index, levelIdentity.SubIndex);
		}

		public IEnumerable<City> CompletedCities =>
			Toolbox.EnumerateAvailableCities().Where(city => GetCityData(city).IsCityCompleted());

		public void Upgrade(string owner)
		{
			void PassportTutorialsUpgrade()
			{
				if (Toolbox.EnumerateAvailableCities().Any(city => city.IsEventCity() && city.IsCompleted(this) &&
							!city.IsTimeGateCity()))
				{
					TutorialType.EventCityPassportPageTutorial.SetAsShown(this);
					TutorialType.EventCityPassportStatisticsTutorial.SetAsShown(this);
				}
			}

			int[] tryParseVersion = Toolbox.TryParseVersion(Version);
			if (tryParseVersion != null && tryParseVersion[0] < 21)
			{
				Logger.Write("All time values migrated to UTC for {0}'s profile", owner);
				MigrateTimeToUTC();
			}
			if (!SydneyProgressMerged)
			{
				MergeSydneyProgress();
				SydneyProgressMerged = true;
			}
			int[] tryParseVersion2 = Toolbox.TryParseVersion(The.Progress.WhatsNewSeenVersion);
			if ((tryParseVersion != null && tryParseVersion[0] < 94) ||
			    (tryParseVersion2 != null && Toolbox.IsSecondVersionGreaterThanFirst(tryParseVersion2, new[] { 3, 4, 0 })))
			{
				if (TokyoData.Levels.Count > 23 && !AcceptedMapOffers.Contains("TokyoLevel24Spot"))
				{
					AcceptedMapOffers.Add("TokyoLevel24Spot");
				}
				if (TokyoData.Levels.Count > 82 && !AcceptedMapOffers.Contains("TokyoLevel83Spot"))
				{
					AcceptedMapOffers.Add("TokyoLevel83Spot");
				}
			}
			if (!ArrivalsDetected)
			{
				DetectArrivals();
				ArrivalsDetected = true;
				Logger.Write("Arrivals are detected for {0}'s profile", owner);
			}
			WhatsNewSeenVersion = GetCityData(City.Sydney).ArrivalShown && tryParseVersion != null && tryParseVersion[0] < 90
				? null
				: The.Application.GetVersion();
			if (!EventCityFBShareMessagesUpgraded)
			{
				foreach (var city in Toolbox.GetEnumValues<City>())
				{
					if ((city.IsEverest() && city.IsChallengeFinished(this))
					    || (city.IsEventCity() && city.IsCompleted(this)))
					{
						city.Data(this).FacebookEventCityCompletedShared = true;
					}
				}

				EventCityFBShareMessagesUpgraded = true;
			}
			if (tryParseVersion != null && tryParseVersion[0] < 126)
			{
				var cities = Toolbox.GetEnumValues<City>();
				foreach (var city in cities)
				{
					var cityData = city.Data(this);
					if (cityData.ArrivalShown)
					{
						cityData.ArrivalShownTime = new DateTime(1945, 6, 22);
					}
				}
				Logger.Write("[Progress.Upgrade] Arrival time is set");
			}
			if (tryParseVersion != null)
			{
				Migrate(tryParseVersion[0], Toolbox.TryParseVersion(LocalVersion)[0]);
			}
			Version = LocalVersion;
			if (TournamentProgress == null)
			{
				The.EventManager.Tournament.InitProgress(this);
			}
			if (EoCTournamentProgress == null)
			{
				The.EventManager.EoCTournament.InitProgress(this);
			}
			if (TeamTournamentProgress == null)
			{
				The.EventManager.TeamTournament.InitProgress(this);
			}
			FixResources();
			if (!CompletedPassportRewardsDetected)
			{
				DetectCompletedPassportRewards();
				CompletedPassportRewardsDetected = true;
				Logger.Write("Completed passport rewards detected for {0}'s profile", owner);
			}
			AddLives(0);
			if (Toolbox.IsNaN(GlobeScale))
			{
				GlobeScale = 1.15f;
			}
			FixSydneyMissingKeyBuilding();
			if ((InitializedTimeStamp == null) && (tryParseVersion != null))
			{
				InitializedTimeStamp = new DateTime(1945, 6, 22);
			}
			if ((tryParseVersion != null) && (tryParseVersion[0] <= 130))
			{
				var showed = GetCityData(City.Sydney).IsLevelCompleted(27);
				RewardCalendarProgress.FirstRewardClaimed = showed;
				RewardCalendarProgress.SecondRewardClaimed = showed;
				RewardCalendarProgress.ThirdRewardClaimed = showed;
				RewardCalendarProgress.Progression = RewardCalendarProgression;
				RewardCalendarProgress.LastClaim = RewardCalendarLastClaim;
			}
			if((tryParseVersion != null) && (tryParseVersion[0] <= 130))
			{
				ReskinnableCitiesData.Remove("WeekendGetaway");
				ReskinnableCitiesData.Remove("WeekendGetawayWinter");
			}
			if ((tryParseVersion != null) && (tryParseVersion[0] < 134))
			{
				foreach (var cityData in CityDataMap)
				{
					var data = cityData.Value;
					data.PopupProgress.OmissionDate = data.AnnouncementOmissionDate;
				}
				
				foreach (var cityData in ReskinnableCitiesData)
				{
					cityData.Value.PopupProgress.OmissionDate = cityData.Value.AnnouncementOmissionDate;
				}

				CommonPopupsProgress.KingPackPopupProgress.OmissionDate = KingPackPromoOmissionDate;
				CommonPopupsProgress.BuildingRushPopupProgress.OmissionDate = BuildingRushPromoOmissionDate;
				CommonPopupsProgress.MarathonPopupProgress.OmissionDate = MarathonPromoOmissionDate;
			}
			if ((tryParseVersion != null) && (tryParseVersion[0] < 145))
			{
				var cityCount = 0;
				var claimedCount = 0;
				foreach (var city in Toolbox.GetEnumValues<City>()
					         .Where(c => c.IsInFlow()))
				{
					cityCount++;
					if (city.IsCompleted(this))
					{
						city.Data(this).ClaimedReward = true;
						claimedCount++;
					}
				}

				Logger.Info($"[Progress.Upgrade] RewardClaimed is set. Total claimed: {claimedCount} out of {cityCount}");
			}
			if ((tryParseVersion != null) && (tryParseVersion[0] < 150))
			{
				LastProgressAdvanceTimestamp = GetCityData(City.Sydney).LastProgressAdvanceTimestamp;
			}

			if (FirstPurchaseTime == default(DateTime) && LastPurchaseTime != default(DateTime))
			{
				FirstPurchaseTime = LastPurchaseTime;
			}

			if ((tryParseVersion != null) && (tryParseVersion[0] < 156))
			{
				var cityData = GetCityData(City.Tokyo);

				bool match = true;
				int[] expected = new int[] { 1, 1, 1, 2, 1, 1, 2, 1, 3, 2 };
				int startIndex = 60;
				if (cityData.Levels.Count >= startIndex + expected.Length)
				{
					for (int i = 0; i < expected.Length; i++)
					{
						if (cityData.Levels[i + startIndex].rating < expected[i])
						{
							match = false;
							break;
						}
					}

					if (match)
					{
						cityData.RewardedCollectibles.Add("TrainWagonNew");
					}
				}
			}

			if ((PendingTimeTrialRewards != null) && (PendingTimeTrialRewards.Count > 0))
			{
				Toolbox.Apply(PendingTimeTrialRewards, this);
				PendingTimeTrialRewards = null;
				Logger.Info("Silently claim old PendingTimeTrialRewards");
			}

			if ((tryParseVersion != null) && (tryParseVersion[0] < 180))
			{
				DecorativeEventData.Upgrade();
				DecorativeEventLiteData.Upgrade();
				PuzzleEventData.Upgrade(this);
				PassportTutorialsUpgrade();
			}

			// Previously (version <181) the progress of current's season exclusive backpack event was stored at ExclusiveBackpackEventProgress property.
			// Now one more such a backpack event type with the separate exclusive city was added and ExclusiveBackpackEventProgressPerCity has replaced ExclusiveBackpackEventProgress.
			if ((tryParseVersion != null) && (tryParseVersion[0] < 181) && ExclusiveBackpackEventProgress != null && The.Config.ExclusiveBackpackCity != null)
			{
				ExclusiveBackpackEventProgressPerCity[(City)The.Config.ExclusiveBackpackCity] = ExclusiveBackpackEventProgress;
			}

			// Seems weird that the progress may become null at runtime but the lack of this check
			// really becomes the cause of the exception.
			foreach (var kv in ExclusiveBackpackEventProgressPerCity.ToArray())
			{
				if (kv.Value == null)
				{
					ExclusiveBackpackEventProgressPerCity.Remove(kv.Key);
				}
			}

			IsMigrated = true;
		}

		private void Migrate(int from, int to)
		{
			while (from < to)
			{
				from++;

				if (from == 127)
				{
					MigrateToVersion127();
				}
			}
		}

		private void MigrateToVersion127()
		{
			if (TournamentProgress == null)
			{
				return;
			}
			TournamentProgress.MigrationVersions.Add(127);
		}

		private void FixSydneyMissingKeyBuilding()
		{
			var sydney = GetCityData(City.Sydney);
			if (sydney != null)
			{
				var kb = sydney.KeyBuildings;
				kb ??= new List<bool>();

				while (CityTools.GetConfigLight(City.Sydney).KeyBuildingsCount > kb.Count)
				{
					kb.Add(false);
				}

				if (sydney.ArrivalShown && kb != null && kb.Count > 0 && !kb[0])
				{
					kb[0] = true;
				}
			}
		}

		private void MergeSydneyProgress()
		{
			CityData sydney = SydneyData;
			var city = GetCityData(City.Sydney);
			city.ArrivalShown = sydney.ArrivalShown;
			city.LastProgressAdvanceTimestamp = sydney.LastProgressAdvanceTimestamp;
			if (sydney.LastResourceBoostKeyBuildingId >= 0)
			{
				city.LastResourceBoostKeyBuildingId = sydney.LastResourceBoostKeyBuildingId + 1;
			}
			city.TechResources = sydney.TechResources;
			city.ScienceResources = sydney.ScienceResources;
			city.ArtResources = sydney.ArtResources;
			city.ResourcePortConstructed = sydney.ResourcePortConstructed;
			city.ResourcePortLevel = sydney.ResourcePortLevel;
			city.BoatSentTimeStamp = sydney.BoatSentTimeStamp;
			city.BoatSentResourceType = sydney.BoatSentResourceType;
			city.BoatSentResourceAmount = sydney.BoatSentResourceAmount;
			city.BoatSentDestination = sydney.BoatSentDestination;
			city.BoatArrivalHandled = sydney.BoatArrivalHandled;
			city.LessTier1Reward = sydney.LessTier1Reward;
			city.LessTier2Reward = sydney.LessTier2Reward;
			city.LessTier3Reward = sydney.LessTier3Reward;
			city.Less100PercentReward = sydney.Less100PercentReward;
			city.LessKeyBuildingsRewards = sydney.LessKeyBuildingsRewards;
			city.ClaimedTier1Reward = sydney.ClaimedTier1Reward;
			city.ClaimedTier2Reward = sydney.ClaimedTier2Reward;
			city.ClaimedTier3Reward = sydney.ClaimedTier3Reward;
			city.Claimed100PercentReward = sydney.Claimed100PercentReward;
			city.DailyEvent = sydney.DailyEvent;
			city.KeyBuildingStampsClaimed = new List<bool>();
			city.KeyBuildingStampsClaimed.Add(true);
			foreach (var kbs in sydney.KeyBuildingStampsClaimed)
			{
				city.KeyBuildingStampsClaimed.Add(kbs);
			}
			LevelsGroup levelGroup = new LevelsGroup("City1", true);
			city.Levels = new List<LevelStats>();
			for (int i = 0; i < sydney.Levels.Count; i++)
			{
				var levelStats = sydney.Levels[i];
				levelStats.KeyTierAlreadyCompleted = levelStats.rating > levelGroup.GetKeyTier(i);
				city.Levels.Add(levelStats);
			}
			if (SydneySeaManRewardCollected)
			{
				city.RewardedCollectibles.Add("SydneyNewCollectible1");
			}
			city.SecondaryLevels = new List<SecondaryLevel>();
			foreach (var sl in sydney.SecondaryLevels)
			{
				city.SecondaryLevels.Add(sl);
			}
			city.ShownKeyBuildingsInvitations = new List<bool>();
			city.ShownKeyBuildingsInvitations.Add(sydney.ArrivalShown);
			foreach (var kbi in sydney.ShownKeyBuildingsInvitations)
			{
				city.ShownKeyBuildingsInvitations.Add(kbi);
			}
			city.KeyBuildings = new List<bool>();
			city.KeyBuildings.Add(sydney.ArrivalShown);
			foreach (var kb in sydney.KeyBuildings)
			{
				city.KeyBuildings.Add(kb);
			}
			city.ResourceBuildings = new List<ResourceBuilding>();
			var resBuildings = sydney.ResourceBuildings.Where(rb => (rb.Type != ResourceBuildingType.ResourceExchange)).ToList();
			int k = 0;
			while (true)
			{
				var firstRB = (k < resBuildings.Count) ? resBuildings[k++] : null;
				if (firstRB == null)
				{
					break;
				}
				var levelSum = firstRB.Level;
				if (firstRB.Type != ResourceBuildingType.None)
				{
					levelSum++;
				}
				var secondRB = (k < resBuildings.Count) ? resBuildings[k++] : null;
				if (secondRB != null)
				{
					levelSum += secondRB.Level;
					if (secondRB.Type != ResourceBuildingType.None)
					{
						levelSum++;
					}
				}
				var built = true;
				var newLevel = 0;
				if (levelSum >= 5)
				{
					newLevel = 2;
				}
				else if (levelSum >= 3)
				{
					newLevel = 1;
				}
				else if (levelSum >= 1)
				{
					newLevel = 0;
				}
				else
				{
					built = false;
				}

				city.ResourceBuildings.Add(new ResourceBuilding { Type = ResourceBuildingType.None, Level = newLevel, AlreadyBuilt = built });

				SydneyResBuildingMergingTutorialShown = false;
			}
			foreach (var rb in sydney.ResourceBuildings)
			{
				if (rb.Type == ResourceBuildingType.ResourceExchange)
				{
					if (city.ResourceBuildings.Count < 1)
					{
						for (int i = 0; i < 1; i++)
						{
							city.ResourceBuildings.Add(new ResourceBuilding());
						}
					}
					city.ResourceBuildings.Insert(1, new ResourceBuilding { Type = ResourceBuildingType.ResourceExchange });
					break;
				}
			}
			if (city.Levels.Count >= 30)
			{
				TutorialType.Collectible.SetAsShown(this, false);
				TutorialType.Chain.SetAsShown(this, false);
				TutorialType.Trash.SetAsShown(this, false);
				TutorialType.StartLevelDialogGoals.SetAsShown(this, false);
				TutorialType.GameScreenGoals.SetAsShown(this, false);
				TutorialType.GameScreenMoves.SetAsShown(this, false);
				TutorialType.GameScreenTime.SetAsShown(this, false);
				TutorialType.TapBullet.SetAsShown(this, false);
			}
		}

		private void DetectArrivals()
		{
			foreach (var city in Toolbox.GetEnumValues<City>())
			{
				var data = GetCityData(city);
				data.ArrivalShown = data.Levels.Count > 0;
			}
		}

		private void FixResources()
		{
			var sydneyData = GetCityData(City.Sydney);
			if (sydneyData.IsCityCompleted())
			{
				// Move resources from Sydney to Tokyo
				TokyoData.ScienceResources += _ScienceResources;
				TokyoData.TechResources += _TechResources;
				TokyoData.ArtResources += _ArtResources;
			}
			sydneyData.ScienceResources = sydneyData.ScienceResources + _ScienceResources;
			sydneyData.TechResources = sydneyData.TechResources + _TechResources;
			sydneyData.ArtResources = sydneyData.ArtResources + _ArtResources;

			_ScienceResources = 0;
			_TechResources = 0;
			_ArtResources = 0;
		}

		private void MigrateTimeToUTC()
		{
			var now = TimeServer.GetTime();
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var cityData = GetCityData(city);
				foreach (var building in cityData.ResourceBuildings)
				{
					if (Toolbox.IsResourceFarm(building.Type))
					{
						// Clamp timestamps newer than current time to reset farms' collection timestamps
						building.LastResourcesCollectedTime = ClampTimeStamp(building.LastResourcesCollectedTime.ToUniversalTime(), now);
					}
				}
				if (cityData.DailyEvent != null)
				{
					cityData.DailyEvent.StartTime = ClampTimeStamp(cityData.DailyEvent.StartTime.ToUniversalTime(), now);
				}
				if (cityData.BoatSentTimeStamp != null)
				{
					cityData.BoatSentTimeStamp = ClampTimeStamp(cityData.BoatSentTimeStamp.Value.ToUniversalTime(), now);
				}
				if (cityData.LastProgressAdvanceTimestamp != default(DateTime))
				{
					cityData.LastProgressAdvanceTimestamp = ClampTimeStamp(cityData.LastProgressAdvanceTimestamp.ToUniversalTime(), now);
				}
			}
			if (SellOffers != null)
			{
				SellOffers.GeneratedTimeStamp = ClampTimeStamp(SellOffers.GeneratedTimeStamp.ToUniversalTime(), now);
			}
			if (GemOffer != null)
			{
				GemOffer.GeneratedTimeStamp = ClampTimeStamp(GemOffer.GeneratedTimeStamp.ToUniversalTime(), now);
			}
			if (LatestAskFriendsForResourcesTimeStamp != default(DateTime))
			{
				LatestAskFriendsForResourcesTimeStamp = LatestAskFriendsForResourcesTimeStamp.ToUniversalTime();
			}
			if (LastGoldFeverTimeStamp != null)
			{
				LastGoldFeverTimeStamp = ClampTimeStamp(LastGoldFeverTimeStamp.Value.ToUniversalTime(), now);
			}
			if (LatestLotteryTimeStamp != null)
			{
				LatestLotteryTimeStamp = ClampTimeStamp(LatestLotteryTimeStamp.Value.ToUniversalTime(), now);
			}
			if (StartedUsingSlotMachineTimeStamp != null)
			{
				StartedUsingSlotMachineTimeStamp = ClampTimeStamp(StartedUsingSlotMachineTimeStamp.Value.ToUniversalTime(), now);
			}
			if (SecondsUntilNextLife > 0)
			{
				LastLifeCheckTime = ClampTimeStamp(LastLifeCheckTime.ToUniversalTime(), now);
			}
			if (UpdatedTimeStamp != default(DateTime))
			{
				UpdatedTimeStamp = ClampTimeStamp(UpdatedTimeStamp.ToUniversalTime(), now);
			}
		}

		private DateTime ClampTimeStamp(DateTime timeStamp, DateTime now)
		{
			return timeStamp > now ? now : timeStamp;
		}

		public void DetectCompletedPassportRewards()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var data = GetCityData(city);
				if (data.Levels.Count > 0)
				{
					CityConfigLight config = CityTools.GetConfigLight(city);
					Dictionary<int, int> branches = CityExtensions.GetBranches(city);
					var incompleteTiers = CityTools.CalcIncompleteLevelTiers(city, config, data, branches);
					if (incompleteTiers[0] == 0)
					{
						data.LessTier1Reward = true;
					}
					if (incompleteTiers[1] == 0)
					{
						data.LessTier2Reward = true;
					}
					if (incompleteTiers[2] == 0)
					{
						data.LessTier3Reward = true;
					}
					var completionStatus = new CityCompletionStatus(city, this, config, branches);
					if (completionStatus.FullCompletion.IsCompleted)
					{
						data.Less100PercentReward = true;
					}
					for (int kbi = 0; kbi < data.KeyBuildings.Count; kbi++)
					{
						if (data.KeyBuildings[kbi])
						{
							data.LessKeyBuildingsRewards = kbi + 1;
						}
					}
				}
			}
		}

		public IEnumerable<City> ArrivedBoats(City destinationCity)
		{
			var cities = Toolbox.EnumerateAvailableCities().ToList();
			foreach (var city in cities)
			{
				var data = GetCityData(city);
				if (data.BoatSentTimeStamp != null && data.BoatSentDestination == (int)destinationCity)
				{
					if ((TimeServer.GetTime() - data.BoatSentTimeStamp.Value).TotalSeconds >= CityExtensions.GetBoatTravelTimeTo(city, destinationCity))
					{
						yield return city;
					}
				}
			}
		}

		public ChestBonus GetRandomChestBonus(ChestKind kind, bool checkAvailable = true)
		{
			var bonusList = The.Config.GetChestBonusList(kind, true);
			var bonusesWeightsList = The.Config.GetChestBonusesWeights(kind).ToList();
			while (bonusesWeightsList.Count < bonusList.Count)
			{
				bonusesWeightsList.Add(1.0f);
			}

			while (bonusList.Count > 0)
			{
				var wheelSize = bonusesWeightsList.Sum();
				var r = Mathf.RandomFloat(0.0f, wheelSize);
				int i = -1;
				do
				{
					++i;
					r -= bonusesWeightsList[i];
				} while (r > 0);

				var bonus = bonusList[i].TryGenerateBonus(checkAvailable: checkAvailable);
				if (bonus != null)
				{
					return bonus;
				}

				bonusList.RemoveAt(i);
				bonusesWeightsList.RemoveAt(i);
			}

			return null;
		}

		public void AddLives(int count)
		{
			Lives = Math.Clamp(Lives + count, 0, GetMaxLives());
			if (Lives == GetMaxLives())
			{
				SecondsUntilNextLife = 0;
			}
			else if (SecondsUntilNextLife == 0)
			{
				SecondsUntilNextLife = GetLifeAddPeriod();
				LastLifeCheckTime = TimeServer.GetTime();
			}

			if (count < 0)
			{
				Progress.LivesSpent += -count;
			}
		}

		private static int GetLifeAddPeriod()
		{
			int defaultLifeAddPeriod = The.Config.LifeAddPeriod;
			int lifeAddPeriod = The.EventManager.LiveOpsLite.TryApplyLivesRechargeFasterRule(defaultLifeAddPeriod);

			var buildYourIsland = The.EventManager.BuildYourIsland;
			if (buildYourIsland.IsEnabled()
				&& buildYourIsland.TryGetModel(out var buildYourIslandMapModel))
			{
				foreach (var statue in buildYourIsland.EconomyManager
					.GetActivePassiveMonumentStatues(buildYourIslandMapModel)
					.Where(m => m.BonusType is MonumentStatueBonusType.LivesCooldownDecrease))
				{
					var statueConfig = buildYourIsland.EconomyManager.GetMonumentStatueEffectConfig(statue, TimeServer.GetTime());
					lifeAddPeriod = (int)(lifeAddPeriod * statueConfig.PassiveMultiplier);
				}
			}

			return lifeAddPeriod;
		}

		public void RestoreLives()
		{
			int missingLives = GetMaxLives() - Lives;
			if (missingLives > 0)
			{
				AddLives(missingLives);
			}
		}

		public bool CanRestoreLives()
		{
			return GetMaxLives() - Lives > 0;
		}

		public int GetLivesByTime()
		{
			int lifeAddPeriod = GetLifeAddPeriod();
			int livesCanBeRestored = GetMaxLives() - Lives;
			if (livesCanBeRestored <= 0)
			{
				SecondsUntilNextLife = 0;
			}
			else if (SecondsUntilNextLife == 0)
			{
				SecondsUntilNextLife = lifeAddPeriod;
				LastLifeCheckTime = TimeServer.GetTime();
			}
			else
			{
				DateTime now = TimeServer.GetTime();
				ReduceSecondsUntilNextLifeWithLiveOpsLite(now);

				int elapsedSeconds = (int)(now - LastLifeCheckTime).TotalSeconds;
				int addedLives = 0;
				int countdown = SecondsUntilNextLife - elapsedSeconds;
				while (countdown <= 0)
				{
					addedLives++;
					countdown += lifeAddPeriod;
				}
				addedLives = Math.Min(addedLives, livesCanBeRestored);
				if (addedLives > 0)
				{
					SecondsUntilNextLife = (addedLives == livesCanBeRestored) ? 0 : countdown;
					LastLifeCheckTime = now;
					Lives += addedLives;
					return addedLives;
				}
			}
			return 0;
		}

		public int GetSecondsUntilNextLife()
		{
			if (GetMaxLives() - Lives > 0 && SecondsUntilNextLife > 0)
			{
				int elapsedSeconds = (int)(TimeServer.GetTime() - LastLifeCheckTime).TotalSeconds;
				return SecondsUntilNextLife - elapsedSeconds;
			}
			return -1;
		}

		public int GetSecondsUntilLivesRestored(int lives)
		{
			int lockedLives = lives - Lives;
			if (lockedLives > 0 && SecondsUntilNextLife > 0)
			{
				if (lockedLives == 1)
				{
					return GetSecondsUntilNextLife();
				}
				return GetSecondsUntilNextLife() + (lockedLives - 1) * GetLifeAddPeriod();
			}
			return -1;
		}
		
		public void ReduceSecondsUntilNextLifeWithLiveOpsLite(DateTime now)
		{
			int cooldown = GetLifeAddPeriod();

			var secondsUntilNextLifeLeft = SecondsUntilNextLife - cooldown;
			if (secondsUntilNextLifeLeft <= 0)
			{
				return;
			}

			var secondsSinceLastLifeCheck = (int)(now - LastLifeCheckTime).TotalSeconds;
			if (secondsSinceLastLifeCheck < secondsUntilNextLifeLeft)
			{
				SecondsUntilNextLife = cooldown;
				LastLifeCheckTime = now;
			}
		}

		public int GetSecondsUntilAllLivesRestored()
		{
			return GetSecondsUntilLivesRestored(GetMaxLives());
		}

		public int GetSecondsUntilSingleLifeRestored()
		{
			if (Lives == 0)
			{
				return GetSecondsUntilLivesRestored(1);
			}
			return -1;
		}

		public void RemoveAllDailyEvents()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				GetCityData(city).DailyEvent = null;
			}
		}


		public bool RefreshDailyEvents()
		{
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var data = GetCityData(city);
				if (data.DailyEvent != null && !data.DailyEvent.MustBeSwitched())
				{
					return false;
				}
			}

			var needSave = false;

			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var data = GetCityData(city);
				if (data.DailyEvent != null)
				{
					data.DailyEvent = null;
					needSave = true;
				}
			}

			var suitableCities = new List<City>();
			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				if (city.IsUnlockedInFlow(this))
				{
					suitableCities.Add(city);
				}
			}

			while (suitableCities.Count > 0)
			{
				var idx = suitableCities.Count > 1 ? Mathf.RandomInt(suitableCities.Count) : 0;
				var city = suitableCities[idx];
				suitableCities.RemoveAt(idx);
				var cityData = GetCityData(city);
				var levels = new LevelsGroup(city);
				if (levels.TryLoad())
				{
					levels.ExpandBranches(city.GetBranches());
					if (cityData.GenerateDailyEvent(levels))
					{
						cityData.HasNewGoals = true;
						HasNewDailyEvent = true;
						Logger.Write("Started daily event \"{0}\" in {1}", cityData.DailyEvent.Word, city.Id());
						return true;
					}
				}
			}

			if (HasNewDailyEvent)
			{
				HasNewDailyEvent = false;
				needSave = true;
			}
			return needSave;
		}

		public IEnumerator<object> RefreshDailyEventsAsync(TaskResult<bool> taskResult)
		{
			bool needSave = false;
			var suitableCities = new List<City>();

			foreach (var city in Toolbox.EnumerateAvailableCities())
			{
				var data = GetCityData(city);
				DailyEvent dailyEvent = data.DailyEvent;
				if (dailyEvent != null && !data.DailyEvent.MustBeSwitched())
				{
					taskResult.Value = false;
					yield break;
				}

				if (dailyEvent != null)
				{
					data.DailyEvent = null;
					needSave = true;
				}

				if (city.IsUnlockedInFlow(this))
				{
					suitableCities.Add(city);
				}
			}

			Logger.Write("suitableCities {0}", suitableCities.Count);
			while (suitableCities.Count > 0)
			{
				var idx = suitableCities.Count > 1 ? Mathf.RandomInt(suitableCities.Count) : 0;
				var city = suitableCities[idx];
				suitableCities.RemoveAt(idx);
				var cityData = GetCityData(city);
				var levels = new LevelsGroup(city);
				if (levels.TryLoad())
				{
					yield return 0;
					levels.ExpandBranches(city.GetBranches());
					if (cityData.GenerateDailyEvent(levels))
					{
						cityData.HasNewGoals = true;
						HasNewDailyEvent = true;
						Logger.Write("Started daily event \"{0}\" in {1}", cityData.DailyEvent.Word, city.Id());
						taskResult.Value = true;
						yield break;
					}
				}
			}

			if (HasNewDailyEvent)
			{
				HasNewDailyEvent = false;
				needSave = true;
			}

			taskResult.Value = needSave;
		}

		public bool CanOfferStarterPackInShop()
		{
			if (The.Application.StarterPackActiveForcedly)
			{
				return !IsPurchased("StarterPack");
			}

			bool isPayer = NumTransactions > 0;
			bool starterPackExcludesPayers = The.Config.StarterPackOnlyForNonPayers != 0;
			bool suitable = CanOfferStarterPack ||
				(!starterPackExcludesPayers || (starterPackExcludesPayers && !isPayer));
			if (The.Config.StarterPackActive == 0)
			{
				suitable = false;
			}
			if (The.Config.StarterPackContents.Count <= 0)
			{
				suitable = false;
			}
			if (InitializedTimeStamp == null)
			{
				suitable = false;
			}
			if ((TotalLevelsCompleted < The.Config.StarterPackMinLevels)
				|| (TotalLevelsCompleted > The.Config.StarterPackMaxLevels && TimeServer.GetTime() >= StarterPackOfferEndTime))
			{
				suitable = false;
			}
			if (IsPurchased("StarterPack"))
			{
				suitable = false;
			}
			else 
			{
				if (TimeServer.GetTime() >= StarterPackOfferEndTime)
				{
					suitable = false;
				}
			}

			if (The.EventManager.MarbleEvent.IsBlockingEvents())
			{
				suitable = false;
			}

			if (suitable)
			{
				CanOfferStarterPack = true;
			}
			return suitable;
		}

		public bool ShouldSuppressPassports()
		{
			return !GetCityData(City.Sydney).IsLevelCompleted(PassportUnlockLevel);
		}

		public bool IsPassportUnlocked()
		{
			return !ShouldSuppressPassports();
		}

		public void OnTravel(City to)
		{
			// If the city requires to have the key building, and it is not unlocked in flow, let's have such ones built
			// just after traveling to them.
			if (!to.IsUnlockedInFlow(this))
			{
				if (to != City.Sydney && !IsResourceExchangeBuildingConstructed())
				{
					MakeResourceExchangeBuildingConstructed();
				}
				if (to != City.Sydney && to != City.Tokyo && !IsGreenGemFactoryConstructed())
				{
					MakeGreenGemFactoryConstructed();
				}
				CityUnlockRange unlockRange = to.PromoUnlock();
				if (unlockRange.IsEffective(TimeServer.GetTime(), this))
				{
					var timeFromPromoUnlock = unlockRange.End - (unlockRange.Begin);
					var cityData = to.Data(this);
					cityData.AddedTimeFromPromoUnlock = timeFromPromoUnlock;
					cityData.PromoForWhichTimeWasAddedEnds = unlockRange.End;

				}
			}
		}

		public void RegisterVoucherTransaction(VoucherSpendTransaction transaction)
		{
			VoucherSpendTransactions ??= new List<VoucherSpendTransaction>();

			while (VoucherSpendTransactions.Count >= 15)
			{
				VoucherSpendTransactions.RemoveAt(0);
			}

			VoucherSpendTransactions.Add(transaction);
		}

		public bool AreTravelsDisabledForCheater()
		{
			if (Application.IsUnitTest)
			{
				return false;
			}

			return (The.Config.CatchTimeShifters != 0 && !KnownTimeShifter && !TimeServer.IsUsingServerTime()
				&& TimeServer.GetTime() < LastTimeSeen);
		}

		/// <summary>
		/// Obtains the remaining time left for infinite lives. It's used in state of app.
		/// </summary>
		/// <returns>Remaining time left in seconds.</returns>
		public long GetInfiniteLivesTimeLeft()
			=> (long)(InfiniteLivesUntil - TimeServer.GetTime()).TotalSeconds;

		/// <returns>Returns true if the current time is less than <see cref="InfiniteLivesUntil"/>
		/// and not <see cref="AreTravelsDisabledForCheater"/>.</returns>
		public bool InfiniteLives()
			=> InfiniteLives(TimeServer.GetTime());

		/// <param name="now">Time for checking. Useful for HintManager when checking moment in time.
		/// See also GameProgress.GetInfiniteLivesTimeLeft, The.GameRunning.UpdateInfiniteLives.</param>
		/// <returns>Returns true if <see cref="now"/> time is less than <see cref="InfiniteLivesUntil"/>
		/// and not <see cref="AreTravelsDisabledForCheater"/>.</returns>
		public bool InfiniteLives(DateTime now)
			=> (now < InfiniteLivesUntil) && !AreTravelsDisabledForCheater();

		/// <summary>
		/// Sets time when infinite lives should be available, assumes that time can come only from server.
		/// </summary>
		/// <param name="duration">Duration of activation of infinite lives in seconds;
		/// values &lt;= 0 are ignored</param>
		public void EnableInfiniteLives(int duration)
		{
			if (duration <= 0)
			{
				return;
			}

			if (The.Progress.InfiniteLivesUntil < TimeServer.GetTime())
			{
				The.Progress.InfiniteLivesUntil = TimeServer.GetTime();
			}

			The.Progress.InfiniteLivesUntil = The.Progress.InfiniteLivesUntil.AddSeconds(duration);
		}

		public void AddLivesRefillStats(City city, int level, int subLevel, bool won, bool lose)
		{
			if (!won && !lose)
			{
				return;
			}

			var now = TimeServer.GetTime();
			if (won)
			{
				LivesRefillWinDate = now;
			}
			if (won || !LivesRefillEnabled() || LivesRefillCity != (int)city || LivesRefillLevel != level ||
				LivesRefillSubLevel != subLevel || LivesRefillTimestamp.Date.AddDays(1) > now ||
				LivesRefillLoseCounter != GetMaxLives() - Lives - 1 ||
				LivesRefillLockCounter >= 2 || (now - LivesRefillWinDate).TotalSeconds < The.Config.LivesRefillTimeIntervalAfterWin ||
				InfiniteLives())
			{
				LivesRefillCity = (int)city;
				LivesRefillLevel = level;
				LivesRefillSubLevel = subLevel;
				LivesRefillLoseCounter = 0;
				LivesRefillLockCounter = Math.Min(LivesRefillLockCounter + 1, 2);
			}
			if (lose)
			{
				LivesRefillLoseCounter++;
			}
		}

		public bool CanRefillLives()
		{
			var now = TimeServer.GetTime();
			if (!LivesRefillEnabled() || LivesRefillLockCounter >= 2 || LivesRefillTimestamp.Date.AddDays(1) >= now ||
				LivesRefillLoseCounter != GetMaxLives() || (now - LivesRefillWinDate).TotalSeconds < The.Config.LivesRefillTimeIntervalAfterWin
				|| Lives != 0 || InfiniteLives())
			{
				return false;
			}

			return true;
		}

		public bool LivesRefillEnabled()
		{
			if (The.Progress.NumTransactions > 0)
			{
				return The.Config.PayersLivesRefillEnabled != 0;
			}
			return The.Config.LivesRefillEnabled != 0;
		}

		public bool IsPayer()
		{
			return NumTransactions > 0;
		}

		public bool IsEoc(Config config)
		{
			if (Globals.MaxClientAvailableCities < config.MaxServerAvailableCities)
			{
				return false;
			}
			return IsAllCitiesInCurrentClientCompleted();
		}

		public bool IsAllCitiesInCurrentClientCompleted()
		{
			bool completed = true;
			foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow())
			{
				completed = completed && CityTools.IsCompleted(city, this);
			}
			return completed;
		}

		public int GetLevelHelperBonus()
		{
			var currentTime = TimeServer.GetTime();
			foreach (var kvp in LevelHelperBonusUntil.OrderByDescending(k => k.Key))
			{
				if (currentTime < kvp.Value)
				{
					return kvp.Key;
				}
			}
			return 0;
		}

		public void ApplyLevelHelperBonus(int helperBonusValue, int seconds)
		{
			if (!LevelHelperBonusUntil.TryGetValue(helperBonusValue, out DateTime until) || until < TimeServer.GetTime())
			{
				until = TimeServer.GetTime();
			}
			LevelHelperBonusUntil[helperBonusValue] = until.AddSeconds(seconds);
		}

		/// <returns>Return 0 to 1.</returns>
		public double GetPayerPropensityScore()
		{
			if (NumTransactions == 0)
			{
				Logger.Write("Payer Propensity Score checked without purchase data recevied, you shouldn't be here.");
				return 0d;
			}

			var lastPurchaseTimestampInSeconds = LastPurchaseTime;
			var numberOfTransactions = NumTransactions;
			var secondsSinceLastPurchase = TimeServer.GetTime() - lastPurchaseTimestampInSeconds;

			var logOfAgeInDays = System.Math.Log(secondsSinceLastPurchase.TotalSeconds / 86400.0);
			var logOfNumPurchases = System.Math.Log(numberOfTransactions);

			var logp = 0.6315885 - (0.7499339 * logOfAgeInDays) + 0.5163376 * logOfNumPurchases;
			return (System.Math.Exp(logp) / (1.0 + System.Math.Exp(logp)));
		}

		public int GetPayerTier()
		{
			int retVal;

			double totalValueInDollars = 0;
			var realMoneySpent = RealMoneySpent;
			if (realMoneySpent.Count > 0)
			{
				var products = Product.Products.Select(kv => kv.Value.PriceInfo).ToList();
				var firstProductCurrency = products.Count > 0 ? products[0].currency : null;
				if (firstProductCurrency != null && realMoneySpent.TryGetValue(firstProductCurrency, out var totalValueInDefaultCurrency))
				{
					totalValueInDollars = totalValueInDefaultCurrency;
				}
			}

			var daysSinceLastTransaction = int.MaxValue;
			var lastPurchaseTimestamp = LastPurchaseTime;
			daysSinceLastTransaction = (DateTime.Now - lastPurchaseTimestamp).Days;
			var lapsed = daysSinceLastTransaction > 60;

			if (totalValueInDollars < 10.00)
			{
				retVal = 1;
			}
			else if (totalValueInDollars <= 100.0)
			{
				retVal = lapsed ? 3 : 2;
			}
			else
			{
				retVal = lapsed ? 5 : 4;
			}

			return retVal;
		}

		public bool IsLapsedPayer(Config config)
		{
			return IsPayer() && IsLapsed(config);
		}

		public bool IsLapsed(Config config)
		{
			if (config == null)
			{
				return false;
			}

			double cutOffInPercentile = config.PayerPropensityCutoverPercent / 100.0;

			if (LastPurchaseTime == DateTime.MinValue)
			{
				return false;
			}

			double payerPropensityScore = GetPayerPropensityScore();
			bool isLapsed = payerPropensityScore < cutOffInPercentile;

			return isLapsed;
		}

		public bool IsLapsedPayerLight(int days)
		{
			return IsLapsedPayerLight(days, TimeServer.GetTime());
		}

		public bool IsLapsedPayerLight(int days, DateTime now)
		{
			if (IsPayer())
			{
				return (now - LastPurchaseTime).Days > days;
			}
			return false;
		}

		public bool IsActivePayer(int days)
		{
			return IsActivePayer(days, TimeServer.GetTime());
		}

		public bool IsActivePayer(int days, DateTime now)
		{
			return IsPayer() && !IsLapsedPayerLight(days, now);
		}

		public bool IsNonPayer(int days, int levels)
		{
			return IsNonPayer(days, levels, TimeServer.GetTime());
		}

		public bool IsNonPayer(int days, int levels, DateTime now)
		{
			return !IsPayer() && (DaysSinceInstall(now) >= days || TotalLevelsCompletedInFlow >= levels);
		}
		
		public bool IsNewNonPayer(int days, int levels)
		{
			return IsNewNonPayer(days, levels, TimeServer.GetTime());
		}

		public bool IsNewNonPayer(int days, int levels, DateTime now)
		{
			return !IsPayer() && DaysSinceInstall(now) < days && TotalLevelsCompletedInFlow < levels;
		}

		public void CustomerSupportUpdateProgressTo(City targetCity, int targetLevel, bool unlockKBs = true, int rating = 1, bool doNotGiveRewards = false)
		{
			void completeLocationLevels(City city, int levelToPresent)
			{
				CityData cityData = GetCityData(city);
				CityConfig config = CityTools.GetConfig(city);
				// Complete preceding pieces of story
				LevelsGroup levelsGroup = new LevelsGroup(city);
				// load levels configs before the target level in target city
				var loaded = levelsGroup.TryLoad();
				if (!loaded && CityExtensions.GetBundle(city) != null && CityExtensions.GetBundle(city).Attach())
				{
					loaded = levelsGroup.TryLoad();
				}
				var branches = CityExtensions.GetBranches(city);
				levelsGroup.ExpandBranches(branches);
				int numCompletedLevels = cityData.Levels.Count;
				if (doNotGiveRewards && (int)city < (int)targetCity)
				{
					cityData.ClaimedReward = true;
				}
				if (loaded)
				{
					numCompletedLevels = (levelToPresent == -1) ? levelsGroup.Count : Math.Min(levelsGroup.Count, levelToPresent - 1);
					while (cityData.Levels.Count < numCompletedLevels)
					{
						cityData.Levels.Add(new LevelStats { rating = rating });
					}
				}
				for (int i = 0; i < config.KeyBuildings.Count; i++)
				{
					int kbNumTestLevels = (i + ((!CityExtensions.IsCityWithKB0(city)) ? 1 : 0)) * 10;
					while (i >= cityData.KeyBuildings.Count)
					{
						cityData.KeyBuildings.Add(false);
					}
					if (unlockKBs)
					{
						if (kbNumTestLevels <= cityData.Levels.Count || levelToPresent == -1)
						{
							cityData.KeyBuildings[i] = true;
						}
					}
				}
			}
			if (!targetCity.IsEventCity())
			{
				// Complete every city before the target one
				var cities = ((City[])Enum.GetValues(typeof(City)));
				for (int i = 0; (cities[i]) < (targetCity); i++)
				{
					var city = cities[i];
					if (!city.IsEventCity() && city != City.PowerUps && city != City.EoCTournament && city != City.BuildYourIsland)
					{
						completeLocationLevels(city, -1);
					}
				}
			}
			completeLocationLevels(targetCity, targetLevel);
			The.Progress.InvalidateCachedCurrentCity();
		}
		
		public bool BonusLevelTutorialRun(PowerUpType type)
		{
			switch (type)
			{
				case PowerUpType.Stripes:
					return PowerUpStripesBonusLevelRun;
				case PowerUpType.FrozenTime:
					return PowerUpFrozenTimeBonusLevelRun;
				case PowerUpType.SonicWave:
					return PowerUpSonicWaveBonusLevelRun;
				case PowerUpType.ColorBomb:
					return PowerUpColorBombBonusLevelRun;
				case PowerUpType.Shovel:
					return PowerUpShovelBonusLevelRun;
				case PowerUpType.Shuffle:
					return PowerUpShuffleBonusLevelRun;
				case PowerUpType.Earthquake:
					return PowerUpEarthquakeBonusLevelRun;
				case PowerUpType.Wind:
					return PowerUpWindBonusLevelRun;
				case PowerUpType.Waterfall:
					return PowerUpWaterfallBonusLevelRun;
				case PowerUpType.ExtraTime:
					return PowerUpExtraTimeBonusLevelRun;
				case PowerUpType.BombFreeze:
					return PowerUpBombFreezeBonusLevelRun;
				case PowerUpType.Cloud:
					return PowerUpCloudBonusLevelRun;
				case PowerUpType.Oasis:
					return PowerUpOasisBonusLevelRun;
				case PowerUpType.Sunshine:
					return PowerUpSunShineBonusLevelRun;
				default:
					return false;
			}
		}

		public void SetBonusLevelTutorialRun(PowerUpType type, bool value)
		{
			switch (type)
			{
				case PowerUpType.Stripes:
					PowerUpStripesBonusLevelRun = value;
					break;
				case PowerUpType.FrozenTime:
					PowerUpFrozenTimeBonusLevelRun = value;
					break;
				case PowerUpType.SonicWave:
					PowerUpSonicWaveBonusLevelRun = value;
					break;
				case PowerUpType.ColorBomb:
					PowerUpColorBombBonusLevelRun = value;
					break;
				case PowerUpType.Shovel:
					PowerUpShovelBonusLevelRun = value;
					break;
				case PowerUpType.Shuffle:
					PowerUpShuffleBonusLevelRun = value;
					break;
				case PowerUpType.Earthquake:
					PowerUpEarthquakeBonusLevelRun = value;
					break;
				case PowerUpType.Wind:
					PowerUpWindBonusLevelRun = value;
					break;
				case PowerUpType.Waterfall:
					PowerUpWaterfallBonusLevelRun = value;
					break;
				case PowerUpType.ExtraTime:
					PowerUpExtraTimeBonusLevelRun = value;
					break;
				case PowerUpType.BombFreeze:
					PowerUpBombFreezeBonusLevelRun = value;
					break;
				case PowerUpType.Cloud:
					PowerUpCloudBonusLevelRun = value;
					break;
				case PowerUpType.Oasis:
					PowerUpOasisBonusLevelRun = value;
					break;
				case PowerUpType.Sunshine:
					PowerUpSunShineBonusLevelRun = value;
					break;
				default:
					break;
			}
		}

		private IEnumerator<object> ValidateCurrentCityCache()
		{
			yield return Task.WaitWhile(() => cachedCurrentCity == CalculateCurrentCity() || cachedCurrentCity == null);
			new AlertDialog($"Cached current city ({cachedCurrentCity}) not equals calculated current city ({CalculateCurrentCity()})");
		}

		public void RunCurrentCityCacheValidator()
		{
			The.World.Tasks.Add(new Task(ValidateCurrentCityCache()));
		}
		
		public bool HasTradeCenter()
		{
			return IsResourceExchangeBuildingConstructed() || IsPurchased("AbilityResourceExchange");
		}

		public void UpdateLevelTopScoreIfNeeded(City city, int levelIndex, int subLevelIndex, int score, LevelStats stats)
		{
			if (stats.topScore < score)
			{
				stats.topScore = score;
				The.LevelLeaderboardSynchronizer.AddToCache(this, city, levelIndex, subLevelIndex, stats);
			}
		}

		public void UpdateLevelTopScoreIfNeeded(LevelIdentity levelIdentity, int score, LevelStats stats)
		{
			UpdateLevelTopScoreIfNeeded(levelIdentity.City, levelIdentity.Index, levelIdentity.SubIndex, score, stats);
		}

		/// <summary>
		/// Return the score  the user has at this specific level. Returns null if the user has never completed this level
		/// or if the level is in a city that has not yet been unlocked. Level, subLevel defines specific level.
		/// </summary>
		public int? GetScoreAtLevel(City city, int level, int subLevel)
		{
			var cityData = GetCityData(city);
			bool isCurrent = cityData.IsLevelCurrent(level, subLevel);
			bool completed = cityData.IsLevelCompleted(level, subLevel);

			if (level == -1)
			{
				return null;
			}

			if (!isCurrent && !completed)
			{
				return null;
			}

			if (isCurrent && (level == 0) && !city.IsUnlockedInProgress(this))
			{
				return null;
			}

			int score;
			if (isCurrent == true)
			{
				score = -1;
			}
			else
			{
				LevelStats lastLevel = GetCityData(city).Levels[level];
				if (subLevel >= 0)
				{
					lastLevel = lastLevel.BranchLevels[subLevel];
				}
				score = lastLevel.topScore;
			}
			return score;
		}

		public int GetCurrentAttempt(ExtendedLevelIdentity levelIdentity)
		{
			var city = levelIdentity.LevelIdentity.City;

			int currentAttempt;
			if (city == City.EoCTournament)
			{
				currentAttempt = EoCTournamentProgress.TournamentData.EoCCurrentAttempt;
			}
			else
			{
				var cityData = GetCityData(city);
				int level = levelIdentity.LevelIdentity.Index;
				int subLevel = levelIdentity.LevelIdentity.SubIndex;
				if (levelIdentity.SoIndex >= 0)
				{
					currentAttempt = 0;
				}
				else
					if (cityData.IsLevelCurrent(level, subLevel))
					{
						currentAttempt = subLevel < 0 ? cityData.TopLevelAttempts : cityData.Levels[level].BranchTopLevelAttempts;
					}
					else
					{
						currentAttempt = subLevel < 0 ? cityData.Levels[level].attempts : cityData.Levels[level].BranchLevels[subLevel].attempts;
					}
			}
			return currentAttempt + 1;
		}

		public bool InfiniteLivesPromoEnabledForShop()
		{
			var lifeLifterPurchased = IsPurchased("AbilityLife");
			var resourceExchangePurchased = IsPurchased("AbilityResourceExchange") || IsResourceExchangeBuildingConstructed();
			if (Toolbox.InfiniteLivesPromoEnabled())
			{
				if (!lifeLifterPurchased && The.Config.InfiniteLivesDurationForLifeLifter > 0
					|| !resourceExchangePurchased && The.Config.InfiniteLivesDurationForResourceExchange > 0
					|| The.Config.InfiniteLivesDurationForVoucherPack1 > 0
					|| The.Config.InfiniteLivesDurationForVoucherPack2 > 0
					|| The.Config.InfiniteLivesDurationForVoucherPack3 > 0
					|| The.Config.InfiniteLivesDurationForVoucherPack4 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack1 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack2 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack3 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack4 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack5 > 0
					|| The.Config.InfiniteLivesDurationForCoinPack6 > 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <param name="city">City Identifier. Pass this param to use city own resources in calculation of next offer.</param>
		public void PrepareGreenGemOffer(City? city, bool forceGeneration)
		{
			var actualCityData = The.Progress.GetCityData(city.GetValueOrDefault());
			var exchangeLevels = ExchangeDialog.GetResourceUnlockLevels(city.GetValueOrDefault());
			var techEnabled = true;
			var sciEnabled = actualCityData.Levels.Count >= exchangeLevels.FirstSciLevel;
			var artEnabled = actualCityData.Levels.Count >= exchangeLevels.FirstArtLevel;
			var multiplier = city == City.Sydney && !actualCityData.IsCityCompleted()
				? 1 : The.Config.TokyoResourceMultiplier;
			if (forceGeneration || 
			    The.Progress.GemOffer == null ||
				(The.Progress.GemOffer.CostTech == 0 && techEnabled) ||
				(The.Progress.GemOffer.CostTech > 0 && !techEnabled) ||
				(The.Progress.GemOffer.CostScience == 0 && sciEnabled) ||
				(The.Progress.GemOffer.CostScience > 0 && !sciEnabled) ||
				(The.Progress.GemOffer.CostArt == 0 && artEnabled) ||
				(The.Progress.GemOffer.CostArt > 0 && !artEnabled))
			{
				The.Progress.GemOffer = ExchangeDialog.GenerateGemOffer(techEnabled, sciEnabled, artEnabled, multiplier);
			}
		}

		public double GetTotalPurchasesValueForLastMonth(DateTime now)
		{
			return PurchasesProgress.PurchasesValueStats.UpdateEntriesAndGetTotalValue(now);
		}

		public double GetAveragePurchasesValueForLastMonth(DateTime now)
		{
			return GetTotalPurchasesValueForLastMonth(now) / TransactionTracker.TotalCount();
		}

		public void StartSession()
		{
			SessionProgress.SessionNumber++;

			ActiveDaysTracker.IncreaseCount();
		}

		public void OnLevelPlayed(bool isWon, int level, int tier, City city, bool isSecondaryLevel = false)
		{
			if (isWon)
			{
				StuckProgress.Unstuck();
			}
			else
			{
				if (LevelAttemptsStatistics.LastFail.DateTime.Date < TimeServer.GetTime().Date)
				{
					StuckProgress.DaysWithoutWin++;
				}
			}

			LevelAttemptsStatistics.OnLevelPlayed(isWon, level, tier, city, isSecondaryLevel);
		}


		#region Clone
		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public GameProgress DeepClone()
		{
			var obj = (GameProgress)MemberwiseClone();
			obj.SydneyData = SydneyData?.DeepClone();
			if (PermanentPurchases != null)
			{
				obj.PermanentPurchases = new HashSet<string>(PermanentPurchases.Count);
				foreach (var elem0_tmp_f1 in PermanentPurchases)
				{
					obj.PermanentPurchases.Add(elem0_tmp_f1);
				}
			}
			if (ShownTutorials != null)
			{
				obj.ShownTutorials = new List<int>(ShownTutorials.Count);
				foreach (var elem1_tmp_f2 in ShownTutorials)
				{
					obj.ShownTutorials.Add(elem1_tmp_f2);
				}
			}
			if (PastDailyEvents != null)
			{
				obj.PastDailyEvents = new List<string>(PastDailyEvents.Count);
				foreach (var elem2_tmp_f3 in PastDailyEvents)
				{
					obj.PastDailyEvents.Add(elem2_tmp_f3);
				}
			}
			obj.SellOffers = SellOffers?.DeepClone();
			if (AcceptedMapOffers != null)
			{
				obj.AcceptedMapOffers = new HashSet<string>(AcceptedMapOffers.Count);
				foreach (var elem3_tmp_f4 in AcceptedMapOffers)
				{
					obj.AcceptedMapOffers.Add(elem3_tmp_f4);
				}
			}
			obj.TokyoData = TokyoData?.DeepClone();
			obj.GemOffer = GemOffer?.DeepClone();
			obj.SanFranciscoData = SanFranciscoData?.DeepClone();
			obj.NewYorkData = NewYorkData?.DeepClone();
			obj.ParisData = ParisData?.DeepClone();
			obj.LondonData = LondonData?.DeepClone();
			obj.RomeData = RomeData?.DeepClone();
			obj.BerlinData = BerlinData?.DeepClone();
			obj.NewOrleansData = NewOrleansData?.DeepClone();
			obj.BarcelonaData = BarcelonaData?.DeepClone();
			obj.ShanghaiData = ShanghaiData?.DeepClone();
			obj.LosAngelesData = LosAngelesData?.DeepClone();
			if (RealMoneySpent != null)
			{
				obj.RealMoneySpent = new Dictionary<string, double>(RealMoneySpent.Count);
				foreach (var elem4_tmp_f5 in RealMoneySpent)
				{
					obj.RealMoneySpent.Add(elem4_tmp_f5.Key, elem4_tmp_f5.Value);
				}
			}
			if (RealMoneySpentSorted != null)
			{
				obj.RealMoneySpentSorted = new SortedDictionary<string, double>();
				foreach (var elem5_tmp_f6 in RealMoneySpentSorted)
				{
					obj.RealMoneySpentSorted.Add(elem5_tmp_f6.Key, elem5_tmp_f6.Value);
				}
			}
			obj.SeoulData = SeoulData?.DeepClone();
			obj.HavanaData = HavanaData?.DeepClone();
			obj.RioDeJaneiroData = RioDeJaneiroData?.DeepClone();
			obj.SaintPetersburgData = SaintPetersburgData?.DeepClone();
			obj.MexicoCityData = MexicoCityData?.DeepClone();
			obj.CapeTownData = CapeTownData?.DeepClone();
			obj.BudapestData = BudapestData?.DeepClone();
			obj.TahitiData = TahitiData?.DeepClone();
			if (VoucherSpendTransactions != null)
			{
				obj.VoucherSpendTransactions = new List<VoucherSpendTransaction>(VoucherSpendTransactions.Count);
				foreach (var elem6_tmp_f7 in VoucherSpendTransactions)
				{
					obj.VoucherSpendTransactions.Add(elem6_tmp_f7?.DeepClone());
				}
			}
			obj.CairoData = CairoData?.DeepClone();
			obj.DubaiData = DubaiData?.DeepClone();
			obj.MarrakechData = MarrakechData?.DeepClone();
			obj.BangkokData = BangkokData?.DeepClone();
			if (CityDataMap != null)
			{
				obj.CityDataMap = new Dictionary<int, CityData>(CityDataMap.Count);
				foreach (var elem7_tmp_f8 in CityDataMap)
				{
					obj.CityDataMap.Add(elem7_tmp_f8.Key, elem7_tmp_f8.Value?.DeepClone());
				}
			}
			if (CityDataMapSorted != null)
			{
				obj.CityDataMapSorted = new SortedDictionary<int, CityData>();
				foreach (var elem8_tmp_f9 in CityDataMapSorted)
				{
					obj.CityDataMapSorted.Add(elem8_tmp_f9.Key, elem8_tmp_f9.Value?.DeepClone());
				}
			}
			if (DailyRewardsBuf != null)
			{
				obj.DailyRewardsBuf = new List<ChestBonus>(DailyRewardsBuf.Count);
				foreach (var elem9_tmp_f10 in DailyRewardsBuf)
				{
					obj.DailyRewardsBuf.Add(elem9_tmp_f10?.DeepClone());
				}
			}
			if (LostDailyRewardsBuf != null)
			{
				obj.LostDailyRewardsBuf = new List<ChestBonus>(LostDailyRewardsBuf.Count);
				foreach (var elem10_tmp_f11 in LostDailyRewardsBuf)
				{
					obj.LostDailyRewardsBuf.Add(elem10_tmp_f11?.DeepClone());
				}
			}
			if (PowerUpPresentationLevel != null)
			{
				obj.PowerUpPresentationLevel = new Dictionary<int, int>(PowerUpPresentationLevel.Count);
				foreach (var elem11_tmp_f12 in PowerUpPresentationLevel)
				{
					obj.PowerUpPresentationLevel.Add(elem11_tmp_f12.Key, elem11_tmp_f12.Value);
				}
			}
			if (PowerUpPresentationLevelSorted != null)
			{
				obj.PowerUpPresentationLevelSorted = new SortedDictionary<int, int>();
				foreach (var elem12_tmp_f13 in PowerUpPresentationLevelSorted)
				{
					obj.PowerUpPresentationLevelSorted.Add(elem12_tmp_f13.Key, elem12_tmp_f13.Value);
				}
			}
			if (PowerUpPresentationSubLevel != null)
			{
				obj.PowerUpPresentationSubLevel = new Dictionary<int, int>(PowerUpPresentationSubLevel.Count);
				foreach (var elem13_tmp_f14 in PowerUpPresentationSubLevel)
				{
					obj.PowerUpPresentationSubLevel.Add(elem13_tmp_f14.Key, elem13_tmp_f14.Value);
				}
			}
			if (PowerUpPresentationSubLevelSorted != null)
			{
				obj.PowerUpPresentationSubLevelSorted = new SortedDictionary<int, int>();
				foreach (var elem14_tmp_f15 in PowerUpPresentationSubLevelSorted)
				{
					obj.PowerUpPresentationSubLevelSorted.Add(elem14_tmp_f15.Key, elem14_tmp_f15.Value);
				}
			}
			if (PowerUpPresentationCity != null)
			{
				obj.PowerUpPresentationCity = new Dictionary<int, int>(PowerUpPresentationCity.Count);
				foreach (var elem15_tmp_f16 in PowerUpPresentationCity)
				{
					obj.PowerUpPresentationCity.Add(elem15_tmp_f16.Key, elem15_tmp_f16.Value);
				}
			}
			if (PowerUpPresentationCitySorted != null)
			{
				obj.PowerUpPresentationCitySorted = new SortedDictionary<int, int>();
				foreach (var elem16_tmp_f17 in PowerUpPresentationCitySorted)
				{
					obj.PowerUpPresentationCitySorted.Add(elem16_tmp_f17.Key, elem16_tmp_f17.Value);
				}
			}
			if (PowerUpSeen != null)
			{
				obj.PowerUpSeen = new HashSet<int>(PowerUpSeen.Count);
				foreach (var elem17_tmp_f18 in PowerUpSeen)
				{
					obj.PowerUpSeen.Add(elem17_tmp_f18);
				}
			}
			if (RewardedMarathonTargets != null)
			{
				obj.RewardedMarathonTargets = new HashSet<int>(RewardedMarathonTargets.Count);
				foreach (var elem18_tmp_f19 in RewardedMarathonTargets)
				{
					obj.RewardedMarathonTargets.Add(elem18_tmp_f19);
				}
			}
			if (ReskinnableCitiesData != null)
			{
				obj.ReskinnableCitiesData = new Dictionary<string, CityData>(ReskinnableCitiesData.Count);
				foreach (var elem19_tmp_f20 in ReskinnableCitiesData)
				{
					obj.ReskinnableCitiesData.Add(elem19_tmp_f20.Key, elem19_tmp_f20.Value?.DeepClone());
				}
			}
			if (ReskinnableCitiesDataSorted != null)
			{
				obj.ReskinnableCitiesDataSorted = new SortedDictionary<string, CityData>();
				foreach (var elem20_tmp_f21 in ReskinnableCitiesDataSorted)
				{
					obj.ReskinnableCitiesDataSorted.Add(elem20_tmp_f21.Key, elem20_tmp_f21.Value?.DeepClone());
				}
			}
			if (TimedPreLevelBoosters != null)
			{
				obj.TimedPreLevelBoosters = new Dictionary<BoosterType, UnlockRange>(TimedPreLevelBoosters.Count);
				foreach (var elem21_tmp_f22 in TimedPreLevelBoosters)
				{
					obj.TimedPreLevelBoosters.Add(elem21_tmp_f22.Key, elem21_tmp_f22.Value);
				}
			}
			if (TimedPreLevelBoostersSorted != null)
			{
				obj.TimedPreLevelBoostersSorted = new SortedDictionary<BoosterType, UnlockRange>();
				foreach (var elem22_tmp_f23 in TimedPreLevelBoostersSorted)
				{
					obj.TimedPreLevelBoostersSorted.Add(elem22_tmp_f23.Key, elem22_tmp_f23.Value);
				}
			}
			obj.LevelAttemptsStatistics = LevelAttemptsStatistics?.DeepClone();
			if (LevelHelperBonusUntil != null)
			{
				obj.LevelHelperBonusUntil = new Dictionary<int, DateTime>(LevelHelperBonusUntil.Count);
				foreach (var elem23_tmp_f24 in LevelHelperBonusUntil)
				{
					obj.LevelHelperBonusUntil.Add(elem23_tmp_f24.Key, elem23_tmp_f24.Value);
				}
			}
			if (LevelHelperBonusUntilSorted != null)
			{
				obj.LevelHelperBonusUntilSorted = new SortedDictionary<int, DateTime>();
				foreach (var elem24_tmp_f25 in LevelHelperBonusUntilSorted)
				{
					obj.LevelHelperBonusUntilSorted.Add(elem24_tmp_f25.Key, elem24_tmp_f25.Value);
				}
			}
			obj.TournamentProgress = TournamentProgress?.DeepClone();
			obj.CommunityGoalProgress = CommunityGoalProgress?.DeepClone();
			obj.MarbleEventProgress = MarbleEventProgress?.DeepClone();
			obj.PreLevelBoosterHighlightStats = PreLevelBoosterHighlightStats?.DeepClone();
			obj.RewardCalendarProgress = RewardCalendarProgress?.DeepClone();
			obj.CommonPopupsProgress = CommonPopupsProgress?.DeepClone();
			obj.MemoryGameProgress = MemoryGameProgress?.DeepClone();
			obj.LiveOpsLiteProgress = LiveOpsLiteProgress?.DeepClone();
			obj.BackpackEventProgress = BackpackEventProgress?.DeepClone();
			obj.DecorativeEventData = DecorativeEventData?.DeepClone();
			obj.EoCTournamentProgress = EoCTournamentProgress?.DeepClone();
			obj.ExclusiveBackpackEventProgress = ExclusiveBackpackEventProgress?.DeepClone();
			if (ExtraLivesProgresses != null)
			{
				obj.ExtraLivesProgresses = new Dictionary<int, ExtraLives.Progress>(ExtraLivesProgresses.Count);
				foreach (var elem25_tmp_f26 in ExtraLivesProgresses)
				{
					obj.ExtraLivesProgresses.Add(elem25_tmp_f26.Key, elem25_tmp_f26.Value?.DeepClone());
				}
			}
			if (ExtraLivesProgressesSorted != null)
			{
				obj.ExtraLivesProgressesSorted = new SortedDictionary<int, ExtraLives.Progress>();
				foreach (var elem26_tmp_f27 in ExtraLivesProgressesSorted)
				{
					obj.ExtraLivesProgressesSorted.Add(elem26_tmp_f27.Key, elem26_tmp_f27.Value?.DeepClone());
				}
			}
			if (VideoAdsData != null)
			{
				obj.VideoAdsData = new Dictionary<AdvertisementLocation, AdvertisementData>(VideoAdsData.Count);
				foreach (var elem27_tmp_f28 in VideoAdsData)
				{
					obj.VideoAdsData.Add(elem27_tmp_f28.Key, elem27_tmp_f28.Value?.DeepClone());
				}
			}
			if (VideoAdsDataSorted != null)
			{
				obj.VideoAdsDataSorted = new SortedDictionary<AdvertisementLocation, AdvertisementData>();
				foreach (var elem28_tmp_f29 in VideoAdsDataSorted)
				{
					obj.VideoAdsDataSorted.Add(elem28_tmp_f29.Key, elem28_tmp_f29.Value?.DeepClone());
				}
			}
			obj.Progress = Progress?.DeepClone();
			obj.DecorativeEventLiteData = DecorativeEventLiteData?.DeepClone();
			if (PendingMarathonRewards != null)
			{
				obj.PendingMarathonRewards = new List<MarathonReward>(PendingMarathonRewards.Count);
				foreach (var elem29_tmp_f30 in PendingMarathonRewards)
				{
					obj.PendingMarathonRewards.Add(elem29_tmp_f30?.DeepClone());
				}
			}
			obj.BingoProgress = BingoProgress?.DeepClone();
			obj.CascadeEventProgress = CascadeEventProgress?.DeepClone();
			obj.MarathonBadgeProgress = MarathonBadgeProgress?.DeepClone();
			obj.BuildYourIslandProgress = BuildYourIslandProgress?.DeepClone();
			obj.StartLevelBoosterAdvertisementProgress = StartLevelBoosterAdvertisementProgress?.DeepClone();
			obj.VIPAccountProgress = VIPAccountProgress?.DeepClone();
			obj.ServerSynchronizationInfo = ServerSynchronizationInfo?.DeepClone();
			obj.MagicHatProgress = MagicHatProgress?.DeepClone();
			obj.TeamTournamentProgress = TeamTournamentProgress?.DeepClone();
			obj.CityResourceOfferPackProgress = CityResourceOfferPackProgress?.DeepClone();
			obj.TimeTrialEventProgress = TimeTrialEventProgress?.DeepClone();
			if (UptimeDateTime != null)
			{
				obj.UptimeDateTime = (ProtoDateTime)UptimeDateTime.Clone();
			}
			if (PendingTimeTrialRewards != null)
			{
				obj.PendingTimeTrialRewards = new List<ChestBonus>(PendingTimeTrialRewards.Count);
				foreach (var elem30_tmp_f31 in PendingTimeTrialRewards)
				{
					obj.PendingTimeTrialRewards.Add(elem30_tmp_f31?.DeepClone());
				}
			}
			obj.ActiveDaysTracker = ActiveDaysTracker?.DeepClone();
			obj.TransactionTracker = TransactionTracker?.DeepClone();
			obj.FTUEJourneyEventProgress = FTUEJourneyEventProgress?.DeepClone();
			obj.StarterPackBadgeProgress = StarterPackBadgeProgress?.DeepClone();
			obj.OfferWallData = OfferWallData?.DeepClone();
			obj.ConversionOffersProgress = ConversionOffersProgress?.DeepClone();
			if (ExclusiveBackpackEventProgressPerCity != null)
			{
				obj.ExclusiveBackpackEventProgressPerCity = new SortedDictionary<City, BackpackEventProgress>();
				foreach (var elem31_tmp_f32 in ExclusiveBackpackEventProgressPerCity)
				{
					obj.ExclusiveBackpackEventProgressPerCity.Add(elem31_tmp_f32.Key, elem31_tmp_f32.Value?.DeepClone());
				}
			}
			obj.PuzzleEventData = PuzzleEventData?.DeepClone();
			obj.PurchasesProgress = PurchasesProgress?.DeepClone();
			obj.SessionProgress = SessionProgress?.DeepClone();
			obj.InLevelPowerUpAdvertisementData = InLevelPowerUpAdvertisementData?.DeepClone();
			obj.GummyOlympicsProgress = GummyOlympicsProgress?.DeepClone();
			obj.StuckProgress = StuckProgress?.DeepClone();
			obj.AdvertisementProgress = AdvertisementProgress?.DeepClone();
			obj.AvatarsProgress = AvatarsProgress?.DeepClone();
			return obj;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return DeepClone();
		}
		#endregion
	}
}
