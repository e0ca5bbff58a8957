/*
 * Sets up the Buenos Aires city map. On top of the usual arrival spline and ten collectibles, it
 * tracks upgrades of a key building: three groups of widgets, each revealed once another of the
 * secondary levels 2, 3 and 6 is activated. When the controls are set up, CalcNumberOfUpgrades
 * counts the activated ones and runs "Shown" on that many groups. When a matching card is
 * activated later, a task waits for popups to be allowed, flies the camera to the newest group and
 * plays "Show" on it. The collectibles get no metadata config; instead they override the widget
 * name, dialog marker and the two localized strings.
 */
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.ScreensAndDialogs.Map;

public class BuenosAires : Map
{
    /// <summary>
    /// Jagged array indexed by upgrade order, not by secondary level id. Group i holds every widget
    /// that appears with the (i+1)-th upgrade, and the third group has two widgets.
    /// </summary>
    private Widget[][] kbUpgrades;

    protected override IEnumerator<object> SetupControlsAsync()
    {
        // The base setup must finish first, because Root is read to fill kbUpgrades right after.
        yield return base.SetupControlsAsync();
        kbUpgrades = 
        [
            [Root["KB_1_Upgrades_1"]],
            [Root["KB_1_Upgrades_2"]],
            [Root["KB_1_Upgrades_3_1"], Root["KB_1_Upgrades_3_2"]]
        ];
        // Upgrades are revealed by count, in array order. For example, if levels 2 and 6 are
        // activated but 3 is not, the count is 2 and groups 0 and 1 are shown.
        int numberOfUpgrades = CalcNumberOfUpgrades();
        for (int i = 0; i < numberOfUpgrades; i++)
        {
            foreach (Widget widget in kbUpgrades[i])
            {
                widget.RunAnimation("Shown");
            }
        }
    }

    /// <summary>
    /// Secondary level indices whose activation adds one key building upgrade; its length of three
    /// matches the three groups in kbUpgrades.
    /// </summary>
    private int[] secondaryLevelsForKBUpgrades = [2, 3, 6];
    
    /// <summary>
    /// Counts how many of the listed indices exist in cityData.SecondaryLevels and have status
    /// Activated. An index past the end of the list is skipped, so a short list gives a smaller
    /// count instead of an exception; the result ranges from 0 to 3.
    /// </summary>
    private int CalcNumberOfUpgrades()
    {
        int numberOfUpgrades = 0;
        foreach (int l in secondaryLevelsForKBUpgrades)
        {
            if (l < cityData.SecondaryLevels.Count && cityData.SecondaryLevels[l].Status == SecondaryLevelStatus.Activated)
            {
                numberOfUpgrades++;
            }
        }

        return numberOfUpgrades;
    }

    /// <summary>
    /// isFree is not used; the work is deferred to a task on Root so the call returns at once.
    /// </summary>
    protected override void OnCardActivated(int id, int level, bool isFree)
    {
        Root.Tasks.Add(AfterCardActivatedTask(id, level));
    }

    /// <summary>
    /// Ignores cards whose id is not one of the upgrade levels. Otherwise it takes the group at
    /// index count - 1, which is the one this activation just added; for example, a second
    /// activation gives count 2 and group 1.
    /// </summary>
    private IEnumerator<object> AfterCardActivatedTask(int id, int level)
    {
        if (!secondaryLevelsForKBUpgrades.Contains(id))
        {
            yield break;
        }

        // The group is picked before any waiting, so it reflects the count at the moment the task
        // starts.
        Widget[] upgrade = kbUpgrades[CalcNumberOfUpgrades() - 1];
        yield return 2f;
        // Polls every frame until popups may be shown and the camera is not already flying to a
        // view target, so this flight does not clash with another one.
        while (!CanShowPopups() || IsCameraFlyingToViewTarget)
        {
            yield return null;
        }

        // Only the first widget of the group is used as the camera target. Its position is
        // converted into the space of the "Map" widget before the call.
        ZoomAndFlyTo(upgrade[0].CalcPositionInSpaceOf(map["Map"]), -1, false, false);
        while (IsCameraFlyingToViewTarget)
        {
            yield return null;
        }

        // "Show" runs only after the flight has ended, so the animation plays while the group is
        // in view. The setup path uses "Shown" instead.
        foreach (Widget w in upgrade)
        {
            w.RunAnimation("Show");
        }
    }

    /// <summary>
    /// The start point sits at (2, -2) with zero tangent angle and weight, and the end tangent
    /// angle is set to 0.
    /// </summary>
    protected override void SetupArrivalSplinePoints(SplinePoint startPoint, SplinePoint endPoint)
    {
        startPoint.Position = new Vector2(2f, -2f);
        startPoint.TangentAngle = 0f;
        startPoint.TangentWeight = 0f;
        endPoint.TangentAngle = 0f;
    }

    protected override void CreateCollectibles()
    {
        new BuenosAiresRoses(this);
        new BuenosAiresGuitarPics(this);
        new BuenosAiresCelloBow(this);
        new BuenosAiresButtons(this);
        new BuenosAiresPieces(this);
        new BuenosAiresHat(this);
        new BuenosAiresRedLipstick(this);
        new BuenosAiresBowStrings(this);
        new BuenosAiresHairGel(this);
        new BuenosAiresBlackButtons(this);
    }

    /// <summary>
    /// First collectible: it passes a null metadata config and supplies its widget name, dialog
    /// marker and texts through the overrides below.
    /// </summary>
    private class BuenosAiresRoses : ExtendedCollectible
    {
        /// <summary>
        /// Static flag shared by every BuenosAiresRoses instance for the lifetime of the process.
        /// </summary>
        private static bool characterIntroduced;

        public BuenosAiresRoses(Map owner)
            : base(owner, owner.cityData.Levels.Count > 0 || characterIntroduced, 0, null, null, null, 10)
        {
            // The introduction is queued only while the status is still default.
            if (status == default)
            {
                m.Root.Tasks.Add(IntroduceTask);
            }
        }

        protected override string GetCharacterRootWidgetName()
        {
            return "Level1-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible1";
        }

        protected override string GetInitialString()
        {
            return "[13597]BuenosAires: Stage director asks for roses at level 1";
        }

        protected override string GetGoalString()
        {
            return "[13598]BuenosAires: Collect all roses";
        }

        /// <summary>
        /// Waits in steps of 1f until the map is the top dialog and the camera has no target
        /// widget. It then introduces the character unless the map is closing, in which case the
        /// flag stays false.
        /// </summary>
        private IEnumerator<object> IntroduceTask()
        {
            do
            {
                yield return 1f;
            } while (!m.IsTopDialog() || m.Camera.CameraTargetWidget != null);
            if (!m.closing)
            {
                characterIntroduced = true;
                IntroduceCharacter();
            }
        }
    }

    /// <summary>
    /// Each AfterBuildingCollectible here pairs a building id with a "Level&lt;n&gt;-Collectible"
    /// widget and a numbered dialog marker. The level in the widget name matches the level named in
    /// its initial string.
    /// </summary>
    private class BuenosAiresGuitarPics(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        /// <summary>
        /// Building ids used in this map are 0, 1, 2, 4, 5, 6, 8, 9 and 10.
        /// </summary>
        private const int AppearsAfterKeyBuildingId = 0;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level11-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible2";
        }

        protected override string GetInitialString()
        {
            return "[13599]BuenosAires: Guitarist asks for guitar pics at level 11";
        }

        protected override string GetGoalString()
        {
            return "[13600]BuenosAires: Collect all guitar pics";
        }
    }

    private class BuenosAiresCelloBow(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 1;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level21-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible3";
        }

        protected override string GetInitialString()
        {
            return "[13601]BuenosAires: Cello player asks for cello bow at level 21";
        }

        protected override string GetGoalString()
        {
            return "[13602]BuenosAires: Collect all cello bow";
        }
    }

    private class BuenosAiresButtons(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 2;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level31-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible4";
        }

        protected override string GetInitialString()
        {
            return "[13603]BuenosAires: Bandoneon player asks for buttons at level 31";
        }

        protected override string GetGoalString()
        {
            return "[13604]BuenosAires: Collect all buttons";
        }
    }

    private class BuenosAiresPieces(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 4;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level51-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible5";
        }

        protected override string GetInitialString()
        {
            return "[13605]BuenosAires: Stage director asks for pieces at level 51";
        }

        protected override string GetGoalString()
        {
            return "[13606]BuenosAires: Collect all pieces";
        }
    }

    private class BuenosAiresHat(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 5;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level61-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible6";
        }

        protected override string GetInitialString()
        {
            return "[13607]BuenosAires: Guitarist asks for hat at level 61";
        }

        protected override string GetGoalString()
        {
            return "[13608]BuenosAires: Collect all hat";
        }
    }

    private class BuenosAiresRedLipstick(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 6;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level71-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible7";
        }

        protected override string GetInitialString()
        {
            return "[13609]BuenosAires: Stage director asks for red lipstick at level 71";
        }

        protected override string GetGoalString()
        {
            return "[13610]BuenosAires: Collect all red lipstick";
        }
    }

    private class BuenosAiresBowStrings(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 8;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level91-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible8";
        }

        protected override string GetInitialString()
        {
            return "[13611]BuenosAires: Cello player asks for bow strings at level 91";
        }

        protected override string GetGoalString()
        {
            return "[13612]BuenosAires: Collect all bow strings";
        }
    }

    private class BuenosAiresHairGel(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 9;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level101-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible9";
        }

        protected override string GetInitialString()
        {
            return "[13613]BuenosAires: Stage director asks for hair gel at level 101";
        }

        protected override string GetGoalString()
        {
            return "[13614]BuenosAires: Collect all hair gel";
        }
    }

    private class BuenosAiresBlackButtons(Map owner)
        : AfterBuildingCollectible(owner, AppearsAfterKeyBuildingId, null, null, null, 10)
    {
        private const int AppearsAfterKeyBuildingId = 10;

        protected override string GetCharacterRootWidgetName()
        {
            return "Level111-Collectible";
        }

        public override string GetDialogMarkerName()
        {
            return "BuenosAiresCollectible10";
        }

        protected override string GetInitialString()
        {
            return "[13615]BuenosAires: Bandoneon player asks for black buttons at level 111";
        }

        protected override string GetGoalString()
        {
            return "[13616]BuenosAires: Collect all black buttons";
        }
    }
}
