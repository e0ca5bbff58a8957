/*
 * Names command-line switches, numbered in declaration order from ShowAllFriendsAsStuck at zero.
 */
namespace Match
{
    public enum CommandLineFlag
    {
        ShowAllFriendsAsStuck,
        ShowLotteryEachRun,
        AllowToAskForResourcesAnyTime,
        ShowTutorialsEveryTime,
        /// <summary>
        /// This slot keeps value 4 occupied, so TestFast and later flags keep their numbers.
        /// </summary>
        Unused1,
        TestFast,
        TestLocal,
        DoNotCreateWindow,
        GenerateCityConfigsLight,
        UseLocalCfgServer,
        DisableAlertOnMissingTexture,
        ClearAppDataOnStart,
        RunES20API,
        DisableDlcServer,
        DisableBfgConfigServer,
        DisableAlertOnMissingAudio,
        TurnOffSound,
        DisableIntroAndTutorials,
        OfflineMode,
        GenerateCitiesJson,
    }
}
