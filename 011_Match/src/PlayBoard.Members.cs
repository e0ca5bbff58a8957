using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match
{
	public partial class PlayBoard
	{
		/// <summary>
		/// Shakes the board scene for half a second (30 frames), then puts it back.
		/// </summary>
		IEnumerator<object> ShakeItems()
		{
			var origin = anims.Position;
			for (int i = 0; i < 30; i++) {
				anims.Position = origin + new Vector2(Mathf.RandomFloat(-4f, 4f), Mathf.RandomFloat(-4f, 4f));
				yield return null;
			}
			anims.Position = origin;
		}

		void ShakeItemsAsync() => hdl.Tasks.Add(ShakeItems());

		/// <summary>
		/// Each launching generator gets as many targets as it has charges (no cell twice) and the
		/// splash around its own cell.
		/// </summary>
		List<(KiteGeneratorController, KiteGeneratorDamageZone)> CalculateKiteGeneratorsDamageZones()
		{
			var zones = new List<(KiteGeneratorController, KiteGeneratorDamageZone)>();
			var taken = new List<Cell>();
			foreach (var k in KiteGenerators.Where(k => k.IsLaunching)) {
				var targets = kiteGeneratorTargetFinder.FindTargets(k.ChargesCount, c => !taken.Contains(c));
				taken.AddRange(targets);
				zones.Add((k, new KiteGeneratorDamageZone { SplashZone = k.GetKiteGeneratorDamageZone(this, k.Item.cell.Position), TargetCells = targets }));
			}
			return zones;
		}

		/// <summary>
		/// After bonusSpawnTimer the start cells break, then the bolt jumps from one random target
		/// (destroyKind, or any trash for a trash kind, in itemSet) to the next, one per bob period.
		/// </summary>
		IEnumerator<object> FlashTask(IntVector2 boltStartMin, IntVector2 boltStartMax, ItemKind destroyKind, int maxJumps, float bonusSpawnTimer, HashSet<Item> itemSet, bool carpet)
		{
			if (bonusSpawnTimer > 0)
				yield return bonusSpawnTimer;
			for (var x = boltStartMin.X; x <= boltStartMax.X; x++) {
				for (var y = boltStartMin.Y; y <= boltStartMax.Y; y++) {
					var startCell = GetCell(x, y);
					startCell.autoBreakTimer = 0.1f;
					startCell.lockedFromFallingTimer = (IsTesting ? 0 : maxJumps * DefaultBobEffectTime) + DieTime;
				}
			}
			yield return 0.1f;
			ResetBoltHitState();
			var destroyTrash = Match.Item.GetTrashLevel(destroyKind) > 0;
			var boltStartPos = CellsCenter(boltStartMin, boltStartMax);
			var currentJumps = 1;
			var currentDelta = Lime.Task.Current.Delta;
			while (Toolbox.ForRandomIn(SpecificCellPositions(pos => {
				var cell = GetCell(pos);
				return cell.state == CellState.Idle && cell.Item != null &&
					(cell.Item.kind == destroyKind || destroyTrash && cell.Item.IsTrash) &&
					!cell.Item.boltHit && itemSet.Contains(cell.Item) &&
					!cell.isLockedByLongboard && !cell.BlockedByLock;
			}), pos => {
				var cell = GetCell(pos);
				cell.Item.boltHit = true;
				cell.autoBreakTimer = 0.1f;
				cell.AutoBreakWithCarpet |= carpet;
				cell.lockedFromFallingTimer = (IsTesting ? 0 : (maxJumps - currentJumps + currentDelta) * DefaultBobEffectTime) + DieTime;
				var boltTargetPos = CellCenter(pos);
				Bolt(boltStartPos, boltTargetPos, GetColorSafe(pos));
				boltStartPos = boltTargetPos;
			})) {
				var passedTime = IsTesting ? DefaultBobEffectTime + 0.001f : currentDelta;
				while (passedTime < DefaultBobEffectTime) {
					yield return 0;
					passedTime += Lime.Task.Current.Delta;
				}
				currentDelta = passedTime - DefaultBobEffectTime;
				currentJumps++;
			}
		}
	}
}
