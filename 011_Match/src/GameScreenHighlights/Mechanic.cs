/*
 * Abstract base for every cell and board mechanic: each holds hit points and a layer, and
 * subclasses override the hit-through, hit-receiving, scoring, goal and text hooks. By default a
 * mechanic produces no new hits, scores zero, returns a goal removal score of 1, and receives
 * direct hits but not hits from neighbouring cells. Hit removes one hit point.
 */
using System;
using System.Collections.Generic;
using Match.BoardItems;
using Match.ScreensAndDialogs.GameScreen;
using Lime;
namespace Match.GameScreenHighlights;

public abstract class Mechanic
{
    public int   HitPoints;
    public Layer Layer;

    public abstract bool IsAllowedToHitThrough(Mechanic   blockingMechanic, HitReason reason);
    public virtual bool CanProduceNewHits() => false;
    
    public virtual List<HitEntry> ProduceNewHits(BoardModel model, IntVector2 position) => null;

    public virtual int GetHitScore(BoardConfig        config, HitReason reason)   => 0;
    public virtual int GetRemoveScore(List<Mechanic> consumedMechanicsBoard, BoardConfig config, HitReason reason)  => 0;

    public virtual int GetRemoveScoreGoal(int[] costFromLevel, Func<GameScreen.GoalType, int> getResourceLevelByGoalType) => 1;
    public virtual bool IsReceivingHits(List<Mechanic> consumedMechanics, HitReason  reason) => true;
    public virtual bool IsReceivingAroundHits() => false;
    /// <summary>
    /// Because &amp;&amp; binds tighter than ||, this is true for a carpet at zero hit points or
    /// for any mechanic not on the over-item layer; over-item mechanics block spread unless they
    /// override this.
    /// </summary>
    public virtual bool  IsAllowedToSpreadCarpet(HitReason hitReason) => Layer == Layer.Carpet && HitPoints == 0 || Layer != Layer.OverItem;
    public abstract GameScreen.GoalType GetGoalType();

    public virtual void Hit(HitReason reason)
    {
        --HitPoints;
    }

    public abstract (char? symbol, string? extra) ToChar(int armour, int chain, IntVector2 position);

    protected string WrapExtra(string name, IntVector2 position) => $"Extra: {name} at {position.X}x{position.Y}";

    /// <summary>
    /// Takes the palette for the given armour and chain and returns its character at position pos.
    /// </summary>
    protected char GetPaletteSymbol(int armour, int chain, int pos) => Board.palettes[armour, chain][pos];

    public abstract Mechanic Clone();
}
