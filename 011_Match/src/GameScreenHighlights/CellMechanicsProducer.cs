/*
 * Translates the play board's cells and board-wide objects into mechanic objects.
 * GetMechanicsInCell builds a per-cell stack in a fixed order: carpet, optional tile armour, item
 * and bonus (or an empty bonus placeholder), water, then at most one of lock, match-around or
 * blocker. GetMultiCellMechanics collects mechanics that span cells (baking molds, uncollected
 * hidden objects, match-arounds, walkers) and appends one carpet mechanic over the mechanic board
 * given at construction. The private switches map item kinds, bonus types and blocker numbers to
 * concrete mechanics and their starting hit points.
 */
using System.Collections.Generic;
using Match.BoardItems;
namespace Match.GameScreenHighlights;

public class CellMechanicsProducer
{
    private readonly PlayBoard          board;
    private readonly CellMechanic[,] mechanicBoard;

    public CellMechanicsProducer(PlayBoard board, CellMechanic[,] mechanicBoard)
    {
        this.board = board;
        this.mechanicBoard = mechanicBoard;
    }

    /// <summary>
    /// A null cell yields an empty list, and any real cell gets at least three entries: carpet, a
    /// bonus slot and water. Carpet hit points are inverted: 0 when the cell already has carpet, 1
    /// otherwise.
    /// </summary>
    public List<Mechanic> GetMechanicsInCell(Cell? cell) {
        List<Mechanic> mechanics = new();

        if (cell == null) {
            return mechanics;
        }

        // Carpet

        mechanics.Add(new CarpetCellMechanic(cell.HasCarpet ? 0 : 1));

        if (cell.armour > 0) {
            mechanics.Add(new TileMechanic(cell.armour));
        }

        // An item contributes two mechanics, its kind and its bonus; without an item an
        // EmptyBonusMechanic keeps a bonus-layer entry in the stack.
        if (cell.Item != null) {
            // Item Kind
            mechanics.Add(GetMechanicFromItemKind(cell.Item.kind, cell));

            // Bonus
            mechanics.Add(GetMechanicFromBonusType(cell.Item.bonus));
        } else {
            mechanics.Add(new EmptyBonusMechanic());
        }

        // Water
        mechanics.Add(new WaterMechanic(cell.IsWater));
      
        // Lock
        if (cell.BlockedByLock) {
            // Lock, match-around and blocker are exclusive and checked in that order, so a locked
            // cell gets no blocker mechanic here even when blocked is non-zero, and only non-zero
            // blocked values reach the blocker switch.
            mechanics.Add(new LockMechanic(cell.lockState));
        } else if (cell.IsMatchAround) {
            var man = new MatchAroundCell(cell.MatchAroundVertBroken, cell.MatchAroundHorzBroken);
            mechanics.Add(man);
        } else if (cell.blocked != 0) { // Blocker
            mechanics.Add(GetMechanicFromBlocker(cell.blocked, cell));
        }

        return mechanics;
    }

    public List<MultiCellMechanic> GetMultiCellMechanics() {
        List<MultiCellMechanic> list = new();

        list.AddRange(GetBakingMolds());
        list.AddRange(GetHiddenObjects());
        list.AddRange(GetMatchArounds());
        list.AddRange(GetWalkers());

        // Carpet
        list.Add(new CarpetMechanic(mechanicBoard));
        
        return list;
    }

    List<HiddenObjectMechanic> GetHiddenObjects() {
        List<HiddenObjectMechanic> list = new();

        // Collected hidden objects are skipped, so only those still on the board get a mechanic.
        foreach (HiddenObject ho in board.HiddenObjects) {
            if (! ho.Collected) {
                list.Add(new HiddenObjectMechanic(ho));
            }
        }

        return list;
    }

    List<BakingMoldMechanic> GetBakingMolds() {
        List<BakingMoldMechanic> list = new();
        
        foreach (BakingMold bm in board.GetAllBakingMolds()) {
            list.Add(new BakingMoldMechanic(board, bm));
        }

        return list;
    }
        
    List<MatchAroundMechanic> GetMatchArounds() {
        List<MatchAroundMechanic> list = new();
        
        foreach (MatchAroundItem mai in board.MatchArounds) {
            list.Add(new MatchAroundMechanic(mai));
        }
        
        return list;
    }
        
    List<WalkerMechanic> GetWalkers() {
        List<WalkerMechanic> list = new();
            
        foreach (WalkerPath wp in board.Paths) {
            foreach (Walker w in wp.Walkers) {
                list.Add(new WalkerMechanic(w));
            }
        }
        
        return list;
    }

    /// <summary>
    /// Any bonus type without its own arm falls back to EmptyBonusMechanic, so this always returns
    /// a mechanic for the bonus slot.
    /// </summary>
    private Mechanic GetMechanicFromBonusType(BonusType bonus) {
        return bonus switch
        {
            BonusType.Kite           => new KiteMechanic(),
            BonusType.AreaBomb       => new AreaBombMechanic(),
            BonusType.HorizontalBomb => new HorizontalLineMechanic(),
            BonusType.VerticalBomb   => new VerticalLineMechanic(),
            _                        => new EmptyBonusMechanic()
        };
    }
    
    /// <summary>
    /// Levelled kinds (trash, sticker, wrapped candy) take hit points from
    /// GetHitPointsFromItemKind; for example, Trash2 becomes a TrashMechanic with 2. Any kind not
    /// listed becomes an item-layer NoneMechanic, and because such kinds also miss every named arm
    /// of the hit-point switch, it gets int.MaxValue.
    /// </summary>
    private Mechanic GetMechanicFromItemKind(ItemKind kind, Cell cell) {
        return kind switch
        {
            ItemKind.Marble1
                or ItemKind.Marble2
                or ItemKind.Marble3
                or ItemKind.Marble4
                or ItemKind.Marble5
                or ItemKind.Marble6
                or ItemKind.Marble7
                or ItemKind.Marble8
                or ItemKind.Marble9
                or ItemKind.Marble10
                or ItemKind.Marble11 => new MarbleMechanic(kind),
            
            ItemKind.Trash3
                or ItemKind.Trash2
                or ItemKind.Trash1 => new TrashMechanic(GetHitPointsFromItemKind(kind, cell)),
            
            ItemKind.Generator => new GeneratorMechanic(),
            
            ItemKind.WrappedCandy => new WrappedCandyMechanic(GetHitPointsFromItemKind(kind, cell)),
            
            ItemKind.Sticker3
                or ItemKind.Sticker2
                or ItemKind.Sticker1 => new StickerMechanic(GetHitPointsFromItemKind(kind, cell)),
            
            ItemKind.BlockerBomb => new BlockerBombComplexMechanic(board, cell),

            ItemKind.Cornerstone => new CornerstoneItemMechanic(),
            
            ItemKind.FlashBomb => new FlashBombMechanic(),

            ItemKind.PlasmaBall => new PlasmaBallMechanic(),

            _ => new NoneMechanic() { HitPoints = GetHitPointsFromItemKind(kind, cell), Layer = Layer.Item },
        };       
    }
    
    // Returns new mechanic from blocker type (number)
    private Mechanic GetMechanicFromBlocker(int blocker, Cell cell) {
        // The arms cover disjoint values, so their order doesn't matter. Ice, obstacles, stickers
        // and chains take hit points from the cell's blocker. Value 10 looks up the walker at this
        // cell and uses its remaining steps. Values 11 to 15 all map to a baking-mold cell, which
        // treats 11 specially. Any other non-zero value becomes an over-item NoneMechanic with the
        // blocker's hit points.
        return blocker switch
        {
            7 or 8 or 9 => new IceMechanic(cell.GetBlockerHitPoints()),
            
            -2 => new DesertMechanic(),
            -3 => new DeepDesertMechanic(),

            10 => new WalkerMechanicCell(board.FindWalker(cell.Position).StepsLeft),

            >= 11 and <= 15 => new BakingMoldCellMechanic(cell),
            
            1 or 2 or 3 => new ObstacleMechanic(cell.GetBlockerHitPoints()),
            
            // Sticker
            4 or 5 or 6 => new StickerMechanic(cell.GetBlockerHitPoints()),
            
            // Chain
            -4 or -1 => new ChainMechanic(cell.GetBlockerHitPoints()),
            
            // Blocker generator
            16 => new GeneratorMechanic(),

            _ => new NoneMechanic() { HitPoints = cell.GetBlockerHitPoints(), Layer = Layer.OverItem },
        };
    }
    
    /// <summary>
    /// Level-1 kinds, generators and all marbles give 1, level-2 kinds give 2 and level-3 kinds
    /// give 3. A wrapped candy uses its current health, or 0 when the item or candy data is null,
    /// and anything else gets int.MaxValue.
    /// </summary>
    private int GetHitPointsFromItemKind(ItemKind kind, Cell cell) {
        return kind switch
        {
            ItemKind.Generator
                or ItemKind.Sticker1
                or ItemKind.Trash1
                or ItemKind.Marble1
                or ItemKind.Marble2
                or ItemKind.Marble3
                or ItemKind.Marble4
                or ItemKind.Marble5
                or ItemKind.Marble6
                or ItemKind.Marble7
                or ItemKind.Marble8
                or ItemKind.Marble9
                or ItemKind.Marble10
                or ItemKind.Marble11 => 1,
            
            ItemKind.Sticker2
                or ItemKind.Trash2 => 2,
            
            ItemKind.Sticker3 or ItemKind.Trash3 => 3,
            
            ItemKind.WrappedCandy => cell.Item?.WrappedCandy?.Health ?? 0,
            
            _ => int.MaxValue,
        };
    }
}
