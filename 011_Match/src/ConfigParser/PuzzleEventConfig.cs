/*
 * Configuration for a puzzle event: whether it is enabled, its city unlock range, completion
 * rewards, and reward lists for each level.
 */
using System.Collections.Generic;
using TravelMatch.Types;

namespace Match.ScreensAndDialogs.Map;

[ConfigParser.ParseProperties]
public class PuzzleEventConfig
{
    public CityUnlockRange UnlockRange { get; set; }
    
    public bool Enable { get; set; }

    public List<ChestBonusConfig> CompletionRewards { get; set; }  = new();

    public List<List<ChestBonusConfig>> LevelCompletionRewards { get; set; } = new();


}
