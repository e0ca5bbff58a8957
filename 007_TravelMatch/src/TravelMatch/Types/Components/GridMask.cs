/*
 * Component on a map frame that turns the CellMask statuses of the children under its MapGroup
 * child into a one-line text mask for a chosen index. It also holds a clamped current index and an
 * enabled flag for the editor.
 */
using Lime;
using System;
using System.Text;
using Yuzu;
using Lime.Validation;

namespace TravelMatch.Types.Components
{
    [TangerineRegisterComponent]
    [AllowedComponentOwnerTypes(typeof(Frame))]
    public class GridMask : NodeBehavior
    {
        private int currentKB;
        private bool enabled;

        [YuzuMember, TangerineIgnore] 
        public int MasksCount { get; set; }

        [Range(0, 100, WarningLevel = Result.Warning)]
        [TangerineInspect]
        public int CurrentKB
        {
            // Reads clamp to 0..MasksCount - 1, so a stored out-of-range value still yields a
            // valid index.
            get => Mathf.Clamp(currentKB, 0, MasksCount - 1);
            set
            {
                if (currentKB != value)
                {
                    currentKB = Mathf.Clamp(value, 0, MasksCount - 1);
                }
            }
        }
        
        [TangerineInspect]
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled != value)
                {
                    enabled = value;
                }   
            }
        }
        
        /// <summary>
        /// Emits one character per child of MapGroup in node order: '#' for Visible, '.' for
        /// PartialVisible and a space otherwise. For example, children that are Visible,
        /// PartialVisible and Invisible give "#. ". kbId must be a valid index into every cell's
        /// status list.
        /// </summary>
        public string GenerateTextMask(int kbId)
        {
            StringBuilder mask = new StringBuilder();
            foreach (Node node in Owner.AsWidget["MapGroup"].Nodes)
            {
                // A child that has no CellMask gets one added before its status is read.
                var cellMask = node.Components.GetOrAdd<CellMask>();
                switch (cellMask.MaskStatuses[kbId])
                {
                    case CellMaskStatus.Visible:
                        mask.Append("#");
                        break;
                    case CellMaskStatus.PartialVisible:
                        mask.Append(".");
                        break;
                    default:
                        mask.Append(" ");
                        break;
                }
            }

            return mask.ToString();
        }
    }
}
