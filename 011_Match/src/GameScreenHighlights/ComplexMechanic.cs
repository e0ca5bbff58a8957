/*
 * Base for mechanics that run extra logic on the mechanic board after a hit.
 */
namespace Match.GameScreenHighlights;

public abstract class ComplexMechanic : Mechanic
{
    public abstract bool OnAfterHit(CellMechanic[,] mechanicBoard, CellMechanic cell);
    
}
