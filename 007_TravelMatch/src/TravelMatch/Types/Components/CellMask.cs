/*
 * Stores one visibility status per entry of a serialized list, and CurrentKB picks which entry the
 * Visible and PartialVisible flags read and write. Both setters overwrite that one entry and then
 * raise CellVisibleChanged. GridMask reads the same list by an explicit index when it builds its
 * text mask.
 */
using Lime;
using System;
using System.Collections.Generic;
using Yuzu;
using Lime.Validation;

namespace TravelMatch.Types.Components
{
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Frame))]
    public class CellMask : NodeBehavior
    {
        private int currentKB;
        private GridMask gridMaskCache;

        [YuzuMember, TangerineIgnore]
        public List<CellMaskStatus> MaskStatuses { get; set; }

        public event Action CellVisibleChanged;

        [TangerineInspect]
        public bool Visible
        {
            get => MaskStatuses[CurrentKB] == CellMaskStatus.Visible;
            set
            {
                // Setting this flag to false stores Invisible, so clearing it on a PartialVisible
                // cell also erases the partial state. The event fires even when the status does
                // not change.
                MaskStatuses[CurrentKB] = value
                    ? CellMaskStatus.Visible
                    : CellMaskStatus.Invisible;
                CellVisibleChanged?.Invoke();
            }
        }

        [TangerineInspect]
        public bool PartialVisible
        {
            get => MaskStatuses[CurrentKB] == CellMaskStatus.PartialVisible;
            set
            {
                MaskStatuses[CurrentKB] = value ? CellMaskStatus.PartialVisible : CellMaskStatus.Invisible;
                CellVisibleChanged?.Invoke();
            }
        }

        [Range(0, 100, WarningLevel = Result.Warning)]
        [TangerineInspect]
        public int CurrentKB
        {
            // The clamp range is 0..MaskStatuses.Count - 1; the
            // stored index is only used through this getter.
            get => Mathf.Clamp(currentKB, 0, MaskStatuses.Count - 1);
            set
            {
                if (currentKB != value)
                {
                    currentKB = currentKB = Mathf.Clamp(value, 0, MaskStatuses.Count - 1);
                }
            }
        }
    }
}
