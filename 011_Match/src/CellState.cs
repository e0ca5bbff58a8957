/*
 * Animation and matching states a cell can be in.
 */
namespace Match
{
    public enum CellState
    {
        Idle,
        Falling,
        Landed,
        SwappingForward,
        TestingForMatch,
        SwappingBackward,
        Dying,
        DyingSpecial,
        DyingSpiral,
        FlyingTo,
        SwappingWithWalker,
        LockOpening,
        /// <summary>
        /// These aliases equal Idle (zero), so they cannot be told apart at runtime.
        /// </summary>
        None = Idle, Normal = Idle, Full = Idle
    }
}
