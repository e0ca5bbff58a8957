/*
 * Encodes a walker path as its walkers' offsets, a start cell, one two-bit direction per step and
 * an end marker, followed by an RGBA track color, and decodes it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;

namespace Match.BoardItems
{
	public static class WalkerPathEncoder
	{
		public static string Encode(WalkerPath path)
		{
			// At least two cells are needed so that a last direction exists for the end marker.
			if (path.Cells == null || path.Cells.Count < 2) {
				throw new InvalidOperationException();
			}
			BitStream bits = new BitStream(16);
			if (path.Walkers != null) {
				bits.WriteDimension(path.Walkers.Count);
				foreach (var walker in path.Walkers) {
					bits.WriteDimension(walker.CurrentOffset);
				}
			} else {
				bits.WriteDimension(0);
			}

			bits.WriteDimension(path.Cells[0].X);
			bits.WriteDimension(path.Cells[0].Y);

			Direction lastDir = Direction.Undefined;
			for (int i = 1; i < path.Cells.Count; ++i) {
				var dir = (path.Cells[i] - path.Cells[i - 1]).ToDirection();
				if (dir == Direction.Undefined) {
					throw new InvalidOperationException("bad path");
				}
				bits.WriteInt((int)(dir) - 1, 2);
				lastDir = dir;
			}

			// The end marker is the reverse of the final step. Decode stops when a step undoes the
			// one before it, so a path that steps straight back onto its previous cell would end
			// early at that point.
			lastDir = lastDir.Inverse();
			bits.WriteInt((int)lastDir - 1, 2);
			// Only the first walker's color is stored, or transparent black when there are no
			// walkers; Decode gives this color to every walker.
			var trackColor = path.Walkers != null && path.Walkers.Count > 0 ? path.Walkers[0].TrackColor : new Color4(0, 0, 0, 0);
			bits.WriteInt(trackColor.R, 8);
			bits.WriteInt(trackColor.G, 8);
			bits.WriteInt(trackColor.B, 8);
			bits.WriteInt(trackColor.A, 8);
			return (bits.GetBytes()).ToBase64Sensible();
		}

		public static WalkerPath Decode(string data)
		{
			var bits = new BitStream(data.FromBase64Sensible());

			WalkerPath path = new WalkerPath();

			int walkersCount = bits.ReadDimension();
			path.Walkers = new List<Walker>(walkersCount);
			for (int i = 0; i < walkersCount; ++i) {
				var walker = new Walker(path);
				walker.CurrentOffset = bits.ReadDimension();
				path.Walkers.Add(walker);
			}

			path.Cells = new List<IntVector2>();
			IntVector2 pos;
			pos.X = bits.ReadDimension();
			pos.Y = bits.ReadDimension();
			path.Cells.Add(pos);

			Direction lastDir = Direction.Undefined;
			while (true) {
				// Adds back the one that was subtracted when writing.
				Direction dir = (Direction)(bits.ReadInt(2) + 1);
				if (lastDir != Direction.Undefined && dir.Inverse() == lastDir) {
					break;
				}
				path.Cells.Add(path.Cells.Last() + dir.ToIntVector());
				lastDir = dir;
			}

			byte r = (byte)bits.ReadInt(8);
			byte g = (byte)bits.ReadInt(8);
			byte b = (byte)bits.ReadInt(8);
			byte a = (byte)bits.ReadInt(8);
			foreach (var walker in path.Walkers) {
				walker.TrackColor = new Color4(r, g, b, a);
			}

			return path;
		}
	}
}
