/*
 * Narrative character dialogs are connected to the island map here. CharacterType extensions give
 * each character a display string and an asset folder whose Config.json lists its emotes.
 * IslandMapCharacterDialog hides the island UI, runs the base scenario and then restores the UI.
 * It forwards each IIslandNarrativeTasks call to its IslandMapDialog, so scenario tasks can move
 * the camera and toggle UI. ShowIslandUi is a registered narrative task that restores the UI, and
 * does so instantly when skipped.
 */
using Match.Narrative;
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Yuzu;
using static Match.Narrative.CharactersDialog;

namespace Match.BuildYourIsland.IslandMap;

public static class CharacterTypeExtensions
{
    public struct CharacterConfig
    {
        [YuzuMember] public string[] Emotes;
    }

    public static string GetName(this CharacterType type)
    {
        switch (type)
        {
            case CharacterType.Sam:
                return "[26873]Sam";
            case CharacterType.Liam:
                return "[26874]Liam";
            case CharacterType.Ethan:
                return "[26875]Ethan";
            case CharacterType.Agatha:
                return "[26876]Agatha";
            case CharacterType.Betty:
                return "[26877]Betty";
            default:
                // A CharacterType not listed above has no name and throws.
                throw new Exception();
        }
    }

    public static string GetAssetsPath(this CharacterType type)
    {
        return $"{The.EventManager.BuildYourIsland.GetFolderPath()}/Narrative/Characters/{type}";
    }

    public static AssetLoader<CharacterConfig> GetConfigLoader(this CharacterType type)
    {
        return new AssetLoader<CharacterConfig>($"{type.GetAssetsPath()}/Config.json");
    }

    public static string[] GetEmotes(this CharacterType type)
    {
        // The config is loaded synchronously on each call; nothing here keeps the result.
        return type.GetConfigLoader().LoadSync().Emotes;
    }
}

public class IslandMapCharacterDialog : CharactersDialog, IIslandNarrativeTasks
{
    private IslandMapDialog map;

    public BuildYourIsland Event => map.Event;

    public IslandMapCharacterDialog(IslandMapDialog map, Scenario scenario) : base(scenario)
    {
        this.map = map;
    }

    protected override IEnumerator<object> ScenarioTask()
    {
        yield return map.NarrativeHideIslandUi(false);
        yield return base.ScenarioTask();
        // When the scenario was terminated early, the character group, text bubble and Mush are
        // hidden together before the island UI returns.
        if (isTerminated)
        {
            yield return TaskExtensions.WaitAll<WaitPredicate>(CharactersGroup.ShowHideAni.Hide(),
                TextBubble.ShowHideAni.Hide(), Mush.ShowHideAni.Hide());
        }
        yield return map.NarrativeShowIslandUi(false);
    }

    /// <summary>
    /// Tags a character's root node with the CharacterType bound to that position, so
    /// GetCharacterPositionFromType can later find the position from the type.
    /// </summary>
    private class CharacterTypeComponent : NodeComponent
    {
        [YuzuMember]
        public CharacterType Character { get; set; }
    }

    public void BindCharacterTypeToPosition(CharacterType characterType, CharacterPosition position)
    {
        // GetOrAdd means rebinding a position overwrites its earlier type instead of adding a
        // second component.
        CharactersGroup.Characters[position].Root.Components.GetOrAdd<CharacterTypeComponent>().Character =
            characterType;
    }

    public CharacterPosition GetCharacterPositionFromType(CharacterType characterType)
    {
        // Returns the first position whose node carries this type. First throws when no position
        // matches, so the type must be bound beforehand.
        return CharactersGroup.Characters.First(p =>
            p.Value.Root.Components.Get<CharacterTypeComponent>().Character == characterType).Key;
    }

    // IIslandNarrativeTasks

    public void NarrativeLockDraggingUnsafe()
    {
        map.NarrativeLockDraggingUnsafe();
    }

    public void NarrativeUnlockDraggingUnsafe()
    {
        map.NarrativeUnlockDraggingUnsafe();
    }

    public IEnumerator<object> NarrativeZoomAndFlyTo(Vector2 position, float scale, bool instant = false)
    {
        yield return map.NarrativeZoomAndFlyTo(position, scale, instant);
    }

    public IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, bool instant = false)
    {
        yield return map.NarrativeZoomAndFlyTo(areaId, instant);
    }

    public IEnumerator<object> NarrativeZoomAndFlyTo(string areaId, string spotId, bool instant = false)
    {
        yield return map.NarrativeZoomAndFlyTo(areaId, spotId, instant);
    }

    public IEnumerator<object> NarrativeShowIslandUi(bool instant = false)
    {
        yield return map.NarrativeShowIslandUi(instant);
    }

    public IEnumerator<object> NarrativeHideIslandUi(bool instant = false)
    {
        yield return map.NarrativeHideIslandUi(instant);
    }

    public IEnumerator<object> ShowIntroTickets(int amount)
    {
        yield return map.ShowIntroTickets(amount);
    }

    public IEnumerator<object> FlyIntroTickets(int amount, bool instant = false)
    {
        yield return map.FlyIntroTickets(amount, instant);
    }
}

[Register("Restore island ui")]
public class ShowIslandUi : NarrativeTask<IIslandNarrativeTasks>, IRequiredTask<IIslandNarrativeTasks>
{
    /// <summary>
    /// On skip, the UI is restored with no animation, instead of the animated restore done by
    /// Process.
    /// </summary>
    public IEnumerator<object> ProcessOnSkip(IIslandNarrativeTasks context)
    {
        yield return context.NarrativeShowIslandUi(instant: true);
    }

    protected override IEnumerator<object> Process(IIslandNarrativeTasks map)
    {
        yield return map.NarrativeShowIslandUi(false);
    }
}
